/*
 * Wraps a native PlayerBubble so managed code can call its position checks and also override them
 * in a subclass. Each public method passes the native handle to FSXatWarPINVOKE and then rethrows
 * any exception the native side left pending. The public constructor creates a native object that
 * this wrapper owns, then registers callbacks. A delegate is handed over only for the virtual
 * methods a derived class overrides, so native code can call back into those overrides. Dispose
 * and the finalizer share one teardown path.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

public class PlayerBubble : IDisposable {
  /// <summary>
  /// Native pointer. It is zeroed on disposal, which turns later Dispose calls into no-ops.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only while this wrapper must free the native object. It is cleared before the delete, so
  /// the delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;
  
  internal PlayerBubble(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(PlayerBubble obj) {
    // A null wrapper maps to a zero handle instead of throwing, so null can be passed through to
    // native calls.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~PlayerBubble() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          FSXatWarPINVOKE.delete_PlayerBubble(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public virtual void updatePlayerPosition(GroundPosition playerPosition) {
    FSXatWarPINVOKE.PlayerBubble_updatePlayerPosition(swigCPtr, GroundPosition.getCPtr(playerPosition));
    // Native errors are recorded rather than thrown across the boundary. This check turns them
    // into managed exceptions after the call.
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual bool entered(GroundPosition groundPosition) {
    bool ret = FSXatWarPINVOKE.PlayerBubble_entered(swigCPtr, GroundPosition.getCPtr(groundPosition));
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool left(GroundPosition groundPosition) {
    bool ret = FSXatWarPINVOKE.PlayerBubble_left(swigCPtr, GroundPosition.getCPtr(groundPosition));
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Callback signatures the native side invokes. Positions arrive as raw pointers.
  /// </summary>
  public delegate void SwigDelegatePlayerBubble_0(IntPtr playerPosition);
  public delegate bool SwigDelegatePlayerBubble_1(IntPtr groundPosition);
  public delegate bool SwigDelegatePlayerBubble_2(IntPtr groundPosition);
  /// <summary>
  /// Each delegate stays null unless a subclass overrides the matching method. Holding them in
  /// fields keeps them reachable for the life of this wrapper.
  /// </summary>
  private SwigDelegatePlayerBubble_0 swigDelegate0;
  private SwigDelegatePlayerBubble_1 swigDelegate1;
  private SwigDelegatePlayerBubble_2 swigDelegate2;

  public PlayerBubble() : this(FSXatWarPINVOKE.new_PlayerBubble(), true) {
    // Runs after the chained constructor, because registration needs swigCPtr to be set.
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("updatePlayerPosition", swigMethodTypes0))
      swigDelegate0 = new SwigDelegatePlayerBubble_0(SwigDirectorupdatePlayerPosition);
    if (SwigDerivedClassHasMethod("entered", swigMethodTypes1))
      swigDelegate1 = new SwigDelegatePlayerBubble_1(SwigDirectorentered);
    if (SwigDerivedClassHasMethod("left", swigMethodTypes2))
      swigDelegate2 = new SwigDelegatePlayerBubble_2(SwigDirectorleft);
    // All three slots are passed, including any that are still null.
    FSXatWarPINVOKE.PlayerBubble_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // IsSubclassOf returns false for PlayerBubble itself, so base implementations yield false. For
    // example, a subclass that overrides only entered gets only swigDelegate1 set.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(PlayerBubble));
    return hasDerivedMethod;
  }

  private void SwigDirectorupdatePlayerPosition(IntPtr playerPosition) {
    // The incoming pointer is wrapped with ownership false, so this temporary wrapper never
    // deletes the native position.
    updatePlayerPosition(new GroundPosition(playerPosition, false));
  }

  private bool SwigDirectorentered(IntPtr groundPosition) {
    return entered(new GroundPosition(groundPosition, false));
  }

  private bool SwigDirectorleft(IntPtr groundPosition) {
    return left(new GroundPosition(groundPosition, false));
  }

  /// <summary>
  /// Exact parameter lists that reflection uses to select the single-GroundPosition overloads.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(GroundPosition) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(GroundPosition) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(GroundPosition) };
}

}
