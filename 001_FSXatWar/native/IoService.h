#pragma once

#include "EventManager.h"
#include "TimerService.h"

#include <atomic>
#include <memory>
#include <vector>

// Timers that fire from inside EventManager::mainLoop, between run and stop.
class IoService : public TimerService {
public:
  IoService(EventManager& eventManager);

  void run();
  void stop();

#ifndef SWIG
  std::shared_ptr<Timer> startTimer(std::chrono::milliseconds interval, std::function<void()> callback) override;
#endif

private:
  void fireDueTimers();

  ForwardingEventProvider eventProvider;
  std::atomic<bool> running{false};
  std::vector<std::weak_ptr<Timer>> timers;
};
