/*
 * Declares a generic scalar that accepts an ObserverScalar and returns a clone of its value.
 */
namespace FSXatWar {

public interface IObservableScalar<T> {
  void Connect(ObserverScalar observerScalar);
  T getClone();
}

}
