/*
 * Tests the engine parts that need no FSX connection. It covers observable notification and value
 * copying, the default logger's standard-error output, and timers that run only while the io
 * service runs. It also covers quitting the main loop from another thread, the player bubble's
 * enter and leave distances, the waypoint list and damages notification.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using FSXatWar;
using Xunit;

namespace FSXatWar.Tests {

public class EngineTests {
  [Fact]
  public void ObserversAreToldOfEveryChangeWhileTheyLive() {
    using var text = new ObservableScalarString("a");
    using var first = new Observer();
    using var second = new Observer();
    text.Connect(first);
    text.Connect(second);

    text.set("b");
    Assert.Equal("b", text.getClone());
    Assert.Equal(1, first.Calls);
    Assert.Equal(1, second.Calls);

    // After the second observer is disposed, only the first is told of the next set.
    second.Dispose();
    text.set("c");
    Assert.Equal(2, first.Calls);
    Assert.Equal(1, second.Calls);

    using var start = new GroundPosition { latitude = 1.0, longitude = 2.0, heading = 3.0 };
    using var position = new ObservableScalarGroundPosition(start);
    // Changing start after construction, or changing a clone, leaves the stored value at 1.0 and
    // 2.0, so values are copied in and out.
    start.latitude = 9.0;
    using var clone = position.getClone();
    clone.longitude = 9.0;
    Assert.Equal(1.0, position.getClone().latitude);
    Assert.Equal(2.0, position.getClone().longitude);
  }

  [DllImport("libc")] private static extern int dup(int fd);
  [DllImport("libc")] private static extern int dup2(int fd, int fd2);

  [Fact]
  public void DefaultLoggerWritesLevelAndMessageToStandardError() {
    string path = Path.GetTempFileName();
    using var logger = new Logger();
    // dup keeps a copy of descriptor 2, and dup2 points descriptor 2 at the file so native writes
    // to standard error land there. Standard error is restored before the file closes.
    int savedStandardError = dup(2);
    using (var file = new FileStream(path, FileMode.Create)) {
      dup2((int)file.SafeFileHandle.DangerousGetHandle(), 2);
      logger.log(Logger.LogLevel.Warn, "engine message");
      dup2(savedStandardError, 2);
    }
    // The exact output is the level name, a colon, the message and a newline.
    Assert.Equal("Warn: engine message\n", File.ReadAllText(path));
    File.Delete(path);
  }

  [Fact]
  public void TimersFireInsideTheMainLoopOnlyBetweenRunAndStop() {
    using var engine = new Engine();
    // Stopped right after Engine started it, so during the next 1.5 s the unit never moves.
    engine.IoService.stop();
    using var start = new GroundPosition { latitude = 10.0, longitude = 10.0 };
    using var unit = new GroundUnit("Tank", start, 0.0, 0.0, true, 0);
    unit.addWaypoint(new GroundWaypoint { latitude = 11.0, longitude = 10.0, ktsSpeed = 36.0 });
    unit.setBattlefield(engine.Battlefield);
    using var moves = new Observer();
    unit.position().Connect(moves);

    var stopwatch = System.Diagnostics.Stopwatch.StartNew();
    engine.RunUntil(() => stopwatch.Elapsed.TotalSeconds > 1.5);
    Assert.Equal(0, moves.Calls);

    engine.IoService.run();
    // Once run again, at least one move is expected before the 30 s timeout.
    Assert.True(engine.RunUntil(() => moves.Calls >= 1));
    engine.IoService.stop();
    int callsWhenStopped = moves.Calls;
    stopwatch.Restart();
    // After stop, 1.5 s of looping adds no calls.
    engine.RunUntil(() => stopwatch.Elapsed.TotalSeconds > 1.5);
    Assert.Equal(callsWhenStopped, moves.Calls);
  }

  [Fact]
  public void QuitMainLoopFromAnotherThreadEndsTheLoopAndTheNextStartsAfresh() {
    using var eventManager = new EventManager();
    var quitter = new Thread(() => { Thread.Sleep(100); eventManager.quitMainLoop(); });
    quitter.Start();
    // Blocks until the other thread quits after about 100 ms.
    eventManager.mainLoop();
    quitter.Join();

    int rounds = 0;
    // A second loop must start afresh: done counts polls and becomes true on the fourth (rounds 4
    // > 3), which quits it.
    Assert.True(Engine.RunUntil(eventManager, () => ++rounds > 3));
  }

  [Fact]
  public void PlayerBubbleEntersWithin10NMAndLeavesBeyond12NM() {
    using var bubble = new PlayerBubble();
    using var here = new GroundPosition { latitude = 47.45, longitude = -122.31 };
    // Before any player position, a unit counts as outside: not entered and left.
    Assert.False(bubble.entered(here));
    Assert.True(bubble.left(here));

    bubble.updatePlayerPosition(here);
    // One minute of latitude is one nautical mile.
    using var nineNM = new GroundPosition { latitude = 47.45 + 9.0 / 60.0, longitude = -122.31 };
    using var elevenNM = new GroundPosition { latitude = 47.45 - 11.0 / 60.0, longitude = -122.31 };
    using var thirteenNM = new GroundPosition { latitude = 47.45 + 13.0 / 60.0, longitude = -122.31 };
    Assert.True(bubble.entered(nineNM));
    Assert.False(bubble.left(nineNM));
    // At 11 NM, between the 10 NM and 12 NM limits, a unit has neither entered nor left.
    Assert.False(bubble.entered(elevenNM));
    Assert.False(bubble.left(elevenNM));
    Assert.False(bubble.entered(thirteenNM));
    Assert.True(bubble.left(thirteenNM));
  }

  [Fact]
  public void WaypointsAreAddedAndRemovedAndAtPastTheEndThrows() {
    using var start = new GroundPosition();
    using var unit = new GroundUnit("Truck", start, 0.0, 0.0, true, 0);
    using var first = new GroundWaypoint { id = 1 };
    using var second = new GroundWaypoint { id = 2 };
    unit.addWaypoint(first);
    unit.addWaypoint(second);
    using var waypoints = unit.waypoints();
    Assert.Equal(2u, waypoints.Size());

    // Removal is by the waypoint object; the list fetched earlier shows the new size, and id 2
    // moves to index 0.
    unit.removeWaypoint(first);
    Assert.Equal(1u, waypoints.Size());
    Assert.Equal(2, waypoints.At(0).id);
    // Any exception type is accepted for the index past the end.
    Assert.ThrowsAny<Exception>(() => waypoints.At(1));
  }

  [Fact]
  public void DamagesWithEffectTellTheObserversAndWithoutReplaceSilently() {
    using var unit = new StaticUnit();
    using var observer = new Observer();
    unit.damages().Connect(observer);

    unit.setDamages(10, true);
    Assert.Equal(10u, unit.damages().getClone());
    Assert.Equal(1, observer.Calls);

    // With false the value changes to 20 but the observer count stays at 1.
    unit.setDamages(20, false);
    Assert.Equal(20u, unit.damages().getClone());
    Assert.Equal(1, observer.Calls);
  }
}

}
