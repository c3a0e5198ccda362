/*
 * Managed handle to a native ground unit, built from a model name, a GroundPosition, altitude,
 * pitch, an on-ground flag and airspeed. Each method forwards to FSXatWarPINVOKE and then rethrows
 * any exception the native side queued, so a native error surfaces as a managed exception right
 * after the call. Waypoints and the battlefield are passed as raw pointers through their getCPtr
 * helpers. The observable accessors return wrappers that do not own their state, which lives
 * inside the unit. They should not outlive the unit, and disposing them never deletes that state.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class GroundUnit : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native unit on Dispose. It is cleared before the delete
  /// so the delete happens at most once.
  /// </summary>
  private bool swigCMemOwnBase;
  internal GroundUnit(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(GroundUnit obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~GroundUnit() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwnBase) {
        swigCMemOwnBase = false;
        FSXatWarPINVOKE.delete_GroundUnit(swigCPtr);
      }
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }
    GC.SuppressFinalize(this);
  }
  }

  /// <summary>
  /// The position is passed by pointer, and a null position becomes a zero pointer through getCPtr.
  /// Any native error reported during construction is thrown after the wrapper is built.
  /// </summary>
  public GroundUnit(string aModelName, GroundPosition aPosition, double altitude, double pitch, bool onGround, uint airspeed) : this(FSXatWarPINVOKE.new_GroundUnit(aModelName, GroundPosition.getCPtr(aPosition), altitude, pitch, onGround, airspeed), true) {
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public void setBattlefield(Battlefield aBattlefield) {
    // Only the battlefield's pointer is passed, and neither wrapper's ownership flag changes.
    FSXatWarPINVOKE.GroundUnit_setBattlefield(swigCPtr, Battlefield.getCPtr(aBattlefield));
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public void setPosition(GroundPosition newPosition) {
    FSXatWarPINVOKE.GroundUnit_setPosition(swigCPtr, GroundPosition.getCPtr(newPosition));
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public void addWaypoint(GroundWaypoint waypoint) {
    FSXatWarPINVOKE.GroundUnit_addWaypoint(swigCPtr, GroundWaypoint.getCPtr(waypoint));
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public void removeWaypoint(GroundWaypoint waypoint) {
    FSXatWarPINVOKE.GroundUnit_removeWaypoint(swigCPtr, GroundWaypoint.getCPtr(waypoint));
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public string modelName() {
    string ret = FSXatWarPINVOKE.GroundUnit_modelName(swigCPtr);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ObservableScalarGroundPosition position() {
    // The wrapper is created with cMemoryOwn false. It reads the unit's own observable, and
    // disposing it leaves the native value alone.
    ObservableScalarGroundPosition ret = new ObservableScalarGroundPosition(FSXatWarPINVOKE.GroundUnit_position(swigCPtr), false);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ObservableVectorGroundWaypoint waypoints() {
    // The waypoint list is also returned as a view that does not own it, so addWaypoint and
    // removeWaypoint changes show up through it.
    ObservableVectorGroundWaypoint ret = new ObservableVectorGroundWaypoint(FSXatWarPINVOKE.GroundUnit_waypoints(swigCPtr), false);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ObservableScalarGroundUnitDebugInfo debugInfo() {
    ObservableScalarGroundUnitDebugInfo ret = new ObservableScalarGroundUnitDebugInfo(FSXatWarPINVOKE.GroundUnit_debugInfo(swigCPtr), false);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
