#include "Battlefield.h"

Battlefield::Battlefield(Simulator& simulator, TimerService& timerService, PlayerBubble& playerBubble)
    : simulator(simulator), playerBubble(playerBubble), playerPositionObserver(*this) {
  playerPositionObserver.connectTo(simulator.playerPosition());
  timer = timerService.startTimer(std::chrono::seconds(1), [this]() { tick(); });
}

Battlefield::~Battlefield() {
  for (auto& placement : placements) {
    placement.unit->battlefield = nullptr;
  }
}

void Battlefield::PlayerPositionObserver::valueChanged() {
  battlefield.playerBubble.updatePlayerPosition(battlefield.simulator.playerPosition().getClone());
}

void Battlefield::addUnit(std::shared_ptr<GroundUnit> unit) {
  placements.push_back(Placement{unit, false, 0});
}

void Battlefield::removeUnit(GroundUnit& unit) {
  for (auto placement = placements.begin(); placement != placements.end(); ++placement) {
    if (placement->unit.get() == &unit) {
      if (placement->inSimulator) {
        simulator.removeObject(placement->handle);
      }
      placements.erase(placement);
      return;
    }
  }
}

void Battlefield::tick() {
  std::vector<std::shared_ptr<GroundUnit>> units;
  for (const auto& placement : placements) {
    units.push_back(placement.unit);
  }
  for (const auto& unit : units) {
    unit->move();
  }
  bool running = simulator.running().getClone();
  for (auto& placement : placements) {
    GroundUnit& unit = *placement.unit;
    GroundPosition position = unit.position().getClone();
    if (!placement.inSimulator) {
      if (running && playerBubble.entered(position)) {
        placement.handle = simulator.createObject(unit.modelName(), position, unit.altitude, unit.pitch, unit.onGround, unit.airspeed);
        placement.inSimulator = true;
      }
    } else if (!running || playerBubble.left(position)) {
      simulator.removeObject(placement.handle);
      placement.inSimulator = false;
    } else {
      simulator.moveObject(placement.handle, position);
    }
  }
}
