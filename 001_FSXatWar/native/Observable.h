#pragma once

#include <algorithm>
#include <memory>
#include <vector>

template<typename T> class ObservableScalar;

// Told of every change of the observables it is connected to, for as long as it lives. Each observer owns a
// cell pointing at itself, that its destructor empties; observables keep copies of the cell, so neither
// outliving the other leaves anything dangling.
class ObserverScalar {
public:
  ObserverScalar() : cell(std::make_shared<ObserverScalar*>(this)) {}
  ObserverScalar(const ObserverScalar&) = delete;
  ObserverScalar& operator=(const ObserverScalar&) = delete;
  virtual ~ObserverScalar() { *cell = nullptr; }

  template<typename T> void connectTo(ObservableScalar<T>& observable) {
    observable.observers.push_back(cell);
  }

  virtual void valueChanged() {}

private:
  std::shared_ptr<ObserverScalar*> cell;
};

template<typename T>
class ObservableScalar {
public:
  ObservableScalar(const T& initialValue) : value(initialValue) {}

  T getClone() const { return value; }

  void set(const T& newValue) {
    value = newValue;
    observers.erase(std::remove_if(observers.begin(), observers.end(), [](const std::shared_ptr<ObserverScalar*>& cell) { return !*cell; }), observers.end());
    auto observersCopy = observers;
    for (const auto& cell : observersCopy) {
      if (*cell) {
        (*cell)->valueChanged();
      }
    }
  }

#ifndef SWIG
  // Replaces the value without telling the observers.
  void assign(const T& newValue) { value = newValue; }
#endif

private:
  friend class ObserverScalar;
  T value;
  std::vector<std::shared_ptr<ObserverScalar*>> observers;
};

template<typename T>
class ObservableVector {
public:
  unsigned int size() const { return static_cast<unsigned int>(items.size()); }
  T at(unsigned int index) const { return items.at(index); }

#ifndef SWIG
  void add(const T& item) { items.push_back(item); }
  void remove(const T& item) { items.erase(std::remove(items.begin(), items.end(), item), items.end()); }
#endif

private:
  std::vector<T> items;
};
