#pragma once

#include "GroundUnit.h"
#include "Observable.h"
#include "PlayerBubble.h"
#include "Simulator.h"
#include "TimerService.h"

#include <memory>
#include <vector>

// Holds ground units and, every second, moves them and puts them into the simulator, moves them there or
// takes them out of it, as the player bubble says.
class Battlefield {
public:
  Battlefield(Simulator& simulator, TimerService& timerService, PlayerBubble& playerBubble);
  ~Battlefield();

private:
  friend class GroundUnit;

  class PlayerPositionObserver : public ObserverScalar {
  public:
    PlayerPositionObserver(Battlefield& battlefield) : battlefield(battlefield) {}
    void valueChanged() override;

  private:
    Battlefield& battlefield;
  };

  struct Placement {
    std::shared_ptr<GroundUnit> unit;
    bool inSimulator;
    unsigned int handle;
  };

  void addUnit(std::shared_ptr<GroundUnit> unit);
  void removeUnit(GroundUnit& unit);
  void tick();

  Simulator& simulator;
  PlayerBubble& playerBubble;
  PlayerPositionObserver playerPositionObserver;
  std::vector<Placement> placements;
  std::shared_ptr<Timer> timer;
};
