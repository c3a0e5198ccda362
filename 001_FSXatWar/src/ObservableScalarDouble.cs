/*
 * Handle to a native observable double. getClone copies the current value out, set writes a new
 * value, and Connect passes this object to an ObserverScalar's connectTo. Neither getClone nor set
 * checks SWIGPendingException, so native errors from these calls are not rethrown here.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class ObservableScalarDouble : IDisposable, IObservableScalar<double> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ObservableScalarDouble(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ObservableScalarDouble obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ObservableScalarDouble() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwn) {
        swigCMemOwn = false;
        FSXatWarPINVOKE.delete_ObservableScalarDouble(swigCPtr);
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
  /// Creates and owns a native scalar holding initialValue, which is freed on Dispose or
  /// finalization.
  /// </summary>
  public ObservableScalarDouble(double initialValue) : this(FSXatWarPINVOKE.new_ObservableScalarDouble(initialValue), true) {
  }

  /// <summary>
  /// The value comes back as a plain double, so the caller holds a snapshot that does not track
  /// later sets.
  /// </summary>
  public double getClone() {
    double ret = FSXatWarPINVOKE.ObservableScalarDouble_getClone(swigCPtr);
    return ret;
  }

  public void set(double newValue) {
    FSXatWarPINVOKE.ObservableScalarDouble_set(swigCPtr, newValue);
  }

}

}
