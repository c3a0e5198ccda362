#pragma once

#include "GroundPosition.h"
#include "Observable.h"

#include <string>

class StaticUnit {
public:
  // With effect, the damages' observers are told; without, the value is replaced silently, as when a saved
  // state is restored.
  void setDamages(unsigned int newDamages, bool withEffect) {
    if (withEffect) {
      damages_.set(newDamages);
    } else {
      damages_.assign(newDamages);
    }
  }

  std::string name() const { return name_; }
  std::string equipmentName() const { return equipmentName_; }
  const GroundPosition& position() const { return position_; }
  unsigned int weight() const { return weight_; }
  ObservableScalar<unsigned int>& damages() { return damages_; }
  ObservableScalar<double>& altitude() { return altitude_; }

private:
  std::string name_;
  std::string equipmentName_;
  GroundPosition position_;
  unsigned int weight_ = 0;
  ObservableScalar<unsigned int> damages_{0};
  ObservableScalar<double> altitude_{0.0};
};
