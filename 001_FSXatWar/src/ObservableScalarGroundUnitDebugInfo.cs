/*
 * Native observable holding a GroundUnitDebugInfo, which GroundUnit.debugInfo() returns without
 * ownership. getClone reads it by wrapping a new native copy in an owning GroundUnitDebugInfo. set
 * writes it and then checks for a queued native exception. Connect lets an ObserverScalar
 * subscribe through connectTo. Only the public constructor makes this wrapper own and delete its
 * native object.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class ObservableScalarGroundUnitDebugInfo : IDisposable, IObservableScalar<GroundUnitDebugInfo> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  internal ObservableScalarGroundUnitDebugInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ObservableScalarGroundUnitDebugInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ObservableScalarGroundUnitDebugInfo() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwn) {
        swigCMemOwn = false;
        FSXatWarPINVOKE.delete_ObservableScalarGroundUnitDebugInfo(swigCPtr);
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
  /// initialValue is passed by pointer, and any native error raised while building the scalar is
  /// thrown after the wrapper exists.
  /// </summary>
  public ObservableScalarGroundUnitDebugInfo(GroundUnitDebugInfo initialValue) : this(FSXatWarPINVOKE.new_ObservableScalarGroundUnitDebugInfo(GroundUnitDebugInfo.getCPtr(initialValue)), true) {
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public GroundUnitDebugInfo getClone() {
    // Each call returns a separate copy, so groundSpeed or altitude changed on it stay local until
    // handed back through set.
    GroundUnitDebugInfo ret = new GroundUnitDebugInfo(FSXatWarPINVOKE.ObservableScalarGroundUnitDebugInfo_getClone(swigCPtr), true);
    return ret;
  }

  public void set(GroundUnitDebugInfo newValue) {
    FSXatWarPINVOKE.ObservableScalarGroundUnitDebugInfo_set(swigCPtr, GroundUnitDebugInfo.getCPtr(newValue));
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

}

}
