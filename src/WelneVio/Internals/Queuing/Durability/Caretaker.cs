using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WelneVio.Internals.Queuing.Durability
{
    /// <summary>
    /// Holds up to capacity snapshots in memory and writes them as numbered files named File-0,
    /// File-1 and so on in Folder. They are read back once per instance.
    /// </summary>
    internal class Caretaker<T>
    {
        #region Private fields

        private bool _isRestored;
        private readonly IFileStore<T[]> _fileStore;
        private readonly ConcurrentFixedSizeStack<Memento<T>> _savedStates;
        private readonly ReaderWriterLockSlim IsRestoredLock = new ReaderWriterLockSlim();

        #endregion

        public Caretaker(string folderName, string fileName, int capacity)
        {
            _savedStates = new ConcurrentFixedSizeStack<Memento<T>>(capacity);
            Folder = folderName;
            File = fileName;
            _isRestored = false;
            _fileStore = FileStoreFactory.GetFileStore<T[]>();
        }

        #region Public properties

        public string Folder { get; private set; }

        public string File { get; private set; }

        public bool IsRestored
        {
            get
            {
                try
                {
                    IsRestoredLock.EnterReadLock();
                    return _isRestored;
                }
                finally
                {
                    IsRestoredLock.ExitReadLock();
                }
            }
            private set
            {
                try
                {
                    IsRestoredLock.EnterWriteLock();
                    _isRestored = value;
                }
                finally
                {
                    IsRestoredLock.ExitWriteLock();
                }
            }
        }

        public int Count
        {
            get { return _savedStates.Size; }
        }

        public int Capacity { get { return _savedStates.Capacity; } }

        #endregion

        #region Public methods

        /// <summary>
        /// Attempts to add a memento to the list of available mementos to restore from
        /// </summary>
        public void Push(Memento<T> state)
        {
            _savedStates.Push(state);
        }

        /// <summary>
        /// Gets the latest memento available to be restored from.
        /// </summary>
        public Memento<T> Pop()
        {
            return _savedStates.Pop();
        }

        /// <summary>
        /// Deletes all of the mementos held in memory.
        /// </summary>
        public void Clear()
        {
            _savedStates.Clear();
        }

        /// <summary>
        /// Deletes all of the files in this queue's file system cache.
        /// </summary>
        public async Task ClearFiles()
        {
            await _fileStore.ClearDirectory(Folder).ConfigureAwait(false);
        }

        /// <summary>
        /// Flushes the contents of the current state to disk as mementos. This is an async method because we'll want it to, more or less, fire an forget.
        /// </summary>
        public async Task Flush()
        {
            var currentState = _savedStates.ToArray();
            if (currentState.Length == 0)
                return;

            try
            {
                // The file number advances only for non-empty mementos, so the numbers stay
                // contiguous. Mementos with 3, 0 and 5 items go to File-0 and File-1.
                var count = 0;
                foreach (var memento in currentState)
                {
                    if (memento.State.Length == 0)
                        continue;

                    await _fileStore.WriteToFile(Folder, string.Format("{0}-{1}", File, count), memento.State);
                    count++;
                }
            }
            catch (Exception e)
            {
                // One failed write skips the rest, and files already written stay on disk.
                LoggingManager.Instance.LogError(
                    string.Format("Error flushing buffer contents to disk at location {0}/{1}", Folder,
                        File), e);
            }
        }

        /// <summary>
        /// Restores the contents of the current queue from the disk. This is an async method because we'll want it to, more or less, fire an forget.
        /// </summary>
        public async Task Restore()
        {
            // IsRestored is set in finally, so even a failed restore is not retried on this
            // instance.
            if (IsRestored)
                return;

            // Reads exactly File-0 through File-(Capacity-1). Files with higher numbers are never
            // read, yet ClearFiles below still deletes them.
            var restoreCount = _savedStates.Capacity;
            try
            {
                var files = new Dictionary<int, T[]>(restoreCount);
                for (var x = 0; x < restoreCount; x++)
                {
                    // A null or empty result is skipped below. An exception ends the restore
                    // before ClearFiles, which leaves the files on disk.
                    files.Add(x,
                        await
                            _fileStore.ReadFromFile(Folder, string.Format("{0}-{1}", File, x)).ConfigureAwait(false));
                }

                //Write the files to the ConcurrentFixedSizeStack. Since we know the first few files are always most recent, we'll want to make sure that they show up at the top
                //of our stack.
                foreach (var file in files.OrderByDescending(x => x.Key))
                {
                    if (file.Value == null || file.Value.Length <= 0)
                        continue;

                    _savedStates.Push(new Memento<T>(file.Value));
                }

                // Deletes every file in Folder, including any from other caretakers that share the
                // folder.
                await ClearFiles();
            }
            catch (Exception e)
            {
                LoggingManager.Instance.LogError(
                    string.Format("Error restoring buffer contents from disk at location {0}/{1}", Folder,
                        File), e);
            }
            finally
            {
                IsRestored = true;
            }
        }

        #endregion
    }

    internal class Memento<T>
    {
        /// <summary>
        /// The array is kept as passed, not copied. Age is the creation time, so a restored memento
        /// gets the restore time.
        /// </summary>
        public Memento(T[] state)
        {
            _state = state;
            Age = 
                DataProviders.DataProviders.Instance.DateTimeFactory.GetUtcDateTime();
        }

        private readonly T[] _state;

        public long Age { get; set; }

        public T[] State { get { return _state; } }

        public int Count { get { return _state.Length; } }
    }
}
