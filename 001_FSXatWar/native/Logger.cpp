#include "Logger.h"

#include <iostream>

void Logger::log(LogLevel logLevel, const std::string& message) {
  static const char* const levelNames[] = { "Trace", "Debug", "Info", "Warn", "Error", "Fatal" };
  if (logLevel >= Trace && logLevel <= Fatal) {
    std::clog << levelNames[logLevel] << ": " << message << std::endl;
  } else {
    std::clog << "Level " << static_cast<int>(logLevel) << ": " << message << std::endl;
  }
}
