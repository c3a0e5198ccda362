/*
 * Observable native GroundPosition, which GroundUnit.position() exposes as a view that does not
 * own it. getClone returns a fresh GroundPosition that the caller owns and should dispose. set
 * passes a position by pointer for the native side to take in. Connect wires an ObserverScalar
 * through its connectTo.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class ObservableScalarGroundPosition : IDisposable, IObservableScalar<GroundPosition> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  internal ObservableScalarGroundPosition(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ObservableScalarGroundPosition obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ObservableScalarGroundPosition() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwn) {
        swigCMemOwn = false;
        FSXatWarPINVOKE.delete_ObservableScalarGroundPosition(swigCPtr);
      }
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }
    GC.SuppressFinalize(this);
  }
  }
  public void Connect(ObserverScalar observerScalar) {
    observerScalar.connectTo(this);
  }
  /// <summary>
  /// initialValue is passed by pointer, and a native error raised during construction is thrown
  /// right after.
  /// </summary>
  public ObservableScalarGroundPosition(GroundPosition initialValue) : this(FSXatWarPINVOKE.new_ObservableScalarGroundPosition(GroundPosition.getCPtr(initialValue)), true) {
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public GroundPosition getClone() {
    // Wrapped with ownership true, so each call yields a separate native copy. Edits to that copy
    // do not reach this scalar until it is passed back through set.
    GroundPosition ret = new GroundPosition(FSXatWarPINVOKE.ObservableScalarGroundPosition_getClone(swigCPtr), true);
    return ret;
  }

  public void set(GroundPosition newValue) {
    // Only the pointer crosses to native code, and a null newValue becomes a zero pointer.
    FSXatWarPINVOKE.ObservableScalarGroundPosition_set(swigCPtr, GroundPosition.getCPtr(newValue));
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

}

}
