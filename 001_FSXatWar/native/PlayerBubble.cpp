#include "PlayerBubble.h"

namespace {
const double enterDistanceNM = 10.0;
const double leaveDistanceNM = 12.0;
}

void PlayerBubble::updatePlayerPosition(const GroundPosition& playerPosition) {
  this->playerPosition = playerPosition;
  hasPlayerPosition = true;
}

bool PlayerBubble::entered(const GroundPosition& groundPosition) {
  return hasPlayerPosition && distanceNM(playerPosition.latitude, playerPosition.longitude, groundPosition.latitude, groundPosition.longitude) <= enterDistanceNM;
}

bool PlayerBubble::left(const GroundPosition& groundPosition) {
  return !hasPlayerPosition || distanceNM(playerPosition.latitude, playerPosition.longitude, groundPosition.latitude, groundPosition.longitude) > leaveDistanceNM;
}
