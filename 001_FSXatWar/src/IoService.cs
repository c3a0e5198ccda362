/*
 * Native I/O service bound to an EventManager and exposed as a TimerService subclass, with run and
 * stop forwarded straight to native code. It keeps two handles: its own pointer, and the upcast
 * pointer held by the base. Dispose releases the derived handle first and then calls base.Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class IoService : TimerService {
  private HandleRef swigCPtr;
  /// <summary>
  /// The base receives the pointer converted by IoService_SWIGUpcast, so TimerService calls use the
  /// base-class view of the same native object.
  /// </summary>
  internal IoService(IntPtr cPtr, bool cMemoryOwn) : base(FSXatWarPINVOKE.IoService_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IoService obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IoService() {
    Dispose();
  }

  public override void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      // swigCMemOwn comes from TimerService. Clearing it here means base.Dispose then skips
      // delete_TimerService and only zeroes its own pointer.
      if (swigCMemOwn) {
        swigCMemOwn = false;
        FSXatWarPINVOKE.delete_IoService(swigCPtr);
      }
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }
    GC.SuppressFinalize(this);
    base.Dispose();
  }
  }

  public IoService(EventManager eventManager) : this(FSXatWarPINVOKE.new_IoService(EventManager.getCPtr(eventManager)), true) {
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public void run() {
    FSXatWarPINVOKE.IoService_run(swigCPtr);
  }

  public void stop() {
    FSXatWarPINVOKE.IoService_stop(swigCPtr);
  }

}

}
