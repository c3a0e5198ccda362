#pragma once

#include <string>

// Receives the engine's messages. A C# subclass that overrides log gets them instead of std::clog.
class Logger {
public:
  enum LogLevel { Trace, Debug, Info, Warn, Error, Fatal };

  virtual ~Logger() = default;
  virtual void log(LogLevel logLevel, const std::string& message);
};
