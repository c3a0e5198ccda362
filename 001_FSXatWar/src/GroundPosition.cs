/*
 * Wraps a native ground position record (latitude, longitude, heading) in a managed handle that
 * can be disposed. Every property read or write goes straight through FSXatWarPINVOKE to the
 * native object, so no value is cached on the managed side. The swigCMemOwn flag decides whether
 * Dispose, or the finalizer, frees the native object. Both clone() and the public constructor
 * return wrappers that own their native object.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class GroundPosition : IDisposable {
  /// <summary>
  /// The HandleRef ties the native pointer to this wrapper, so the garbage collector keeps the
  /// wrapper alive during a native call. It is zeroed after Dispose.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GroundPosition(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, so native code receives a null pointer instead of this
  /// method throwing.
  /// </summary>
  internal static HandleRef getCPtr(GroundPosition obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GroundPosition() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    // Ownership is cleared before the delete call, so a second Dispose (for example from the
    // finalizer) skips the native delete. A wrapper that does not own its object only drops its
    // pointer.
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwn) {
        swigCMemOwn = false;
        FSXatWarPINVOKE.delete_GroundPosition(swigCPtr);
      }
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }
    GC.SuppressFinalize(this);
  }
  }

  public GroundPosition() : this(FSXatWarPINVOKE.new_GroundPosition(), true) {
  }

  /// <summary>
  /// The result owns a new native copy, so disposing it never touches this object.
  /// </summary>
  public GroundPosition clone() {
    GroundPosition ret = new GroundPosition(FSXatWarPINVOKE.GroundPosition_clone(swigCPtr), true);
    return ret;
  }

  public double latitude {
    set {
      FSXatWarPINVOKE.GroundPosition_latitude_set(swigCPtr, value);
    } 
    get {
      double ret = FSXatWarPINVOKE.GroundPosition_latitude_get(swigCPtr);
      return ret;
    } 
  }

  public double longitude {
    set {
      FSXatWarPINVOKE.GroundPosition_longitude_set(swigCPtr, value);
    } 
    get {
      double ret = FSXatWarPINVOKE.GroundPosition_longitude_get(swigCPtr);
      return ret;
    } 
  }

  public double heading {
    set {
      FSXatWarPINVOKE.GroundPosition_heading_set(swigCPtr, value);
    } 
    get {
      double ret = FSXatWarPINVOKE.GroundPosition_heading_get(swigCPtr);
      return ret;
    } 
  }

}

}
