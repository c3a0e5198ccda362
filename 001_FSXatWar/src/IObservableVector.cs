/*
 * Declares a generic read-only sequence with an element count and lookup by unsigned index.
 */
namespace FSXatWar {

public interface IObservableVector<T> {
  uint Size();
  T At(uint index);
}

}
