/*
 * Lets a collection capture its state as a Memento and later restore from one.
 */
namespace WelneVio.Internals.Queuing
{
    using Durability;

    internal interface IDurableCollection<T>
    {
        Memento<T> SaveState();

        void RestoreState(Memento<T> state);
    }
}
