/*
 * Base handle for a native timer service, holding the pointer and ownership flag that IoService
 * shares through its constructor. Dispose deletes the native object only when it is owned, and
 * zeroes the pointer either way.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class TimerService : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Protected so IoService can clear it before its own delete, which keeps this Dispose from
  /// deleting the same object again.
  /// </summary>
  protected bool swigCMemOwn;
  internal TimerService(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TimerService obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TimerService() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwn) {
        swigCMemOwn = false;
        FSXatWarPINVOKE.delete_TimerService(swigCPtr);
      }
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }
    GC.SuppressFinalize(this);
  }
  }

}

}
