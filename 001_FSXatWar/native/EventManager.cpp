#include "EventManager.h"

#include <chrono>
#include <thread>

void EventManager::addEventProvider(EventProvider& eventProvider) {
  eventProviders.push_back(eventProvider.cell);
}

void EventManager::mainLoop() {
  quitRequested = false;
  while (!quitRequested) {
    auto eventProvidersCopy = eventProviders;
    for (const auto& cell : eventProvidersCopy) {
      if (*cell) {
        (*cell)->processEvents();
      }
    }
    if (!quitRequested) {
      std::this_thread::sleep_for(std::chrono::milliseconds(10));
    }
  }
}

void EventManager::quitMainLoop() {
  quitRequested = true;
}
