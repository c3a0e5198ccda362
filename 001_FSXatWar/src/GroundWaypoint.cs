/*
 * Managed view of a native waypoint carrying an id, a latitude, a longitude and a ktsSpeed, which
 * GroundUnit adds or removes by pointer. Each property accessor calls FSXatWarPINVOKE and then
 * checks SWIGPendingException, so a native failure throws from the getter or setter. The public
 * constructor creates an owning wrapper. Dispose deletes the native waypoint once and then zeroes
 * the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class GroundWaypoint : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Set by the constructor and cleared before the native delete, so repeated Dispose calls never
  /// delete twice.
  /// </summary>
  private bool swigCMemOwnBase;
  internal GroundWaypoint(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// GroundUnit.addWaypoint and removeWaypoint use this helper, and a null waypoint reaches native
  /// code as a zero pointer.
  /// </summary>
  internal static HandleRef getCPtr(GroundWaypoint obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GroundWaypoint() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwnBase) {
        swigCMemOwnBase = false;
        FSXatWarPINVOKE.delete_GroundWaypoint(swigCPtr);
      }
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }
    GC.SuppressFinalize(this);
  }
  }

  public GroundWaypoint() : this(FSXatWarPINVOKE.new_GroundWaypoint(), true) {
  }

  public int id {
    set {
      FSXatWarPINVOKE.GroundWaypoint_id_set(swigCPtr, value);
      if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The getter reads the native value first and returns it only after confirming the call
      // queued no native exception. The other properties follow the same order.
      int ret = FSXatWarPINVOKE.GroundWaypoint_id_get(swigCPtr);
      if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double latitude {
    set {
      FSXatWarPINVOKE.GroundWaypoint_latitude_set(swigCPtr, value);
      if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = FSXatWarPINVOKE.GroundWaypoint_latitude_get(swigCPtr);
      if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double longitude {
    set {
      FSXatWarPINVOKE.GroundWaypoint_longitude_set(swigCPtr, value);
      if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = FSXatWarPINVOKE.GroundWaypoint_longitude_get(swigCPtr);
      if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public double ktsSpeed {
    set {
      FSXatWarPINVOKE.GroundWaypoint_ktsSpeed_set(swigCPtr, value);
      if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = FSXatWarPINVOKE.GroundWaypoint_ktsSpeed_get(swigCPtr);
      if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
