using WelneVio.Internals.Storage;
using System;
using System.Linq;
using System.Threading.Tasks;
using WelneVio.Internals.InternalErrorLogging;
using Windows.Storage;

namespace WelneVio.Internals.OptOut
{
    using WelneVio.Models;
    /// <summary>
    /// Service that indicates if the application user has opted out of
    /// WelneVio analytics tracking
    /// </summary>
    class MobileOptOutService : IOptOutService
    {
        
        #region Ctors

        /// <summary>
        /// DI constructor
        /// </summary>
        /// <param name="optOutFileStore">The configured <see cref="OptOutPreferences"/> <see cref="IFileStore{T}"/>.</param>
        public MobileOptOutService(
           IFileStore<OptOutPreferences> optOutFileStore)
        {
            _optOutFileStore = optOutFileStore;
        }

        #endregion


        #region Methods 

        /// <summary>
        /// Determines if the application user has opted out
        /// of WelneVio tracking. Loads the preferences from disk storage if they are not cached yet
        /// </summary>
        public async Task<bool> IsOptedOut()
        {
            // Loads again whenever nothing is cached, not only on the first call. After a failed
            // load, every query retries the read.
            if (!_isLoaded || _cachedPreferences == null)
            {
                await LoadPreferences();
            }

            // When nothing could be loaded, the user is treated as not opted out.
            return _cachedPreferences != null && _cachedPreferences.OptOut;

        }

        public async Task<bool> IsUnsubscribed()
        {
            if (!_isLoaded || _cachedPreferences == null)
            {
                await LoadPreferences();
            }

            return _cachedPreferences != null && _cachedPreferences.Unsubscribed;
        }

        public void SetOptOut(bool isOptOut)
        {
            lock (_preferencesLock)
            {
                if (_cachedPreferences == null)
                {
                    _cachedPreferences = OptOutPreferences.Default;
                }

                // Marking the preferences loaded here makes a load still in progress ignore the
                // file, so this newer choice wins.
                _isLoaded = true;

                _cachedPreferences.OptOut = isOptOut;
                // For the moment Opting out also causes Unsubscribing
                _cachedPreferences.Unsubscribed = isOptOut;
            }

            // We save the info asynchronously without return value (like a fire an forget)
            SavePreferences(_cachedPreferences);
        }

        /// <summary>
        /// Load the opt-out preferences from storage asynchronously and cache the value
        /// </summary>
        async Task LoadPreferences()
        {
            // Check on whether the file exist before accessing it, had issues previously. Also need to be able to handle a
            // null result from the storageservice
            if(await this._optOutFileStore.FileExists(Constants.MetadataStorageLocation, WinRTConstants.OptOutFile).ConfigureAwait(false))
                {
                try
                {
                    var prefs = await this._optOutFileStore.ReadFromFile(Constants.MetadataStorageLocation, WinRTConstants.OptOutFile).ConfigureAwait(false);
                    // A null read is handled the same way as a missing file.
                    if (prefs == null)
                    {
                        CreateDefaultPreferences();
                    }
                    else
                    {
                        lock (_preferencesLock)
                        {
                            // a preference set while the file was read is newer than the file
                            if (_isLoaded)
                                return;
                            _isLoaded = true;
                            _cachedPreferences = prefs;
                        }
                    }

                }
                catch(Exception ex)
                {
                    // Nothing is cached and _isLoaded stays false, so the next query tries the
                    // read again.
                    LoggingManager.Instance.LogError("Error attempting to load opt-out preferences from file system", ex);
                    return;
                }
            }
            else
            {
                CreateDefaultPreferences();
            }            

        }

        void CreateDefaultPreferences()
        {
            lock (_preferencesLock)
            {
                // An earlier SetOptOut or load wins, and defaults never overwrite it.
                if (_isLoaded)
                    return;
                var prefs = OptOutPreferences.Default;
                // Defaults are written so the file exists next time. The call returns at the
                // write's first await, so the lock is not held for the whole write.
                SavePreferences(prefs);
                _isLoaded = true;
                _cachedPreferences = prefs;
            }
        }

        /// <summary>
        /// Save the opt-out preferences asynchronously
        /// </summary>
        async void SavePreferences(OptOutPreferences preferences)
        {
            // async void: callers cannot await or observe the save. Failures are logged here and
            // never thrown.
            try
            {
                await this._optOutFileStore.WriteToFile(Constants.MetadataStorageLocation, WinRTConstants.OptOutFile, preferences);
            }
            catch(Exception ex)
            {
                LoggingManager.Instance.LogError("Error while attempting to save opt-out preferences", ex);
            }
        }
        #endregion

        #region Fields

        private readonly IFileStore<OptOutPreferences> _optOutFileStore;        
        bool _isLoaded;
        OptOutPreferences _cachedPreferences;
        /// <summary>
        /// Guards _isLoaded and _cachedPreferences together, so they change as one.
        /// </summary>
        readonly object _preferencesLock = new object();

        #endregion
    }
}
