using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using FSXatWar;

// The SimConnect stand-in is one per process.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FSXatWar.Tests {

static class StandIn {
  /// <summary>
  /// I1 marshals each bool as a single byte.
  /// </summary>
  [DllImport("SimConnect")] public static extern void SimConnectStandIn_SetRunning([MarshalAs(UnmanagedType.I1)] bool running);
  [DllImport("SimConnect")] public static extern void SimConnectStandIn_SetTacPackInstalled([MarshalAs(UnmanagedType.I1)] bool installed);
  [DllImport("SimConnect")] public static extern void SimConnectStandIn_SetUserAircraft(double latitude, double longitude, double heading);
  [DllImport("SimConnect")] public static extern int SimConnectStandIn_ObjectCount();
  [DllImport("SimConnect")] [return: MarshalAs(UnmanagedType.I1)] public static extern bool SimConnectStandIn_ObjectPosition(int index, out double latitude, out double longitude);
}

class RecordingLogger : Logger {
  private readonly List<string> messages = new List<string>();

  public override void log(Logger.LogLevel logLevel, string message) {
    // Locked because Messages can be called from the polling thread in RunUntil while log is
    // writing.
    lock (messages) messages.Add($"{logLevel}: {message}");
  }

  public string[] Messages(Logger.LogLevel logLevel) {
    // Matches on the "Level:" prefix, so Messages(Warn) keeps only entries like "Warn: ...".
    lock (messages) return messages.Where(m => m.StartsWith(logLevel + ":")).ToArray();
  }
}

class Observer : ObserverScalar {
  private readonly Action changed;
  /// <summary>
  /// Volatile because done conditions read it from the polling thread.
  /// </summary>
  public volatile int Calls;

  public Observer(Action changed = null) {
    this.changed = changed;
  }

  public override void valueChanged() {
    changed?.Invoke();
    Calls++;
  }
}

// The engine as a program joins it: loggers, event manager, running io service, FSX, bubble, battlefield.
class Engine : IDisposable {
  public readonly RecordingLogger FsxLogger = new RecordingLogger();
  public readonly RecordingLogger VrsTacPackLogger = new RecordingLogger();
  public readonly RecordingLogger SimConnectLogger = new RecordingLogger();
  public readonly EventManager EventManager = new EventManager();
  public readonly IoService IoService;
  public readonly FSX Fsx;
  public readonly PlayerBubble PlayerBubble;
  public readonly Battlefield Battlefield;

  public Engine(PlayerBubble playerBubble = null) {
    IoService = new IoService(EventManager);
    IoService.run();
    Fsx = new FSX(FsxLogger, VrsTacPackLogger, SimConnectLogger);
    EventManager.addEventProvider(Fsx.eventProvider());
    // Passing null gives the default bubble; tests can pass their own subclass.
    PlayerBubble = playerBubble ?? new PlayerBubble();
    Battlefield = new Battlefield(Fsx, IoService, PlayerBubble);
  }

  // Runs the main loop until done holds, or for at most timeoutSeconds; returns done.
  public bool RunUntil(Func<bool> done, double timeoutSeconds = 30.0) {
    return RunUntil(EventManager, done, timeoutSeconds);
  }

  /// <summary>
  /// The static overload lets a test drive a bare EventManager without the rest of the engine.
  /// </summary>
  public static bool RunUntil(EventManager eventManager, Func<bool> done, double timeoutSeconds = 30.0) {
    var stopwatch = Stopwatch.StartNew();
    using var returned = new ManualResetEventSlim();
    var quitter = new Thread(() => {
      // Asked again until mainLoop returns, since a quit before it starts would be lost.
      while (!returned.Wait(10)) {
        // Checks every 10 ms until the returned event is set.
        if (done() || stopwatch.Elapsed.TotalSeconds > timeoutSeconds) eventManager.quitMainLoop();
      }
    });
    quitter.Start();
    try {
      eventManager.mainLoop();
    } finally {
      returned.Set();
      quitter.Join();
    }
    // done is evaluated once more after the loop ends, so a timeout without the condition returns
    // false.
    return done();
  }

  public void Dispose() {
    // Disposes in reverse order of construction, so the battlefield goes before the FSX link and
    // io service it was built from.
    Battlefield.Dispose();
    PlayerBubble.Dispose();
    Fsx.Dispose();
    IoService.Dispose();
    EventManager.Dispose();
    FsxLogger.Dispose();
    VrsTacPackLogger.Dispose();
    SimConnectLogger.Dispose();
  }
}

}
