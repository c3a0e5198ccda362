#pragma once

#include "GroundPosition.h"

// The area around the player where units are put into the simulator. A unit enters within 10 NM of the
// player and leaves beyond 12 NM, so that one on the edge does not flicker.
class PlayerBubble {
public:
  virtual ~PlayerBubble() = default;

  virtual void updatePlayerPosition(const GroundPosition& playerPosition);
  virtual bool entered(const GroundPosition& groundPosition);
  virtual bool left(const GroundPosition& groundPosition);

private:
  bool hasPlayerPosition = false;
  GroundPosition playerPosition;
};
