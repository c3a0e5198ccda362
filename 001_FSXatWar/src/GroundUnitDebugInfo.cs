/*
 * Holds a unit's ground speed and altitude readings in a native object, read and written through
 * properties that call FSXatWarPINVOKE directly without caching. Ownership follows swigCMemOwn.
 * The public constructor and ObservableScalarGroundUnitDebugInfo.getClone create owning wrappers,
 * which free the native object on Dispose or finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class GroundUnitDebugInfo : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal GroundUnitDebugInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(GroundUnitDebugInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GroundUnitDebugInfo() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwn) {
        swigCMemOwn = false;
        FSXatWarPINVOKE.delete_GroundUnitDebugInfo(swigCPtr);
      }
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }
    GC.SuppressFinalize(this);
  }
  }

  public GroundUnitDebugInfo() : this(FSXatWarPINVOKE.new_GroundUnitDebugInfo(), true) {
  }

  /// <summary>
  /// Unlike the GroundWaypoint properties, these accessors check for no pending native exception.
  /// </summary>
  public double groundSpeed {
    set {
      FSXatWarPINVOKE.GroundUnitDebugInfo_groundSpeed_set(swigCPtr, value);
    } 
    get {
      double ret = FSXatWarPINVOKE.GroundUnitDebugInfo_groundSpeed_get(swigCPtr);
      return ret;
    } 
  }

  public double altitude {
    set {
      FSXatWarPINVOKE.GroundUnitDebugInfo_altitude_set(swigCPtr, value);
    } 
    get {
      double ret = FSXatWarPINVOKE.GroundUnitDebugInfo_altitude_get(swigCPtr);
      return ret;
    } 
  }

}

}
