// Stand-in for the SimConnect client library of Microsoft Flight Simulator X (FSX), which cannot run here: a plain
// in-process simulator holding whether FSX runs, the user aircraft, whether VRS TacPack is installed, the AI
// objects and, per connection, a queue of messages. One mutex guards it all, since C# finalizers close
// connections from their own thread.
#include "SimConnect.h"

#include <algorithm>
#include <deque>
#include <map>
#include <memory>
#include <mutex>
#include <string>
#include <vector>

namespace {

struct SimObject {
  SIMCONNECT_OBJECT_ID id;
  HANDLE owner;
  std::string model;
  double latitude;
  double longitude;
  double heading;
};

struct DataRequest {
  SIMCONNECT_DATA_REQUEST_ID requestId;
  SIMCONNECT_DATA_DEFINITION_ID defineId;
  std::vector<double> lastSent;
};

struct Connection {
  std::deque<std::vector<char>> messages;
  std::vector<char> dispatched; // the message that the last GetNextDispatch handed out
  std::map<SIMCONNECT_DATA_DEFINITION_ID, std::vector<std::string>> definitions;
  std::vector<DataRequest> dataRequests;
  std::map<SIMCONNECT_CLIENT_DATA_ID, std::string> clientDataNames;
  DWORD sendId = 0;
};

std::mutex mutex;
bool running = true;
bool tacPackInstalled = true;
SimObject userAircraft{SIMCONNECT_OBJECT_ID_USER, nullptr, "User aircraft", 47.45, -122.31, 0.0};
std::vector<SimObject> objects;
SIMCONNECT_OBJECT_ID nextObjectId = 1;
std::vector<std::unique_ptr<Connection>> connections;

// Runs a call on the connection of a handle, counted as one more packet sent, under the lock; an unknown
// handle fails.
template<typename Call>
HRESULT onConnection(HANDLE hSimConnect, Call call) {
  std::lock_guard<std::mutex> lock(mutex);
  for (auto& connection : connections) {
    if (connection.get() == hSimConnect) {
      ++connection->sendId;
      return call(*connection);
    }
  }
  return E_FAIL;
}

template<typename Message>
Message& queue(Connection& connection, SIMCONNECT_RECV_ID id, size_t size = sizeof(Message)) {
  connection.messages.emplace_back(size, 0);
  auto& message = *reinterpret_cast<Message*>(connection.messages.back().data());
  message.dwSize = static_cast<DWORD>(size);
  message.dwVersion = 1;
  message.dwID = id;
  return message;
}

HRESULT queueException(Connection& connection, SIMCONNECT_EXCEPTION exception, DWORD index) {
  auto& message = queue<SIMCONNECT_RECV_EXCEPTION>(connection, SIMCONNECT_RECV_ID_EXCEPTION);
  message.dwException = exception;
  message.dwSendID = connection.sendId;
  message.dwIndex = index;
  return S_OK;
}

double* datum(SimObject& object, const std::string& name) {
  if (name == "PLANE LATITUDE") {
    return &object.latitude;
  }
  if (name == "PLANE LONGITUDE") {
    return &object.longitude;
  }
  if (name == "PLANE HEADING DEGREES TRUE") {
    return &object.heading;
  }
  return nullptr;
}

SimObject* ownObject(HANDLE hSimConnect, SIMCONNECT_OBJECT_ID objectId) {
  for (auto& object : objects) {
    if (object.id == objectId && object.owner == hSimConnect) {
      return &object;
    }
  }
  return nullptr;
}

}

HRESULT SimConnect_Open(HANDLE* phSimConnect, LPCSTR, HWND, DWORD, HANDLE, DWORD) {
  std::lock_guard<std::mutex> lock(mutex);
  if (!running) {
    return E_FAIL;
  }
  connections.push_back(std::make_unique<Connection>());
  queue<SIMCONNECT_RECV>(*connections.back(), SIMCONNECT_RECV_ID_OPEN);
  *phSimConnect = connections.back().get();
  return S_OK;
}

HRESULT SimConnect_Close(HANDLE hSimConnect) {
  std::lock_guard<std::mutex> lock(mutex);
  for (auto it = objects.begin(); it != objects.end();) {
    it = (it->owner == hSimConnect) ? objects.erase(it) : it + 1;
  }
  for (auto it = connections.begin(); it != connections.end(); ++it) {
    if (it->get() == hSimConnect) {
      connections.erase(it);
      return S_OK;
    }
  }
  return E_FAIL;
}

HRESULT SimConnect_GetNextDispatch(HANDLE hSimConnect, SIMCONNECT_RECV** ppData, DWORD* pcbData) {
  return onConnection(hSimConnect, [&](Connection& connection) {
    for (auto& request : connection.dataRequests) {
      std::vector<double> values;
      for (const auto& name : connection.definitions[request.defineId]) {
        values.push_back(*datum(userAircraft, name));
      }
      if (values != request.lastSent) {
        size_t size = sizeof(SIMCONNECT_RECV_SIMOBJECT_DATA) - sizeof(DWORD) + values.size() * sizeof(double);
        auto& message = queue<SIMCONNECT_RECV_SIMOBJECT_DATA>(connection, SIMCONNECT_RECV_ID_SIMOBJECT_DATA, size);
        message.dwRequestID = request.requestId;
        message.dwObjectID = SIMCONNECT_OBJECT_ID_USER;
        message.dwDefineID = request.defineId;
        message.dwentrynumber = 1;
        message.dwoutof = 1;
        message.dwDefineCount = static_cast<DWORD>(values.size());
        std::copy(values.begin(), values.end(), reinterpret_cast<double*>(&message.dwData));
        request.lastSent = values;
      }
    }
    if (connection.messages.empty()) {
      return E_FAIL;
    }
    connection.dispatched = std::move(connection.messages.front());
    connection.messages.pop_front();
    *ppData = reinterpret_cast<SIMCONNECT_RECV*>(connection.dispatched.data());
    *pcbData = static_cast<DWORD>(connection.dispatched.size());
    return S_OK;
  });
}

HRESULT SimConnect_SubscribeToSystemEvent(HANDLE hSimConnect, SIMCONNECT_CLIENT_EVENT_ID EventID, const char* SystemEventName) {
  return onConnection(hSimConnect, [&](Connection& connection) {
    if (std::string(SystemEventName) != "Sim") {
      return queueException(connection, SIMCONNECT_EXCEPTION_NAME_UNRECOGNIZED, 2);
    }
    auto& message = queue<SIMCONNECT_RECV_EVENT>(connection, SIMCONNECT_RECV_ID_EVENT);
    message.uGroupID = SIMCONNECT_UNUSED;
    message.uEventID = EventID;
    message.dwData = running ? 1 : 0;
    return S_OK;
  });
}

HRESULT SimConnect_AddToDataDefinition(HANDLE hSimConnect, SIMCONNECT_DATA_DEFINITION_ID DefineID, const char* DatumName, const char*, SIMCONNECT_DATATYPE, float, DWORD) {
  return onConnection(hSimConnect, [&](Connection& connection) {
    if (!datum(userAircraft, DatumName)) {
      return queueException(connection, SIMCONNECT_EXCEPTION_NAME_UNRECOGNIZED, 2);
    }
    connection.definitions[DefineID].push_back(DatumName);
    return S_OK;
  });
}

HRESULT SimConnect_RequestDataOnSimObject(HANDLE hSimConnect, SIMCONNECT_DATA_REQUEST_ID RequestID, SIMCONNECT_DATA_DEFINITION_ID DefineID, SIMCONNECT_OBJECT_ID ObjectID, SIMCONNECT_PERIOD, SIMCONNECT_DATA_REQUEST_FLAG, DWORD, DWORD, DWORD) {
  return onConnection(hSimConnect, [&](Connection& connection) {
    if (ObjectID != SIMCONNECT_OBJECT_ID_USER) {
      return queueException(connection, SIMCONNECT_EXCEPTION_UNRECOGNIZED_ID, 3);
    }
    connection.dataRequests.push_back(DataRequest{RequestID, DefineID, {}});
    return S_OK;
  });
}

HRESULT SimConnect_SetDataOnSimObject(HANDLE hSimConnect, SIMCONNECT_DATA_DEFINITION_ID DefineID, SIMCONNECT_OBJECT_ID ObjectID, SIMCONNECT_DATA_SET_FLAG, DWORD, DWORD, void* pDataSet) {
  return onConnection(hSimConnect, [&](Connection& connection) {
    SimObject* object = ownObject(hSimConnect, ObjectID);
    if (!object) {
      return queueException(connection, SIMCONNECT_EXCEPTION_UNRECOGNIZED_ID, 2);
    }
    const double* values = static_cast<const double*>(pDataSet);
    for (const auto& name : connection.definitions[DefineID]) {
      *datum(*object, name) = *values++;
    }
    return S_OK;
  });
}

HRESULT SimConnect_AICreateSimulatedObject(HANDLE hSimConnect, const char* szContainerTitle, SIMCONNECT_DATA_INITPOSITION InitPos, SIMCONNECT_DATA_REQUEST_ID RequestID) {
  return onConnection(hSimConnect, [&](Connection& connection) {
    if (std::string(szContainerTitle).empty()) {
      return queueException(connection, SIMCONNECT_EXCEPTION_CREATE_OBJECT_FAILED, 1);
    }
    objects.push_back(SimObject{nextObjectId++, hSimConnect, szContainerTitle, InitPos.Latitude, InitPos.Longitude, InitPos.Heading});
    auto& message = queue<SIMCONNECT_RECV_ASSIGNED_OBJECT_ID>(connection, SIMCONNECT_RECV_ID_ASSIGNED_OBJECT_ID);
    message.dwRequestID = RequestID;
    message.dwObjectID = objects.back().id;
    return S_OK;
  });
}

HRESULT SimConnect_AIRemoveObject(HANDLE hSimConnect, SIMCONNECT_OBJECT_ID ObjectID, SIMCONNECT_DATA_REQUEST_ID) {
  return onConnection(hSimConnect, [&](Connection& connection) {
    SimObject* object = ownObject(hSimConnect, ObjectID);
    if (!object) {
      return queueException(connection, SIMCONNECT_EXCEPTION_UNRECOGNIZED_ID, 1);
    }
    objects.erase(objects.begin() + (object - objects.data()));
    return S_OK;
  });
}

HRESULT SimConnect_MapClientDataNameToID(HANDLE hSimConnect, const char* szClientDataName, SIMCONNECT_CLIENT_DATA_ID ClientDataID) {
  return onConnection(hSimConnect, [&](Connection& connection) {
    connection.clientDataNames[ClientDataID] = szClientDataName;
    return S_OK;
  });
}

HRESULT SimConnect_AddToClientDataDefinition(HANDLE hSimConnect, SIMCONNECT_CLIENT_DATA_DEFINITION_ID, DWORD, DWORD, float, DWORD) {
  // The only client data area here, VRS_TacPack, holds one DWORD: there is no layout to remember.
  return onConnection(hSimConnect, [](Connection&) { return S_OK; });
}

HRESULT SimConnect_RequestClientData(HANDLE hSimConnect, SIMCONNECT_CLIENT_DATA_ID ClientDataID, SIMCONNECT_DATA_REQUEST_ID RequestID, SIMCONNECT_CLIENT_DATA_DEFINITION_ID DefineID, SIMCONNECT_CLIENT_DATA_PERIOD, SIMCONNECT_CLIENT_DATA_REQUEST_FLAG, DWORD, DWORD, DWORD) {
  return onConnection(hSimConnect, [&](Connection& connection) {
    // Without TacPack, its data area does not exist and nothing ever arrives.
    if (tacPackInstalled && connection.clientDataNames[ClientDataID] == "VRS_TacPack") {
      auto& message = queue<SIMCONNECT_RECV_CLIENT_DATA>(connection, SIMCONNECT_RECV_ID_CLIENT_DATA);
      message.dwRequestID = RequestID;
      message.dwDefineID = DefineID;
      message.dwentrynumber = 1;
      message.dwoutof = 1;
      message.dwDefineCount = 1;
      message.dwData = 1; // logged in
    }
    return S_OK;
  });
}

void SimConnectStandIn_SetRunning(bool isRunning) {
  std::lock_guard<std::mutex> lock(mutex);
  if (running && !isRunning) {
    for (auto& connection : connections) {
      queue<SIMCONNECT_RECV>(*connection, SIMCONNECT_RECV_ID_QUIT);
    }
  }
  running = isRunning;
}

void SimConnectStandIn_SetTacPackInstalled(bool installed) {
  std::lock_guard<std::mutex> lock(mutex);
  tacPackInstalled = installed;
}

void SimConnectStandIn_SetUserAircraft(double latitude, double longitude, double heading) {
  std::lock_guard<std::mutex> lock(mutex);
  userAircraft.latitude = latitude;
  userAircraft.longitude = longitude;
  userAircraft.heading = heading;
}

int SimConnectStandIn_ObjectCount() {
  std::lock_guard<std::mutex> lock(mutex);
  return static_cast<int>(objects.size());
}

bool SimConnectStandIn_ObjectPosition(int index, double* latitude, double* longitude) {
  std::lock_guard<std::mutex> lock(mutex);
  if (index < 0 || index >= static_cast<int>(objects.size())) {
    return false;
  }
  *latitude = objects[index].latitude;
  *longitude = objects[index].longitude;
  return true;
}
