/*
 * Builds the engine pieces in order: loggers, an event manager with a running io service, the FSX
 * link (whose event provider joins the manager), a player bubble and a battlefield. It then puts a
 * Humvee with two waypoints on the battlefield and blocks in the main loop. Observers print the
 * player position, each unit move and the static unit's damages. When the unit observer sees that
 * no waypoints are left, it calls quitMainLoop, so mainLoop returns and Main prints where the unit
 * ended.
 */
using System;
using FSXatWar;

// Drives a ground unit near the user aircraft through two waypoints, then stops.
class ConsoleLogger : Logger {
  private readonly string source;

  public ConsoleLogger(string source) {
    this.source = source;
  }

  /// <summary>
  /// Prefixes each message with its source, e.g. "[FSX] Info: FSX quit".
  /// </summary>
  public override void log(Logger.LogLevel logLevel, string message) {
    Console.WriteLine($"[{source}] {logLevel}: {message}");
  }
}

class Observer : ObserverScalar {
  private readonly Action changed;

  public Observer(Action changed) {
    this.changed = changed;
  }

  public override void valueChanged() {
    changed();
  }
}

static class Program {
  static string Describe(GroundPosition position) {
    // Latitude and longitude get five decimals and heading whole degrees, e.g. "47.45200,
    // -122.31000, heading 0".
    return $"{position.latitude:F5}, {position.longitude:F5}, heading {position.heading:F0}";
  }

  static void Main() {
    // With using var, everything is disposed in reverse order at the end of Main, so the
    // battlefield goes before the FSX link and the loggers.
    using var fsxLogger = new ConsoleLogger("FSX");
    using var vrsTacPackLogger = new ConsoleLogger("VRS TacPack");
    using var simConnectLogger = new ConsoleLogger("SimConnect");
    using var eventManager = new EventManager();
    using var ioService = new IoService(eventManager);
    ioService.run();
    using var fsx = new FSX(fsxLogger, vrsTacPackLogger, simConnectLogger);
    eventManager.addEventProvider(fsx.eventProvider());
    using var playerBubble = new PlayerBubble();
    using var battlefield = new Battlefield(fsx, ioService, playerBubble);

    using var playerObserver = new Observer(() => Console.WriteLine($"Player at {Describe(fsx.playerPosition().getClone())}"));
    fsx.playerPosition().Connect(playerObserver);

    using var start = new GroundPosition { latitude = 47.452, longitude = -122.31 };
    using var unit = new GroundUnit("Humvee", start, 0.0, 0.0, true, 0);
    unit.addWaypoint(new GroundWaypoint { id = 1, latitude = 47.454, longitude = -122.31, ktsSpeed = 60.0 });
    unit.addWaypoint(new GroundWaypoint { id = 2, latitude = 47.454, longitude = -122.306, ktsSpeed = 60.0 });
    unit.setBattlefield(battlefield);

    // The lambda captures waypointsLeft, which starts at 2; a move that leaves 1 waypoint prints
    // "1 left" and stores 1 for the next comparison.
    uint waypointsLeft = unit.waypoints().Size();
    using var unitObserver = new Observer(() => {
      Console.WriteLine($"{unit.modelName()} at {Describe(unit.position().getClone())}, {unit.debugInfo().getClone().groundSpeed:F0} kts");
      if (unit.waypoints().Size() < waypointsLeft) {
        waypointsLeft = unit.waypoints().Size();
        Console.WriteLine($"Waypoint reached, {waypointsLeft} left");
      }
      // At zero the loop is asked to quit, which lets the mainLoop call below return.
      if (waypointsLeft == 0) {
        eventManager.quitMainLoop();
      }
    });
    unit.position().Connect(unitObserver);

    using var target = new StaticUnit();
    using var damagesObserver = new Observer(() => Console.WriteLine($"Static unit damages: {target.damages().getClone()}"));
    target.damages().Connect(damagesObserver);
    // Passing true tells the connected observer, so "Static unit damages: 25" is printed.
    target.setDamages(25, true);

    eventManager.mainLoop();
    Console.WriteLine($"{unit.modelName()} ended at {Describe(unit.position().getClone())}");
  }
}
