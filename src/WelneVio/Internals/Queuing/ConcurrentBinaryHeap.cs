/*
 * Keeps items in a List laid out as an implicit binary tree: the children of index i sit at 2i+1
 * and 2i+2, and no parent's priority is greater than its children's, so index 0 holds the lowest.
 * Enqueue appends and sifts up, and Dequeue moves the last entry to the root and sifts down. Every
 * read and write takes the one _syncRoot lock. Once Count reaches Capacity, further items are
 * dropped silently. SaveState keeps only the objects, so RestoreState re-enqueues them through the
 * default-priority function and their old priorities are lost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelneVio.Internals.Queuing.Durability;

namespace WelneVio.Internals.Queuing
{
    /// <summary>
    /// A thread-safe binary min-heap bounded by its capacity: the item with the lowest priority value comes out first.
    /// Once full, new items are not taken.
    /// </summary>
    internal class ConcurrentBinaryHeap<TObj, TPriority> : IPriorityQueue<TObj, TPriority> where TPriority : IComparable
    {
        private readonly List<KeyValuePair<TPriority, TObj>> _heap;
        private readonly Func<TObj, TPriority> _defaultPriority;
        private readonly object _syncRoot = new object();

        /// <summary>
        /// Without a priority function, every restored item gets default(TPriority), so restored
        /// items all tie.
        /// </summary>
        public ConcurrentBinaryHeap(int capacity)
            : this(capacity, obj => default(TPriority))
        {
        }

        public ConcurrentBinaryHeap(int capacity, Func<TObj, TPriority> defaultPriority)
        {
            Capacity = capacity;
            _defaultPriority = defaultPriority;
            _heap = new List<KeyValuePair<TPriority, TObj>>(capacity);
        }

        public int Capacity { get; private set; }

        public int Count
        {
            get { lock (_syncRoot) { return _heap.Count; } }
        }

        public TObj Peek()
        {
            lock (_syncRoot) { return _heap.Count == 0 ? default(TObj) : _heap[0].Value; }
        }

        public void Enqueue(TObj obj, TPriority priority)
        {
            lock (_syncRoot)
            {
                // A full heap drops the item with no error or return value, so callers can't tell
                // it was lost.
                if (_heap.Count >= Capacity)
                    return;

                _heap.Add(new KeyValuePair<TPriority, TObj>(priority, obj));
                var child = _heap.Count - 1;
                while (child > 0)
                {
                    // Example: child 4 has parent (4-1)/2 = 1. An equal priority stops the climb,
                    // so a new item never passes a parent of the same priority.
                    var parent = (child - 1) / 2;
                    if (Compare(parent, child) <= 0)
                        break;
                    Swap(parent, child);
                    child = parent;
                }
            }
        }

        public void Enqueue(TObj obj, Func<TObj, TPriority> priorityFunc)
        {
            Enqueue(obj, priorityFunc(obj));
        }

        public void Enqueue(TObj[] obj, Func<TObj, TPriority> priorityFunc)
        {
            foreach (var item in obj)
                Enqueue(item, priorityFunc);
        }

        public TObj Dequeue()
        {
            lock (_syncRoot)
            {
                if (_heap.Count == 0)
                    return default(TObj);

                var top = _heap[0].Value;
                var last = _heap.Count - 1;
                // Moving the last entry into the root keeps the tree complete. With one item, last
                // is 0: the root is removed and the sift loop ends at once because no child
                // exists.
                _heap[0] = _heap[last];
                _heap.RemoveAt(last);

                var parent = 0;
                while (true)
                {
                    var smallest = parent;
                    var left = 2 * parent + 1;
                    var right = left + 1;
                    if (left < _heap.Count && Compare(left, smallest) < 0)
                        smallest = left;
                    // The right child must be strictly smaller than the current pick, so the left
                    // child wins a tie between the two.
                    if (right < _heap.Count && Compare(right, smallest) < 0)
                        smallest = right;
                    if (smallest == parent)
                        break;
                    Swap(parent, smallest);
                    parent = smallest;
                }
                return top;
            }
        }

        public IEnumerable<TObj> Dequeue(int count)
        {
            lock (_syncRoot)
            {
                var taken = new List<TObj>();
                // The nested Dequeue re-takes the same lock, which the lock statement allows on
                // the same thread, so the whole batch comes out without other threads
                // interleaving.
                while (taken.Count < count && _heap.Count > 0)
                    taken.Add(Dequeue());
                return taken;
            }
        }

        public void Clear()
        {
            lock (_syncRoot) { _heap.Clear(); }
        }

        public void CopyTo(TObj[] array)
        {
            CopyTo(array, 0, Count);
        }

        public void CopyTo(TObj[] array, int index, int count)
        {
            // Copies in heap array order, not priority order; only the first element is sure to be
            // the lowest.
            Array.Copy(ToArray(), 0, array, index, count);
        }

        public Memento<TObj> SaveState()
        {
            return new Memento<TObj>(ToArray());
        }

        public void RestoreState(Memento<TObj> state)
        {
            // Restored items are added to whatever the heap already holds and still count against
            // Capacity.
            Enqueue(state.State, _defaultPriority);
        }

        private TObj[] ToArray()
        {
            lock (_syncRoot) { return _heap.Select(x => x.Value).ToArray(); }
        }

        private int Compare(int first, int second)
        {
            return _heap[first].Key.CompareTo(_heap[second].Key);
        }

        private void Swap(int first, int second)
        {
            var item = _heap[first];
            _heap[first] = _heap[second];
            _heap[second] = item;
        }
    }
}
