/*
 * Observable native string with the same read, write and connect shape as the other scalar
 * wrappers. Strings are marshalled by value in both directions, so getClone returns an independent
 * managed string. The constructor and set rethrow any pending native exception, but getClone does
 * not check.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class ObservableScalarString : IDisposable, IObservableScalar<string> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  internal ObservableScalarString(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ObservableScalarString obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ObservableScalarString() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwn) {
        swigCMemOwn = false;
        FSXatWarPINVOKE.delete_ObservableScalarString(swigCPtr);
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
  /// Owning wrapper. A native error raised while storing initialValue is thrown once the wrapper
  /// exists.
  /// </summary>
  public ObservableScalarString(string initialValue) : this(FSXatWarPINVOKE.new_ObservableScalarString(initialValue), true) {
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Declared as String, which is the same type as string.
  /// </summary>
  public String getClone() {
    String ret = FSXatWarPINVOKE.ObservableScalarString_getClone(swigCPtr);
    return ret;
  }

  public void set(string newValue) {
    FSXatWarPINVOKE.ObservableScalarString_set(swigCPtr, newValue);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

}

}
