/*
 * Wraps a native StaticUnit. setDamages and each accessor forward to FSXatWarPINVOKE, and any
 * exception the native side left pending is rethrown. The public constructor creates and owns a
 * new native object, while the internal constructor wraps an existing pointer with the ownership
 * it is given. Dispose, also reached from the finalizer, deletes the native object only while it
 * is owned and then zeroes the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

public class StaticUnit : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Ownership flag. It is cleared before the delete, so a repeated Dispose never frees the object
  /// twice.
  /// </summary>
  private bool swigCMemOwnBase;
  
  internal StaticUnit(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(StaticUnit obj) {
    // Null maps to a zero handle rather than throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~StaticUnit() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          FSXatWarPINVOKE.delete_StaticUnit(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public StaticUnit() : this(FSXatWarPINVOKE.new_StaticUnit(), true) {
  }

  public void setDamages(uint newDamages, bool withEffect) {
    FSXatWarPINVOKE.StaticUnit_setDamages(swigCPtr, newDamages, withEffect);
    // Checked after every native call, so an error recorded during the call surfaces here as a
    // managed exception.
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public string name() {
    string ret = FSXatWarPINVOKE.StaticUnit_name(swigCPtr);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public string equipmentName() {
    string ret = FSXatWarPINVOKE.StaticUnit_equipmentName(swigCPtr);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public GroundPosition position() {
    // The result wraps the native pointer with ownership false, so disposing it does not delete
    // the native position.
    GroundPosition ret = new GroundPosition(FSXatWarPINVOKE.StaticUnit_position(swigCPtr), false);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public uint weight() {
    uint ret = FSXatWarPINVOKE.StaticUnit_weight(swigCPtr);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ObservableScalarUInt damages() {
    // A non-owning wrap, like position, so disposing the returned observable does not delete it
    // natively.
    ObservableScalarUInt ret = new ObservableScalarUInt(FSXatWarPINVOKE.StaticUnit_damages(swigCPtr), false);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ObservableScalarDouble altitude() {
    // Also non-owning, matching damages.
    ObservableScalarDouble ret = new ObservableScalarDouble(FSXatWarPINVOKE.StaticUnit_altitude(swigCPtr), false);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
