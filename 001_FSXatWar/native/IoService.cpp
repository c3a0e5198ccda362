#include "IoService.h"

#include <algorithm>

IoService::IoService(EventManager& eventManager) : eventProvider([this]() { fireDueTimers(); }) {
  eventManager.addEventProvider(eventProvider);
}

void IoService::run() {
  running = true;
}

void IoService::stop() {
  running = false;
}

std::shared_ptr<Timer> IoService::startTimer(std::chrono::milliseconds interval, std::function<void()> callback) {
  auto timer = std::make_shared<Timer>(Timer{interval, std::move(callback), std::chrono::steady_clock::now() + interval});
  timers.push_back(timer);
  return timer;
}

void IoService::fireDueTimers() {
  timers.erase(std::remove_if(timers.begin(), timers.end(), [](const std::weak_ptr<Timer>& timer) { return timer.expired(); }), timers.end());
  auto timersCopy = timers;
  for (const auto& weakTimer : timersCopy) {
    auto timer = weakTimer.lock();
    auto now = std::chrono::steady_clock::now();
    if (running && timer && timer->due <= now) {
      timer->due = now + timer->interval;
      timer->callback();
    }
  }
}
