/*
 * Process-wide, in-memory holders for the current device orientation, the current page name and
 * the app's store listing, each readable and writable from any thread. Each value has its own
 * ReaderWriterLockSlim, so many readers can proceed together while a writer gets exclusive access,
 * and locking one value never blocks another. Nothing is persisted: values return to their initial
 * defaults when the process restarts. SimpleNavigationDataFactory reads the page name from here.
 */
using System.Threading;
using WelneVio.Models.Commerce;
using WelneVio.Models.Enums;

namespace WelneVio.Internals.DataProviders
{
    /// <summary>
    /// In-memory backing store
    /// </summary>
    internal static class BackingStore
    {
        #region Keeps track of the current devices orientation

        /// <summary>
        /// Using one lock per value keeps orientation updates from stalling page-name reads. It
        /// also means that two properties read one after the other do not form a consistent
        /// snapshot.
        /// </summary>
        private static readonly ReaderWriterLockSlim DeviceOrientationRwl = new ReaderWriterLockSlim();

        /// <summary>
        /// Stays LandscapeLeft until something sets the orientation.
        /// </summary>
        private static DeviceOrientation _deviceOrientation = DeviceOrientation.LandscapeLeft;

        public static DeviceOrientation DeviceOrientation
        {
            get
            {
                try
                {
                    DeviceOrientationRwl.EnterReadLock();
                    // The field is read into the return value before the finally block releases
                    // the read lock, so the caller gets the value as it was while the lock was
                    // held.
                    return _deviceOrientation;
                }
                finally
                {
                    DeviceOrientationRwl.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    DeviceOrientationRwl.EnterWriteLock();
                    _deviceOrientation = value;
                }
                finally
                {
                    DeviceOrientationRwl.ExitWriteLock();
                }
            }
        }

        #endregion

        #region Keeps track of the current page name

        private static readonly ReaderWriterLockSlim CurrentPageNameRwl = new ReaderWriterLockSlim();

        /// <summary>
        /// Starts as an empty string, not null, so readers get a non-null name before any page is
        /// set; a later set may still store null.
        /// </summary>
        private static string _currentPageName = string.Empty;

        public static string CurrentPageName
        {
            get
            {
                try
                {
                    CurrentPageNameRwl.EnterReadLock();
                    return _currentPageName;
                }
                finally
                {
                    CurrentPageNameRwl.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    CurrentPageNameRwl.EnterWriteLock();
                    _currentPageName = value;
                }
                finally
                {
                    CurrentPageNameRwl.ExitWriteLock();
                }
            }
        }

        #endregion

        #region Keeps track of the current listing information for the given app

        private static readonly ReaderWriterLockSlim AppListingRwl = new ReaderWriterLockSlim();
        /// <summary>
        /// Remains null until a listing is assigned, so readers must handle null.
        /// </summary>
        private static AppStoreListing _currentAppStoreListing = null;

        public static AppStoreListing CurrentAppStoreListing
        {
            get
            {
                try
                {
                    AppListingRwl.EnterReadLock();
                    return _currentAppStoreListing;
                }
                finally
                {
                    AppListingRwl.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    AppListingRwl.EnterWriteLock();
                    _currentAppStoreListing = value;
                }
                finally
                {
                    AppListingRwl.ExitWriteLock();
                }
            }
        }
        #endregion
    }
}
