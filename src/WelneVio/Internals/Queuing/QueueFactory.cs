using System;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Queuing.Durability;

namespace WelneVio.Internals.Queuing
{
    /// <summary>
    /// Every durable queue or buffer made here is registered with the singleton PersistenceManager.
    /// It stays registered until Reset.
    /// </summary>
    internal static class QueueFactory
    {
        public const int DEFAULT_BUFFER_CAPACITY = 1000;

        public const int DEFAULT_QUEUE_CAPACITY = 100;

        /// <summary>
        /// Simple abstraction to make it possible to switch out our implementation of <see cref="IPriorityQueue{TObj, TPriority}"/> later
        /// if we'd like.
        /// 
        /// This particular implementation is <see cref="IPriorityQueue{TObj, TPriority}"/> powered by a <see cref="ConcurrentBinaryHeap{TObj, TPriority}"/>.
        /// 
        /// Depending on the inputs, the resulting queue could be using a default priority function.
        /// </summary>
        internal static IPriorityQueue<TObj, TPriority> GetPriorityQueue<TObj, TPriority>(int capacity = DEFAULT_QUEUE_CAPACITY, 
            Func<TObj, TPriority> defaultPriority = null)
            where TPriority : IComparable
        {
            if (defaultPriority == null)
                return new ConcurrentBinaryHeap<TObj, TPriority>(capacity);
            return new ConcurrentBinaryHeap<TObj, TPriority>(capacity, defaultPriority);
        }

        /// <summary>
        /// Retrieves a fully managed <see cref="IPriorityQueue{TObj, TPriority}"/> that can survive AppCrashes and shutdowns. It will persist its contents
        /// to disk and restore itself using the <see cref="PersistenceManager"/>.
        /// </summary>
        internal static IPriorityQueue<OutboundMessage, TPriority> GetDurablePriorityQueue<TPriority>(
            string folderName, string fileName,
            int capacity = DEFAULT_QUEUE_CAPACITY, Func<OutboundMessage, TPriority> defaultPriority = null)
            where TPriority : IComparable
        {
            // Both names must be non-empty. The exception always names folderName, even when
            // fileName is the bad one.
            if(String.IsNullOrEmpty(folderName) || String.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("folderName", "Cannot have a null folder or file name");

            ConcurrentBinaryHeap<OutboundMessage, TPriority> heap;
            // With no priority function, the heap falls back to its own default.
            if (defaultPriority == null)
            {
                heap = new ConcurrentBinaryHeap<OutboundMessage, TPriority>(capacity);
            }
            else
            {
                heap = new ConcurrentBinaryHeap<OutboundMessage, TPriority>(capacity, defaultPriority);
            }

            var caretaker = GetCaretaker<OutboundMessage>(folderName, fileName);

            // Registration only puts the heap on the persist list. Nothing is restored here, so
            // RestoreQueues must run for saved contents to return.
            PersistenceManager.Instance.RegisterCaretaker(heap, caretaker);

            return heap;
        }

        /// <summary>
        /// Simple abstraction to make it possible to switch out our <see cref="ICircularBuffer{T}"/> implementation later
        /// if we'd like.
        ///
        /// This particular implementation is <see cref="ICircularBuffer{T}"/> powered by a <see cref="ConcurrentCircularBuffer{T}"/>.
        /// </summary>
        internal static ICircularBuffer<T> GetBuffer<T>(int capacity = DEFAULT_BUFFER_CAPACITY) where T : class
        {
            return new ConcurrentCircularBuffer<T>(capacity);
        }

        /// <summary>
        /// Retrieves a fully managed <see cref="ICircularBuffer{T}"/> that can survive AppCrashes and shutdowns. It will persist its contents
        /// to disk and restore itself using the <see cref="PersistenceManager"/>.
        /// </summary>
        internal static ICircularBuffer<OutboundMessage> GetDurableBuffer(string folderName, string fileName, 
            int capacity = DEFAULT_BUFFER_CAPACITY)
        {
            if (String.IsNullOrEmpty(folderName) || String.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("folderName", "Cannot have a null folder or file name");

            var buffer = new ConcurrentCircularBuffer<OutboundMessage>(capacity);
            var caretaker = GetCaretaker<OutboundMessage>(folderName, fileName);
            PersistenceManager.Instance.RegisterCaretaker(buffer, caretaker);
            return buffer;

        }

        /// <summary>
        /// Both durable factories rely on the default capacity of 1.
        /// </summary>
        internal static Caretaker<T> GetCaretaker<T>(string folderName, string fileName, int capacity = 1)
        {
            return new Caretaker<T>(folderName, fileName, capacity);
        }
    }
}
