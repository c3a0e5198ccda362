#pragma once

#include "GroundPosition.h"
#include "Observable.h"

#include <string>

class Simulator {
public:
  virtual ~Simulator() = default;

  ObservableScalar<bool>& running() { return running_; }
  // The user aircraft.
  ObservableScalar<GroundPosition>& playerPosition() { return playerPosition_; }

#ifndef SWIG
  // Puts an object into the simulator; the handle names it in the calls below.
  virtual unsigned int createObject(const std::string& modelName, const GroundPosition& position, double altitude, double pitch, bool onGround, unsigned int airspeed) = 0;
  virtual void moveObject(unsigned int handle, const GroundPosition& position) = 0;
  virtual void removeObject(unsigned int handle) = 0;
#endif

protected:
  Simulator() : running_(false), playerPosition_(GroundPosition()) {}

  ObservableScalar<bool> running_;
  ObservableScalar<GroundPosition> playerPosition_;
};
