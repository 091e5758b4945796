/*
 * Declares a queue of T that exposes Capacity and Size, single and batch enqueue and dequeue, and
 * copying out. It also meets the producer-consumer collection contract and the save-and-restore
 * contract of IDurableCollection.
 */
namespace WelneVio.Internals.Queuing
{
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    using Durability;

    internal interface ICircularBuffer<T> : IProducerConsumerCollection<T>, IEnumerable<T>, IDurableCollection<T>
    {
        int Capacity { get; }
        int Size { get; }

        T Peek();
        void Enqueue(T obj);
        void Enqueue(T[] objs);
        T Dequeue();
        IEnumerable<T> Dequeue(int count);
        IEnumerable<T> DequeueAll();

        void Clear();

        void CopyTo(T[] array);
        void CopyTo(T[] array, int index, int count);
    }
}
