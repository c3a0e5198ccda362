using System;
using System.Linq;
using FSXatWar;
using Xunit;

namespace FSXatWar.Tests {

public class FSXTests {
  [Fact]
  public void ConnectsFollowsThePlayerAndLogsInToTacPack() {
    using var engine = new Engine();
    Assert.True(engine.RunUntil(() => engine.Fsx.vrsTacPackLoggedIn().getClone() && engine.Fsx.playerPosition().getClone().latitude != 0.0));
    Assert.True(engine.Fsx.connected.getClone());
    Assert.True(engine.Fsx.running().getClone());
    // Exactly one Info message each from the FSX and TacPack loggers.
    Assert.Single(engine.FsxLogger.Messages(Logger.LogLevel.Info));
    Assert.Single(engine.VrsTacPackLogger.Messages(Logger.LogLevel.Info));
    using var player = engine.Fsx.playerPosition().getClone();
    Assert.Equal(47.45, player.latitude);
    Assert.Equal(-122.31, player.longitude);

    try {
      StandIn.SimConnectStandIn_SetUserAircraft(48.0, -121.0, 90.0);
      // Waiting on heading 90 shows the new aircraft update has arrived before latitude 48 is
      // checked.
      Assert.True(engine.RunUntil(() => engine.Fsx.playerPosition().getClone().heading == 90.0));
      Assert.Equal(48.0, engine.Fsx.playerPosition().getClone().latitude);
    } finally {
      StandIn.SimConnectStandIn_SetUserAircraft(47.45, -122.31, 0.0);
    }
  }

  [Fact]
  public void WithoutTacPackNoLoginArrives() {
    // Switched off before the Engine is built so the connection never sees TacPack.
    StandIn.SimConnectStandIn_SetTacPackInstalled(false);
    try {
      using var engine = new Engine();
      // The client data would come before the player position.
      Assert.True(engine.RunUntil(() => engine.Fsx.playerPosition().getClone().latitude != 0.0));
      Assert.False(engine.Fsx.vrsTacPackLoggedIn().getClone());
      Assert.Empty(engine.VrsTacPackLogger.Messages(Logger.LogLevel.Info));
    } finally {
      StandIn.SimConnectStandIn_SetTacPackInstalled(true);
    }
  }

  [Fact]
  public void WhileFSXIsNotRunningItRetriesWithOneWarning() {
    StandIn.SimConnectStandIn_SetRunning(false);
    try {
      using var engine = new Engine();
      var stopwatch = System.Diagnostics.Stopwatch.StartNew();
      // About 2.5 s of retrying, and the test expects a single warning.
      engine.RunUntil(() => stopwatch.Elapsed.TotalSeconds > 2.5);
      Assert.False(engine.Fsx.connected.getClone());
      Assert.Single(engine.FsxLogger.Messages(Logger.LogLevel.Warn));

      StandIn.SimConnectStandIn_SetRunning(true);
      Assert.True(engine.RunUntil(() => engine.Fsx.connected.getClone()));
    } finally {
      StandIn.SimConnectStandIn_SetRunning(true);
    }
  }

  [Fact]
  public void WhenFSXQuitsEverythingIsForgotten() {
    using var engine = new Engine();
    using var start = new GroundPosition { latitude = 47.451, longitude = -122.31 };
    using var unit = new GroundUnit("Tank", start, 0.0, 0.0, true, 0);
    unit.setBattlefield(engine.Battlefield);
    Assert.True(engine.RunUntil(() => StandIn.SimConnectStandIn_ObjectCount() == 1 && engine.Fsx.vrsTacPackLoggedIn().getClone()));

    try {
      StandIn.SimConnectStandIn_SetRunning(false);
      Assert.True(engine.RunUntil(() => !engine.Fsx.connected.getClone()));
      Assert.False(engine.Fsx.running().getClone());
      Assert.False(engine.Fsx.vrsTacPackLoggedIn().getClone());
      // Quitting FSX clears running, the login and every spawned object.
      Assert.Equal(0, StandIn.SimConnectStandIn_ObjectCount());
      Assert.Contains("Info: FSX quit", engine.FsxLogger.Messages(Logger.LogLevel.Info));
    } finally {
      StandIn.SimConnectStandIn_SetRunning(true);
    }
  }

  [Fact]
  public void AnEmptyModelNameComesBackAsASimConnectException() {
    using var engine = new Engine();
    using var start = new GroundPosition { latitude = 47.451, longitude = -122.31 };
    using var unit = new GroundUnit("", start, 0.0, 0.0, true, 0);
    unit.setBattlefield(engine.Battlefield);
    Assert.True(engine.RunUntil(() => engine.SimConnectLogger.Messages(Logger.LogLevel.Error).Length > 0));
    // An empty model name is expected to log one error starting with SimConnect exception 22 and
    // spawn nothing.
    Assert.StartsWith("Error: SimConnect exception 22 ", engine.SimConnectLogger.Messages(Logger.LogLevel.Error).Single());
    Assert.Equal(0, StandIn.SimConnectStandIn_ObjectCount());
  }

  /// <summary>
  /// Replaces distance checks with a switch: In alone decides entered and left, and PlayerUpdates
  /// counts player position updates.
  /// </summary>
  class OnOffBubble : PlayerBubble {
    public volatile bool In;
    public int PlayerUpdates;
    public override void updatePlayerPosition(GroundPosition playerPosition) { PlayerUpdates++; }
    public override bool entered(GroundPosition groundPosition) { return In; }
    public override bool left(GroundPosition groundPosition) { return !In; }
  }

  [Fact]
  public void ABubbleWrittenInCSharpDecidesWhichUnitsAreInTheSimulator() {
    using var bubble = new OnOffBubble();
    using var engine = new Engine(bubble);
    using var start = new GroundPosition { latitude = 10.0, longitude = 10.0 };
    using var unit = new GroundUnit("Tank", start, 0.0, 0.0, true, 0);
    unit.setBattlefield(engine.Battlefield);
    // Waits for a first player update so the following steps run with the battlefield already
    // following the player.
    Assert.True(engine.RunUntil(() => bubble.PlayerUpdates > 0));

    bubble.In = true;
    Assert.True(engine.RunUntil(() => StandIn.SimConnectStandIn_ObjectCount() == 1));
    bubble.In = false;
    Assert.True(engine.RunUntil(() => StandIn.SimConnectStandIn_ObjectCount() == 0));
    // Exactly two Debug messages over the spawn and the removal.
    Assert.Equal(2, engine.FsxLogger.Messages(Logger.LogLevel.Debug).Length);
  }

  [Fact]
  public void AGroundUnitDrivesThroughItsWaypointsInAndOutOfTheSimulator() {
    using var engine = new Engine();
    using var start = new GroundPosition { latitude = 47.451, longitude = -122.31 };
    // The third argument, 350, comes back below as the debugInfo altitude.
    using var unit = new GroundUnit("Tank", start, 350.0, 0.0, true, 0);
    // 36 knots is 0.01 NM a second: the first waypoint, 0.03 NM north, takes three ticks.
    unit.addWaypoint(new GroundWaypoint { id = 1, latitude = 47.4515, longitude = -122.31, ktsSpeed = 36.0 });
    // The second waypoint lies 0.001 degrees east, driven at 72 knots.
    unit.addWaypoint(new GroundWaypoint { id = 2, latitude = 47.4515, longitude = -122.309, ktsSpeed = 72.0 });
    unit.setBattlefield(engine.Battlefield);
    using var debugInfo = unit.debugInfo();
    var speeds = new System.Collections.Generic.List<double>();
    using var speedObserver = new Observer(() => speeds.Add(debugInfo.getClone().groundSpeed));
    debugInfo.Connect(speedObserver);

    Assert.True(engine.RunUntil(() => unit.waypoints().Size() == 0));
    using var end = unit.position().getClone();
    Assert.Equal(47.4515, end.latitude, 9);
    Assert.Equal(-122.309, end.longitude, 9);
    // Heading 90 is due east, toward the last waypoint.
    Assert.Equal(90.0, end.heading, 1);
    Assert.Equal(350.0, debugInfo.getClone().altitude);
    // The first speed seen is the first waypoint's 36 knots; 72 appears later.
    Assert.Equal(36.0, speeds[0]);
    Assert.Contains(72.0, speeds);

    // Standing at its last waypoint, moved there in the simulator too.
    int ticks = speedObserver.Calls;
    Assert.True(engine.RunUntil(() => speedObserver.Calls > ticks));
    Assert.Equal(0.0, debugInfo.getClone().groundSpeed);
    Assert.True(StandIn.SimConnectStandIn_ObjectPosition(0, out double latitude, out double longitude));
    Assert.Equal(-122.309, longitude, 9);

    try {
      // Latitude 50 is about 153 NM north of the unit, past 12 NM, so the unit is expected to
      // leave the simulator.
      StandIn.SimConnectStandIn_SetUserAircraft(50.0, -122.31, 0.0);
      Assert.True(engine.RunUntil(() => StandIn.SimConnectStandIn_ObjectCount() == 0));
    } finally {
      StandIn.SimConnectStandIn_SetUserAircraft(47.45, -122.31, 0.0);
    }
  }
}

}
