/*
 * Wraps native objects behind managed classes. Each class holds a HandleRef to a native pointer
 * and an ownership flag. Dispose deletes the native object through FSXatWarPINVOKE only when the
 * wrapper owns it, then zeroes the handle so later calls do nothing. Public constructors produce
 * owning wrappers. Accessors such as running, playerPosition, eventProvider and connected return
 * non-owning wrappers that depend on the object they came from. FSX extends Simulator and keeps
 * its own pointer while the base keeps the converted one. Native calls that can fail check for a
 * pending exception afterward and rethrow it.
 */
namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class EventManager : System.IDisposable {
  /// <summary>
  /// Handle to the native object; pairing the pointer with this wrapper keeps the wrapper from
  /// being collected while a native call using it is still running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object; it is cleared before the delete so
  /// a repeated Dispose, or the finalizer, cannot free it twice.
  /// </summary>
  protected bool swigCMemOwn;

  internal EventManager(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(EventManager obj) {
    // A null wrapper maps to a zero handle instead of throwing, so a null argument reaches the
    // native side as a null pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Fallback for when Dispose was never called explicitly.
  /// </summary>
  ~EventManager() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          FSXatWarPINVOKE.delete_EventManager(swigCPtr);
        }
        // Zeroed for non-owning wrappers too, so any later Dispose skips the whole block.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public EventManager() : this(FSXatWarPINVOKE.new_EventManager(), true) {
  }

  public void addEventProvider(EventProvider eventProvider) {
    FSXatWarPINVOKE.EventManager_addEventProvider(swigCPtr, EventProvider.getCPtr(eventProvider));
    // Errors raised on the native side are held as pending and rethrown here as managed
    // exceptions.
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public void mainLoop() {
    FSXatWarPINVOKE.EventManager_mainLoop(swigCPtr);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public void quitMainLoop() {
    FSXatWarPINVOKE.EventManager_quitMainLoop(swigCPtr);
  }

}

public class EventProvider : System.IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal EventProvider(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(EventProvider obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~EventProvider() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          FSXatWarPINVOKE.delete_EventProvider(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

}

public class Simulator : System.IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal Simulator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Simulator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Simulator() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          FSXatWarPINVOKE.delete_Simulator(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ObservableScalarBool running() {
    // Created with ownership false, so disposing the result frees nothing, and it stays valid only
    // while this Simulator's native object lives.
    ObservableScalarBool ret = new ObservableScalarBool(FSXatWarPINVOKE.Simulator_running(swigCPtr), false);
    return ret;
  }

  public ObservableScalarGroundPosition playerPosition() {
    ObservableScalarGroundPosition ret = new ObservableScalarGroundPosition(FSXatWarPINVOKE.Simulator_playerPosition(swigCPtr), false);
    return ret;
  }

}

public class FSX : Simulator {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the pointer converted to its Simulator view, while this class keeps the
  /// unconverted pointer for FSX-specific calls.
  /// </summary>
  internal FSX(IntPtr cPtr, bool cMemoryOwn) : base(FSXatWarPINVOKE.FSX_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(FSX obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~FSX() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      // Trace for an owned FSX on first Dispose: delete_FSX runs and the shared ownership flag is
      // cleared. base.Dispose then sees the flag false and only zeroes its own handle, so the
      // native object is freed once.
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          FSXatWarPINVOKE.delete_FSX(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public FSX(Logger fsxLogger, Logger vrsTacPackLogger, Logger simConnectLogger) : this(FSXatWarPINVOKE.new_FSX(Logger.getCPtr(fsxLogger), Logger.getCPtr(vrsTacPackLogger), Logger.getCPtr(simConnectLogger)), true) {
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public EventProvider eventProvider() {
    EventProvider ret = new EventProvider(FSXatWarPINVOKE.FSX_eventProvider(swigCPtr), false);
    return ret;
  }

  public ObservableScalarBool connected {
    get {
      IntPtr cPtr = FSXatWarPINVOKE.FSX_connected_get(swigCPtr);
      // Unlike the other accessors, a zero native pointer yields null here rather than a wrapper
      // around zero.
      ObservableScalarBool ret = (cPtr == IntPtr.Zero) ? null : new ObservableScalarBool(cPtr, false);
      return ret;
    }
  }

  public ObservableScalarBool vrsTacPackLoggedIn() {
    ObservableScalarBool ret = new ObservableScalarBool(FSXatWarPINVOKE.FSX_vrsTacPackLoggedIn(swigCPtr), false);
    return ret;
  }

}

public class FSXatWar {
  public FSXatWar() {
  }
}

}
