#pragma once

#include "EventProvider.h"
#include "Logger.h"
#include "Simulator.h"
#include "SimConnect.h"

#include <chrono>
#include <map>
#include <string>

// Microsoft Flight Simulator X, through SimConnect. Its event provider connects (retrying once a second) and
// handles what SimConnect sends.
class FSX : public Simulator {
public:
  FSX(Logger& fsxLogger, Logger& vrsTacPackLogger, Logger& simConnectLogger);
  ~FSX() override;

  EventProvider& eventProvider();

  ObservableScalar<bool> connected;
  ObservableScalar<bool>& vrsTacPackLoggedIn();

#ifndef SWIG
  unsigned int createObject(const std::string& modelName, const GroundPosition& position, double altitude, double pitch, bool onGround, unsigned int airspeed) override;
  void moveObject(unsigned int handle, const GroundPosition& position) override;
  void removeObject(unsigned int handle) override;
#endif

private:
  // An object asked for; SimConnect gives its id later, and what is asked before that waits for it.
  struct SimObject {
    std::string modelName;
    SIMCONNECT_OBJECT_ID objectId = 0;
    bool removeAsked = false;
    bool moveAsked = false;
    GroundPosition position;
  };

  void processEvents();
  void dispatch(const SIMCONNECT_RECV& data);
  void setObjectPosition(SIMCONNECT_OBJECT_ID objectId, const GroundPosition& position);
  void removeSimObject(unsigned int handle, SIMCONNECT_OBJECT_ID objectId);

  Logger& fsxLogger;
  Logger& vrsTacPackLogger;
  Logger& simConnectLogger;
  ForwardingEventProvider simConnectEventProvider;
  ObservableScalar<bool> vrsTacPackLoggedIn_;
  HANDLE simConnect = nullptr;
  std::chrono::steady_clock::time_point nextOpenAttempt;
  bool openFailureLogged = false;
  unsigned int lastHandle = 0;
  std::map<unsigned int, SimObject> simObjects;
};
