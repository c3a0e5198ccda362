%module(directors="1") FSXatWar

%{
#include "Battlefield.h"
#include "EventManager.h"
#include "FSX.h"
#include "GroundUnit.h"
#include "IoService.h"
#include "StaticUnit.h"
%}

%include <std_string.i>
%include <std_shared_ptr.i>

%shared_ptr(GroundUnit)
%shared_ptr(GroundWaypoint)
%shared_ptr(StaticUnit)

%feature("director") Logger;
%feature("director") PlayerBubble;
%feature("director") ObserverScalar;

// The native calls that can throw: their std::exception reaches C# as an exception.
%define CATCH_STD_EXCEPTION(function)
%exception function {
  try {
    $action
  } catch (const std::exception& e) {
    SWIG_CSharpSetPendingException(SWIG_CSharpApplicationException, e.what());
    return $null;
  }
}
%enddef
CATCH_STD_EXCEPTION(EventManager::mainLoop)
CATCH_STD_EXCEPTION(ObservableVector::at)

%newobject GroundPosition::clone;
%immutable FSX::connected;
%warnfilter(401) GroundUnit;
%rename(Size) ObservableVector::size;
%rename(At) ObservableVector::at;

%include "Logger.h"
%include "GroundPosition.h"
%include "GroundWaypoint.h"
%include "GroundUnitDebugInfo.h"
%include "Observable.h"

// Each ObservableScalar implements IObservableScalar and can Connect an observer.
%define OBSERVABLE_SCALAR(NAME, TYPE, CSTYPE)
%typemap(csinterfaces) ObservableScalar<TYPE> "global::System.IDisposable, IObservableScalar<CSTYPE>"
%typemap(cscode) ObservableScalar<TYPE> %{
  public void Connect(ObserverScalar observerScalar) {
    observerScalar.connectTo(this);
  }
%}
%template(NAME) ObservableScalar<TYPE>;
%template(connectTo) ObserverScalar::connectTo<TYPE>;
%enddef
OBSERVABLE_SCALAR(ObservableScalarBool, bool, bool)
OBSERVABLE_SCALAR(ObservableScalarUInt, unsigned int, uint)
OBSERVABLE_SCALAR(ObservableScalarDouble, double, double)
OBSERVABLE_SCALAR(ObservableScalarString, std::string, string)
OBSERVABLE_SCALAR(ObservableScalarGroundPosition, GroundPosition, GroundPosition)
OBSERVABLE_SCALAR(ObservableScalarGroundUnitDebugInfo, GroundUnitDebugInfo, GroundUnitDebugInfo)

%typemap(csinterfaces) ObservableVector<std::shared_ptr<GroundWaypoint>> "global::System.IDisposable, IObservableVector<GroundWaypoint>"
%template(ObservableVectorGroundWaypoint) ObservableVector<std::shared_ptr<GroundWaypoint>>;

%include "EventProvider.h"
%include "EventManager.h"
%include "TimerService.h"
%include "IoService.h"
%include "Simulator.h"
%include "FSX.h"
%include "PlayerBubble.h"
%include "Battlefield.h"
%include "GroundUnit.h"
%include "StaticUnit.h"
