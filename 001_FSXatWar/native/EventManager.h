#pragma once

#include "EventProvider.h"

#include <atomic>
#include <memory>
#include <vector>

class EventManager {
public:
  void addEventProvider(EventProvider& eventProvider);
  // Polls every provider, in the order they were added, about every 10 ms until quitMainLoop.
  void mainLoop();
  // From any thread, or from inside a callback: mainLoop returns after its current round.
  void quitMainLoop();

private:
  std::vector<std::shared_ptr<EventProvider*>> eventProviders;
  std::atomic<bool> quitRequested{false};
};
