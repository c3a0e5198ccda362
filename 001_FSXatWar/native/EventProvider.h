#pragma once

#include <functional>
#include <memory>

// A source of events that EventManager polls every round of its main loop.
class EventProvider {
public:
  virtual ~EventProvider() { *cell = nullptr; }

#ifndef SWIG
  // Handles what is pending, without blocking.
  virtual void processEvents() = 0;
#endif

protected:
  EventProvider() : cell(std::make_shared<EventProvider*>(this)) {}

private:
  friend class EventManager;
  // Emptied when this provider dies, so that a manager which outlives it skips it.
  std::shared_ptr<EventProvider*> cell;
};

#ifndef SWIG
// An event provider that hands processEvents on to its owner.
class ForwardingEventProvider : public EventProvider {
public:
  ForwardingEventProvider(std::function<void()> process) : process(std::move(process)) {}
  void processEvents() override { process(); }

private:
  std::function<void()> process;
};
#endif
