/*
 * Keeps a process-wide list of outbound-message queues, each paired with a caretaker that holds
 * its saved state, and moves state between the two. RestoreQueues loads each caretaker and hands a
 * popped snapshot back to its queue. PersistQueues snapshots every queue in parallel and has the
 * caretakers flush or clear their files. Start creates a periodic thread-pool timer that calls
 * PersistQueues on the shared instance, and Stop cancels it. Two flags, each behind its own
 * reader-writer lock, record whether the timer runs and whether a persist pass is underway, so
 * overlapping passes are skipped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using Windows.System.Threading;

namespace WelneVio.Internals.Queuing.Durability
{
    /// <summary>
    /// Does all of the persistence duties of managing the registered caretakers
    /// </summary>
    internal class PersistenceManager
    {
        
        /// <summary>
        /// Singleton pattern FTW
        /// </summary>
        private static PersistenceManager _instance = new PersistenceManager();

        /// <summary>
        /// Protected, so outside code reaches the manager through Instance; every manager starts
        /// with an empty caretaker bag.
        /// </summary>
        protected PersistenceManager()
        {   
            _caretakers = new ConcurrentBag<Tuple<IDurableCollection<OutboundMessage>, Caretaker<OutboundMessage>>>();
        }

        public static PersistenceManager Instance
        {
            get { return _instance; }
        }

        public int Count
        {
            get { return Caretakers.Count; }
        }

        /// <summary>
        /// Drops all registrations by swapping in a new empty bag; the timer and both flags are
        /// left as they are.
        /// </summary>
        public void Reset()
        {
            Caretakers = new ConcurrentBag<Tuple<IDurableCollection<OutboundMessage>, Caretaker<OutboundMessage>>>();
        }
        
        /// <summary>
        /// True between a successful Start and the next Stop; reads and writes go through the
        /// reader-writer lock because timer threads touch it.
        /// </summary>
        private bool _isRunning;
        private readonly ReaderWriterLockSlim _isRunningLock = new ReaderWriterLockSlim();
        public bool IsRunning
        {
            get
            {
                try
                {
                    _isRunningLock.EnterReadLock();
                    return _isRunning;
                }
                finally
                {
                    _isRunningLock.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    _isRunningLock.EnterWriteLock();
                    _isRunning = value;
                }
                finally
                {
                    _isRunningLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Set while a PersistQueues pass runs, so a tick arriving mid-pass returns instead of
        /// starting a second, overlapping pass.
        /// </summary>
        private bool _isPersisting;
        private readonly ReaderWriterLockSlim _isPersistingLock = new ReaderWriterLockSlim();
        private readonly object _persistLock = new object(); // makes the check and the set one step
        public bool IsPersisting
        {
            get
            {
                try
                {
                    _isPersistingLock.EnterReadLock();
                    return _isPersisting;
                }
                finally
                {
                    _isPersistingLock.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    _isPersistingLock.EnterWriteLock();
                    _isPersisting = value;
                }
                finally
                {
                    _isPersistingLock.ExitWriteLock();
                }
            }
        }

        private ConcurrentBag<Tuple<IDurableCollection<OutboundMessage>, Caretaker<OutboundMessage>>> _caretakers;

        internal ConcurrentBag<Tuple<IDurableCollection<OutboundMessage>, Caretaker<OutboundMessage>>> Caretakers
        {
            get { return _caretakers; }
            private set { _caretakers = value; }
        }

        /// <summary>
        /// Appends without looking for an existing entry, so registering the same queue twice makes
        /// it persist and restore twice.
        /// </summary>
        public void RegisterCaretaker(IDurableCollection<OutboundMessage> queue, Caretaker<OutboundMessage> caretaker)
        {
            _caretakers.Add(new Tuple<IDurableCollection<OutboundMessage>, Caretaker<OutboundMessage>>(queue, caretaker));
        }

        /// <summary>
        /// Walks the pairs one at a time. A caretaker not yet restored loads its stored state
        /// first, and then one snapshot is popped. A null or empty snapshot leaves the queue with
        /// whatever it already holds.
        /// </summary>
        public async Task RestoreQueues()
        {
            foreach (var entry in Caretakers)
            {
                var queue = entry.Item1;
                var caretaker = entry.Item2;
                if (!caretaker.IsRestored)
                {
                    await caretaker.Restore();    
                }

                var memento = caretaker.Pop();
                if(memento == null || memento.Count == 0)
                    continue;

                queue.RestoreState(memento);
            }
        }
                
        public async Task PersistQueues()
        {
            // The lock must close before any await, since await is not allowed inside a lock
            // block. Example: two ticks arrive at once; the first sets the flag, and the second
            // sees true and returns.
            lock (_persistLock)
            {
                if (IsPersisting)
                    return;

                IsPersisting = true;
            }

            try
            {
                // Get a snapshot of all of the queues in the caretaker list - persist them at the same time on separate threads
                var persistTasks = new List<Task>();
                foreach (var entry in Caretakers)
                {
                    var queue = entry.Item1;
                    var caretaker = entry.Item2;
                    
                    // Each pair gets its own task, so one slow flush does not hold up the other
                    // queues.
                    persistTasks.Add(Task.Run(async () =>
                    {
                        var memento = queue.SaveState();
                        // An empty snapshot means the queue is drained, so the stored files and
                        // the in-memory snapshot are cleared instead of writing an empty one.
                        if (memento.Count == 0)
                        {
                            // Delete the file as nothing is in the queue. We don't care about preserving anything at this point because its
                            // already been sent and we dont need to retain it. 
                            await caretaker.ClearFiles();
                            caretaker.Clear();
                            return;
                        }

                        caretaker.Push(memento);

                        await caretaker.Flush();
                    }));
                }

                try
                {
                    // Wait for all persistence operations to complete
                    await Task.WhenAll(persistTasks.ToArray());
                }
                catch (Exception ex)
                {
                    // Failures from any persist task are logged and not rethrown, so later timer
                    // ticks keep running.
                    LoggingManager.Instance.LogError("Error persisting queues", ex);
                }
            }
            finally
            {
                // Cleared in finally so that an exception cannot leave the flag stuck and block
                // every later pass.
                IsPersisting = false;
            }
        }

        /// <summary>
        /// Each tick persists through the shared Instance, whichever manager called Start.
        /// </summary>
        private static ThreadPoolTimer SetTimer()
        {
            var timerhandler = new TimerElapsedHandler(async timer =>
            {
                await Instance.PersistQueues();
            });

            return ThreadPoolTimer.CreatePeriodicTimer(timerhandler, Constants.DurabilityPollingInterval);    
        }

        /// <summary>
        /// No timer exists until Value is read, which Start does.
        /// </summary>
        Lazy<ThreadPoolTimer> _timer = new Lazy<ThreadPoolTimer>(SetTimer);

        public void Start()
        {
            try
            {
                if (!IsRunning)
                {
                    _timer = new Lazy<ThreadPoolTimer>(SetTimer);
                    // Reading Value creates the periodic timer now. IsRunning is set only after
                    // that succeeds, so a failure leaves the manager reported as stopped.
                    var timer = _timer.Value;
                    IsRunning = true;
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Instance.LogError("Unable to start persistence manager", ex);
            }            
        }

        public void Stop()
        {
            try
            {
                // Skips creating a timer only to cancel it when Start never ran.
                if (_timer.IsValueCreated)
                {
                    _timer.Value.Cancel();
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Instance.LogError("Unable to shutdown persistence manager", ex);
            }
            finally
            {
                // In finally, so the manager reports stopped even if Cancel throws.
                IsRunning = false;
            }
        }
    }
}
