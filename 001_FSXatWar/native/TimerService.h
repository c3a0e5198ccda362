#pragma once

#ifndef SWIG
#include <chrono>
#include <functional>
#include <memory>

struct Timer {
  std::chrono::milliseconds interval;
  std::function<void()> callback;
  std::chrono::steady_clock::time_point due;
};
#endif

class TimerService {
public:
  virtual ~TimerService() = default;

#ifndef SWIG
  // The callback runs every interval for as long as the caller holds the returned timer.
  virtual std::shared_ptr<Timer> startTimer(std::chrono::milliseconds interval, std::function<void()> callback) = 0;
#endif

protected:
  TimerService() = default;
};
