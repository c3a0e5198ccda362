/*
 * Managed handle to a native observable bool, read with getClone, written with set, and wired to
 * an ObserverScalar. Connect hands this scalar to the observer's connectTo, so the observer does
 * the subscribing rather than this class. The public constructor creates an owning wrapper seeded
 * with an initial value, and Dispose frees it once.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class ObservableScalarBool : IDisposable, IObservableScalar<bool> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ObservableScalarBool(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ObservableScalarBool obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ObservableScalarBool() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwn) {
        swigCMemOwn = false;
        FSXatWarPINVOKE.delete_ObservableScalarBool(swigCPtr);
      }
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }
    GC.SuppressFinalize(this);
  }
  }
  /// <summary>
  /// Subscription is delegated to the observer, and a null observer throws NullReferenceException
  /// here.
  /// </summary>
  public void Connect(ObserverScalar observerScalar) {
    observerScalar.connectTo(this);
  }
  public ObservableScalarBool(bool initialValue) : this(FSXatWarPINVOKE.new_ObservableScalarBool(initialValue), true) {
  }

  /// <summary>
  /// Returns the current value as a copy, which later set calls do not change.
  /// </summary>
  public bool getClone() {
    bool ret = FSXatWarPINVOKE.ObservableScalarBool_getClone(swigCPtr);
    return ret;
  }

  public void set(bool newValue) {
    FSXatWarPINVOKE.ObservableScalarBool_set(swigCPtr, newValue);
  }

}

}
