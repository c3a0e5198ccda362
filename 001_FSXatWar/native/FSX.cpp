#include "FSX.h"

namespace {
enum : DWORD { SimEvent = 1 };
enum : DWORD { PositionDefinition = 1, TacPackDefinition = 2 };
enum : DWORD { PlayerPositionRequest = 1, TacPackRequest = 2 };
enum : DWORD { TacPackClientData = 1 };

struct PositionData {
  double latitude;
  double longitude;
  double heading;
};
}

FSX::FSX(Logger& fsxLogger, Logger& vrsTacPackLogger, Logger& simConnectLogger)
    : connected(false), fsxLogger(fsxLogger), vrsTacPackLogger(vrsTacPackLogger), simConnectLogger(simConnectLogger),
      simConnectEventProvider([this]() { processEvents(); }), vrsTacPackLoggedIn_(false) {
}

FSX::~FSX() {
  if (simConnect) {
    SimConnect_Close(simConnect);
  }
}

EventProvider& FSX::eventProvider() {
  return simConnectEventProvider;
}

ObservableScalar<bool>& FSX::vrsTacPackLoggedIn() {
  return vrsTacPackLoggedIn_;
}

unsigned int FSX::createObject(const std::string& modelName, const GroundPosition& position, double altitude, double pitch, bool onGround, unsigned int airspeed) {
  unsigned int handle = ++lastHandle;
  if (simConnect) {
    SIMCONNECT_DATA_INITPOSITION initPosition{position.latitude, position.longitude, altitude, pitch, 0.0, position.heading, onGround ? 1u : 0u, airspeed};
    SimConnect_AICreateSimulatedObject(simConnect, modelName.c_str(), initPosition, handle);
    simObjects[handle].modelName = modelName;
  }
  return handle;
}

void FSX::moveObject(unsigned int handle, const GroundPosition& position) {
  auto simObject = simObjects.find(handle);
  if (simObject == simObjects.end()) {
    return;
  }
  if (simObject->second.objectId) {
    setObjectPosition(simObject->second.objectId, position);
  } else {
    simObject->second.moveAsked = true;
    simObject->second.position = position;
  }
}

void FSX::removeObject(unsigned int handle) {
  auto simObject = simObjects.find(handle);
  if (simObject == simObjects.end()) {
    return;
  }
  if (simObject->second.objectId) {
    removeSimObject(handle, simObject->second.objectId);
  } else {
    simObject->second.removeAsked = true;
  }
}

void FSX::setObjectPosition(SIMCONNECT_OBJECT_ID objectId, const GroundPosition& position) {
  PositionData data{position.latitude, position.longitude, position.heading};
  SimConnect_SetDataOnSimObject(simConnect, PositionDefinition, objectId, SIMCONNECT_DATA_SET_FLAG_DEFAULT, 0, sizeof(data), &data);
}

void FSX::removeSimObject(unsigned int handle, SIMCONNECT_OBJECT_ID objectId) {
  SimConnect_AIRemoveObject(simConnect, objectId, handle);
  fsxLogger.log(Logger::Debug, "Removed object " + std::to_string(objectId) + " (" + simObjects[handle].modelName + ")");
  simObjects.erase(handle);
}

void FSX::processEvents() {
  if (!simConnect) {
    auto now = std::chrono::steady_clock::now();
    if (now < nextOpenAttempt) {
      return;
    }
    nextOpenAttempt = now + std::chrono::seconds(1);
    if (FAILED(SimConnect_Open(&simConnect, "FSXatWar", nullptr, 0, nullptr, 0))) {
      simConnect = nullptr;
      if (!openFailureLogged) {
        fsxLogger.log(Logger::Warn, "Cannot connect to FSX; retrying every second");
        openFailureLogged = true;
      }
      return;
    }
  }
  SIMCONNECT_RECV* data = nullptr;
  DWORD size = 0;
  while (simConnect && SUCCEEDED(SimConnect_GetNextDispatch(simConnect, &data, &size))) {
    dispatch(*data);
  }
}

void FSX::dispatch(const SIMCONNECT_RECV& data) {
  switch (data.dwID) {
  case SIMCONNECT_RECV_ID_OPEN:
    openFailureLogged = false;
    fsxLogger.log(Logger::Info, "Connected to FSX");
    SimConnect_SubscribeToSystemEvent(simConnect, SimEvent, "Sim");
    SimConnect_AddToDataDefinition(simConnect, PositionDefinition, "PLANE LATITUDE", "degrees");
    SimConnect_AddToDataDefinition(simConnect, PositionDefinition, "PLANE LONGITUDE", "degrees");
    SimConnect_AddToDataDefinition(simConnect, PositionDefinition, "PLANE HEADING DEGREES TRUE", "degrees");
    SimConnect_RequestDataOnSimObject(simConnect, PlayerPositionRequest, PositionDefinition, SIMCONNECT_OBJECT_ID_USER, SIMCONNECT_PERIOD_SIM_FRAME, SIMCONNECT_DATA_REQUEST_FLAG_CHANGED);
    SimConnect_MapClientDataNameToID(simConnect, "VRS_TacPack", TacPackClientData);
    SimConnect_AddToClientDataDefinition(simConnect, TacPackDefinition, 0, sizeof(DWORD));
    SimConnect_RequestClientData(simConnect, TacPackClientData, TacPackRequest, TacPackDefinition, SIMCONNECT_CLIENT_DATA_PERIOD_ON_SET);
    connected.set(true);
    break;
  case SIMCONNECT_RECV_ID_EVENT: {
    const auto& event = static_cast<const SIMCONNECT_RECV_EVENT&>(data);
    if (event.uEventID == SimEvent) {
      running_.set(event.dwData != 0);
    }
    break;
  }
  case SIMCONNECT_RECV_ID_SIMOBJECT_DATA: {
    const auto& objectData = static_cast<const SIMCONNECT_RECV_SIMOBJECT_DATA&>(data);
    if (objectData.dwRequestID == PlayerPositionRequest) {
      const auto& position = reinterpret_cast<const PositionData&>(objectData.dwData);
      playerPosition_.set(GroundPosition{position.latitude, position.longitude, position.heading});
    }
    break;
  }
  case SIMCONNECT_RECV_ID_CLIENT_DATA: {
    const auto& clientData = static_cast<const SIMCONNECT_RECV_CLIENT_DATA&>(data);
    if (clientData.dwRequestID == TacPackRequest && clientData.dwData != 0 && !vrsTacPackLoggedIn_.getClone()) {
      vrsTacPackLogger.log(Logger::Info, "Logged in to VRS TacPack");
      vrsTacPackLoggedIn_.set(true);
    }
    break;
  }
  case SIMCONNECT_RECV_ID_ASSIGNED_OBJECT_ID: {
    const auto& assigned = static_cast<const SIMCONNECT_RECV_ASSIGNED_OBJECT_ID&>(data);
    auto simObject = simObjects.find(assigned.dwRequestID);
    if (simObject == simObjects.end()) {
      break;
    }
    simObject->second.objectId = assigned.dwObjectID;
    fsxLogger.log(Logger::Debug, "Created object " + std::to_string(assigned.dwObjectID) + " (" + simObject->second.modelName + ")");
    if (simObject->second.removeAsked) {
      removeSimObject(simObject->first, assigned.dwObjectID);
    } else if (simObject->second.moveAsked) {
      setObjectPosition(assigned.dwObjectID, simObject->second.position);
    }
    break;
  }
  case SIMCONNECT_RECV_ID_EXCEPTION: {
    const auto& exception = static_cast<const SIMCONNECT_RECV_EXCEPTION&>(data);
    simConnectLogger.log(Logger::Error, "SimConnect exception " + std::to_string(exception.dwException) + " (send id " + std::to_string(exception.dwSendID) + ", parameter " + std::to_string(exception.dwIndex) + ")");
    break;
  }
  case SIMCONNECT_RECV_ID_QUIT:
    SimConnect_Close(simConnect);
    simConnect = nullptr;
    simObjects.clear();
    fsxLogger.log(Logger::Info, "FSX quit");
    connected.set(false);
    running_.set(false);
    vrsTacPackLoggedIn_.set(false);
    break;
  }
}
