/*
 * Wraps a Queue<T> guarded by a single lock. Once Count reaches Capacity, Enqueue drops the head
 * before adding, so the newest Capacity items survive. Enumeration and every CopyTo form work on a
 * ToArray snapshot, so later changes don't reach an enumerator or copy that is already in use.
 * SaveState stores that snapshot oldest first, and RestoreState enqueues it after the items
 * already held, trimming from the front as needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelneVio.Internals.Queuing.Durability;

namespace WelneVio.Internals.Queuing
{
    /// <summary>
    /// A thread-safe FIFO buffer of fixed capacity: once full, taking a new item drops the oldest one.
    /// </summary>
    internal class ConcurrentCircularBuffer<T> : ICircularBuffer<T>
    {
        private readonly Queue<T> _items;
        private readonly object _syncRoot = new object();

        public ConcurrentCircularBuffer(int capacity)
        {
            Capacity = capacity;
            _items = new Queue<T>(capacity);
        }

        public int Capacity { get; private set; }

        public int Size
        {
            get { lock (_syncRoot) { return _items.Count; } }
        }

        public int Count
        {
            get { return Size; }
        }

        public bool IsSynchronized
        {
            get { return true; }
        }

        public object SyncRoot
        {
            get { return _syncRoot; }
        }

        public T Peek()
        {
            lock (_syncRoot) { return _items.Count == 0 ? default(T) : _items.Peek(); }
        }

        public void Enqueue(T obj)
        {
            lock (_syncRoot)
            {
                // Example: with capacity 3 holding A, B, C, Enqueue(D) drops A and leaves B, C, D.
                if (_items.Count >= Capacity)
                    _items.Dequeue();
                _items.Enqueue(obj);
            }
        }

        public void Enqueue(T[] objs)
        {
            // The outer lock keeps the batch together, and each nested Enqueue re-takes the same
            // lock on this thread. A batch longer than Capacity keeps only its last Capacity
            // items.
            lock (_syncRoot)
            {
                foreach (var obj in objs)
                    Enqueue(obj);
            }
        }

        public T Dequeue()
        {
            lock (_syncRoot) { return _items.Count == 0 ? default(T) : _items.Dequeue(); }
        }

        public IEnumerable<T> Dequeue(int count)
        {
            lock (_syncRoot)
            {
                var taken = new List<T>();
                while (taken.Count < count && _items.Count > 0)
                    taken.Add(_items.Dequeue());
                return taken;
            }
        }

        public IEnumerable<T> DequeueAll()
        {
            // The count is read under the lock, so exactly the items held at that moment are
            // taken.
            lock (_syncRoot) { return Dequeue(_items.Count); }
        }

        public void Clear()
        {
            lock (_syncRoot) { _items.Clear(); }
        }

        public T[] ToArray()
        {
            lock (_syncRoot) { return _items.ToArray(); }
        }

        public void CopyTo(T[] array)
        {
            CopyTo(array, 0);
        }

        public void CopyTo(T[] array, int index)
        {
            var items = ToArray();
            items.CopyTo(array, index);
        }

        public void CopyTo(T[] array, int index, int count)
        {
            Array.Copy(ToArray(), 0, array, index, count);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ToArray().CopyTo(array, index);
        }

        public bool TryAdd(T item)
        {
            // Never fails: when the buffer is full, the oldest item is dropped instead.
            Enqueue(item);
            return true;
        }

        public bool TryTake(out T item)
        {
            lock (_syncRoot)
            {
                // Checked before Dequeue, because a stored default(T) can't be told apart from the
                // empty result.
                var any = _items.Count > 0;
                item = Dequeue();
                return any;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a snapshot, so changing the buffer while looping neither throws nor shows
            // in the loop.
            return ToArray().AsEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Memento<T> SaveState()
        {
            return new Memento<T>(ToArray());
        }

        public void RestoreState(Memento<T> state)
        {
            Enqueue(state.State);
        }
    }
}
