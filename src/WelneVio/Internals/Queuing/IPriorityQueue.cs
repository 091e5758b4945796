/*
 * Declares a queue whose priority type must implement IComparable, so that priorities can be
 * ordered. Each item's priority is either passed directly or computed by a function, which also
 * serves batch enqueues, and the queue supports snapshots through IDurableCollection.
 */
namespace WelneVio.Internals.Queuing
{
    using System;
    using System.Collections.Generic;

    internal interface IPriorityQueue<TObj, TPriority> : IDurableCollection<TObj> where TPriority : IComparable
    {
        int Count { get; }
        int Capacity { get; }

        TObj Peek();
        void Enqueue(TObj obj, TPriority priority);
        void Enqueue(TObj obj, Func<TObj, TPriority> priorityFunc);
        void Enqueue(TObj[] obj, Func<TObj, TPriority> priorityFunc);

        TObj Dequeue();
        IEnumerable<TObj> Dequeue(int count);

        void Clear();

        void CopyTo(TObj[] array);
        void CopyTo(TObj[] array, int index, int count);
    }
}
