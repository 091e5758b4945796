using System.Collections.Generic;
using System.Linq;

namespace WelneVio.Internals.Queuing
{
    /// <summary>
    /// A thread-safe stack of fixed capacity: pushing past the capacity drops the oldest item.
    /// </summary>
    internal class ConcurrentFixedSizeStack<T>
    {
        private readonly LinkedList<T> _items = new LinkedList<T>();
        private readonly object _syncRoot = new object();

        public ConcurrentFixedSizeStack(int capacity)
        {
            Capacity = capacity;
        }

        public int Capacity { get; private set; }

        public int Size
        {
            get { lock (_syncRoot) { return _items.Count; } }
        }

        public void Push(T item)
        {
            lock (_syncRoot)
            {
                _items.AddFirst(item);
                if (_items.Count > Capacity)
                    _items.RemoveLast();
            }
        }

        /// <summary>
        /// Returns the newest item, or the default when empty.
        /// </summary>
        public T Pop()
        {
            lock (_syncRoot)
            {
                if (_items.Count == 0)
                    return default(T);

                var item = _items.First.Value;
                _items.RemoveFirst();
                return item;
            }
        }

        public void Clear()
        {
            lock (_syncRoot) { _items.Clear(); }
        }

        /// <summary>
        /// The items, newest first.
        /// </summary>
        public T[] ToArray()
        {
            lock (_syncRoot) { return _items.ToArray(); }
        }
    }
}
