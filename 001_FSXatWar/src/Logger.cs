/*
 * Native logger whose log method can be overridden in C#. The constructor connects a callback so
 * that native calls to log reach the managed override. SwigDirectorConnect uses reflection to see
 * whether the runtime type overrides log, and only then builds the delegate passed to
 * Logger_director_connect. The callback casts the native int level back to LogLevel and calls the
 * virtual log, which in the base class forwards to Logger_log.
 */
using System;
using System.Runtime.InteropServices;

namespace FSXatWar {

using System;
using System.Runtime.InteropServices;

public class Logger : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  internal Logger(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Logger obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Logger() {
    Dispose();
  }

  public virtual void Dispose() {
  lock(this) {
    if(swigCPtr.Handle != IntPtr.Zero) {
      if (swigCMemOwn) {
        swigCMemOwn = false;
        FSXatWarPINVOKE.delete_Logger(swigCPtr);
      }
      swigCPtr = new HandleRef(null, IntPtr.Zero);
    }
    GC.SuppressFinalize(this);
  }
  }

  public virtual void log(Logger.LogLevel logLevel, global::System.String message) {
    FSXatWarPINVOKE.Logger_log(swigCPtr, (int)logLevel, message);
    if (FSXatWarPINVOKE.SWIGPendingException.Pending) throw FSXatWarPINVOKE.SWIGPendingException.Retrieve();
  }

  public Logger() : this(FSXatWarPINVOKE.new_Logger(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // When log is not overridden, swigDelegate0 stays null and null is passed to the native
    // connect.
    if (SwigDerivedClassHasMethod("log", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateLogger_0(SwigDirectorlog);
    FSXatWarPINVOKE.Logger_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Looks up log taking exactly (LogLevel, string) on the runtime type. A DeclaringType below
    // Logger means a subclass redeclared it.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(Logger));
    return hasDerivedMethod;
  }

  private void SwigDirectorlog(int logLevel, string message) {
    log((Logger.LogLevel)logLevel, message);
  }

  public delegate void SwigDelegateLogger_0(int logLevel, string message);
  /// <summary>
  /// Kept in a field so the delegate handed to native code stays reachable for as long as this
  /// Logger.
  /// </summary>
  private Logger.SwigDelegateLogger_0 swigDelegate0;
  private static Type[] swigMethodTypes0 = new Type[] { typeof(Logger.LogLevel), typeof(string) };

  /// <summary>
  /// Levels are cast to and from int when crossing to native code, so renumbering them changes what
  /// native code receives.
  /// </summary>
  public enum LogLevel {
    Trace = 0,
    Debug = 1,
    Info = 2,
    Warn = 3,
    Error = 4,
    Fatal = 5
  }

}

}
