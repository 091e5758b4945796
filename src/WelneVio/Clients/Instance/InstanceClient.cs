/*
 * Collects analytics and logs for an app. Lifecycle, navigation, custom event, log-level and
 * purchase calls each build a model object, fill it with shared app, device, user and time data,
 * and wrap it with a target URI and HTTP method. The wrapped message is then enqueued on the
 * circular buffer supplied at construction. Each of these calls ends in a Process method, which
 * runs the matching Populate step before the Queue step. The session id is the main mutable state:
 * it is set at construction, replaced only by StartSession, and guarded by a reader-writer lock.
 * Crash records are saved to a per-key file and later resent as a Critical log, and Flush blocks
 * until queued messages are persisted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Internals;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Queuing;
using WelneVio.Internals.Queuing.Durability;
using WelneVio.Internals.Storage;
using WelneVio.Models;
using WelneVio.Models.Common;
using Windows.ApplicationModel.Store;
using WelneVio.Models.Exceptions;
using WelneVio.Models.Enums;
using MKLogLevel = WelneVio.Models.Enums.MKLogLevel;
using Windows.Foundation.Collections;

namespace WelneVio.Clients.Instance
{
    /// <summary>
    /// The workhorse of WelneVio - exposes the logic required to queue up messages and coordinates the data retrieval class instances
    /// needed to populate each of the objects we're going to send
    /// </summary>
    internal sealed class InstanceClient : IClient, ILoggingApi, ISessionApi, ICommerceApi
    {
        /// <summary>
        /// The buffer is kept for the life of the instance and receives every queued message. The
        /// API key passed here is stamped on every outgoing model by the Populate methods.
        /// </summary>
        public InstanceClient(DataProviders providers, ICircularBuffer<OutboundMessage> circularBuffer, string apiKey)
        {
            DataProviders = providers;
            ApiKey = apiKey;
            // A fresh GUID is assigned at construction, so messages sent before any StartSession
            // call still carry a session id. This goes through the locked setter; the lock already
            // exists here because field initializers run before the constructor body.
            SessionId = System.Guid.NewGuid().ToString();
            _messageQueue = circularBuffer;
            // Subscribed begins true, and only ChangeOptOutPreferences changes it afterwards.
            Subscribed = true;
        }

        /// <summary>
        /// Backing field, read and written only through SessionId, so every access holds
        /// SessionIdLock.
        /// </summary>
        private string _sessionId;

        /// <summary>
        /// Guards _sessionId across threads, since StartSession can replace it while Populate
        /// methods read it. The getter and setter never nest, which matters because a
        /// ReaderWriterLockSlim created with the default policy throws if a thread holding the read
        /// lock asks for the write lock.
        /// </summary>
        internal ReaderWriterLockSlim SessionIdLock = new ReaderWriterLockSlim();
        internal string SessionId
        {
            get
            {
                // Several readers may hold the read lock at once. The finally releases it after
                // the field value has been taken for the return.
                try
                {
                    SessionIdLock.EnterReadLock();
                    return _sessionId;
                }
                finally
                {
                    SessionIdLock.ExitReadLock();
                }
            }
            // Private, so only the constructor and StartSession replace the id, each time with a
            // new GUID string.
            private set
            {
                try
                {
                    SessionIdLock.EnterWriteLock();
                    _sessionId = value;
                }
                finally
                {
                    SessionIdLock.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Set once from the constructor. It also forms part of the crash file name, so records
        /// saved under one key are only reported by an instance using the same key.
        /// </summary>
        internal string ApiKey { get; private set; }

        /// <summary>
        /// False once the user has opted out of analytics.
        /// </summary>
        public bool Subscribed { get; private set; }
 
        /// <summary>
        /// Outbound queue supplied by the constructor; this class only ever enqueues into it.
        /// </summary>
        private readonly ICircularBuffer<OutboundMessage> _messageQueue;

        /// <summary>
        /// Bundle of factories consulted on every Populate call. App, device, user, time and page
        /// values are therefore read fresh for each message rather than cached on this class.
        /// </summary>
        private DataProviders DataProviders { get; set; }


        #region Public methods for manual creation

        /// <summary>
        /// The Create methods set only the fields that identify the message kind. Everything shared
        /// is filled later by the matching Populate method, so a created object is incomplete until
        /// it is processed.
        /// </summary>
        internal static NewSession CreateSessionStart()
        {  
            return new NewSession();
        }

        internal static SessionEnd CreateSessionEnd()
        {
            return new SessionEnd();
        }

        /// <summary>
        /// PageName stays unset here so PopulateSessionEvent can fall back to the current page. The
        /// navigation calls set it between creation and processing.
        /// </summary>
        internal static NewSessionEvent CreateSessionEvent(string eventName, SessionEventType eventType)
        {           
            return new NewSessionEvent()
            {
                Event = eventName,
                EventType = eventType
            };
        }

        /// <summary>
        /// Product, engine, market and amount are left for the caller to set before
        /// ProcessCommercialTransaction runs.
        /// </summary>
        internal static NewCommercialTransaction CreateCommercialTransaction(CommerceType commerceType)
        {
            return new NewCommercialTransaction() {TransactionType = commerceType};
        }

        /// <summary>
        /// Creates a <see cref="NewLogMessage"/> instance specifying the log-level to be used.
        /// </summary>
        /// <param name="logLevel"></param>
        /// <returns></returns>
        internal static NewLogMessage CreateLogMessage(MKLogLevel logLevel)
        {
            return new NewLogMessage()
            {
                LogLevel = logLevel
            };
        }

        /// <summary>
        /// Both flags default to false. ChangeOptOutPreferences passes the same value for both.
        /// </summary>
        internal static NewOptOut CreateOptOut(bool optOut = false, bool unsubscribe = false)
        {
            return new NewOptOut() {DontTrack = optOut, Unsubscribed = unsubscribe};
        }

        #endregion

        #region Populate each message with shared data properties

        /// <summary>
        /// The session start carries the full property set, including connectivity and orientation.
        /// It takes the session id current at call time, which is why StartSession replaces the id
        /// before calling this.
        /// </summary>
        internal void PopulateSessionStart(NewSession newSession)
        {
            newSession.AppProperties = DataProviders.AppPropertiesFactory.GetAppProperties();
            newSession.Connection = DataProviders.DevicePropertiesFactory.GetNetworkConnectivity();
            newSession.Orientation = DataProviders.DevicePropertiesFactory.GetDeviceOrientation();
            newSession.DeviceProperties = DataProviders.DevicePropertiesFactory.GetDeviceProperties();
            newSession.WelneVioProperties = DataProviders.WelneVioPropertiesFactory.GetWelneVioProperties();
            newSession.User = DataProviders.UserPropertiesFactory.GetUserProperties();
            newSession.SessionId = SessionId;
            newSession.ApiKey = ApiKey;
            // Start time and UTC offset both come from the date-time factory, so tests or other
            // providers can control them.
            newSession.Start = DataProviders.DateTimeFactory.GetDateTime();
            newSession.UtcOffset = DataProviders.DateTimeFactory.GetUtcOffset();         
        }

        /// <summary>
        /// The end message is deliberately small: session id, key, end time and offset, with no app
        /// or device data.
        /// </summary>
        internal void PopulateSessionEnd(SessionEnd sessionEnd)
        {
            sessionEnd.SessionId = SessionId;
            sessionEnd.ApiKey = ApiKey;
            sessionEnd.End = DataProviders.DateTimeFactory.GetDateTime();
            sessionEnd.UtcOffset = DataProviders.DateTimeFactory.GetUtcOffset();
        }

        /// <summary>
        /// Session events carry app, device and library properties but only the user id, not the
        /// full user properties.
        /// </summary>
        internal void PopulateSessionEvent(NewSessionEvent sessionEvent)
        {
            sessionEvent.AppProperties = DataProviders.AppPropertiesFactory.GetAppProperties();
            sessionEvent.DeviceProperties = DataProviders.DevicePropertiesFactory.GetDeviceProperties();
            sessionEvent.WelneVioProperties = DataProviders.WelneVioPropertiesFactory.GetWelneVioProperties();
            sessionEvent.UserId = DataProviders.UserPropertiesFactory.GetUserId(); //this one only needs the userid
            sessionEvent.SessionId = SessionId;
            sessionEvent.ApiKey = ApiKey;
            sessionEvent.Created = DataProviders.DateTimeFactory.GetDateTime();
            sessionEvent.UtcOffset =  DataProviders.DateTimeFactory.GetUtcOffset();
            // Each event gets its own GUID, so two identical events queued back to back remain
            // distinct records.
            sessionEvent.Id = System.Guid.NewGuid().ToString();
            // A page name already set by EnterPage, ExitPage or OrientationChanged is kept;
            // otherwise the navigation provider is asked. For example, OrientationChanged(null,
            // ...) ends up with the provider's current page.
            sessionEvent.PageName = sessionEvent.PageName ?? DataProviders.NavigationDataFactory.GetCurrentPageName();
        }

        /// <summary>
        /// Log messages carry the same full property set as session starts, plus their own GUID and
        /// creation time.
        /// </summary>
        internal void PopulateLogMessage(NewLogMessage newLogMessage)
        {
            newLogMessage.AppProperties = DataProviders.AppPropertiesFactory.GetAppProperties();
            newLogMessage.Connection = DataProviders.DevicePropertiesFactory.GetNetworkConnectivity();
            newLogMessage.Orientation = DataProviders.DevicePropertiesFactory.GetDeviceOrientation();
            newLogMessage.DeviceProperties = DataProviders.DevicePropertiesFactory.GetDeviceProperties();
            newLogMessage.WelneVioProperties = DataProviders.WelneVioPropertiesFactory.GetWelneVioProperties();
            newLogMessage.User = DataProviders.UserPropertiesFactory.GetUserProperties();
            // A session id already on the message wins. Log copies one from MKLog, which keeps a
            // crash record from an earlier run attached to the session it happened in. A null
            // falls back to the current id.
            newLogMessage.SessionId = newLogMessage.SessionId ?? SessionId;
            newLogMessage.ApiKey = ApiKey;
            newLogMessage.DateCreated = DataProviders.DateTimeFactory.GetDateTime();
            newLogMessage.UtcOffset =  DataProviders.DateTimeFactory.GetUtcOffset();
            newLogMessage.Id = System.Guid.NewGuid().ToString();
            // Unlike session events, any page name already on the message is replaced with the
            // current page.
            newLogMessage.PageName = DataProviders.NavigationDataFactory.GetCurrentPageName();
        }

        /// <summary>
        /// Fills every shared field on a transaction. The product, engine, market and amount that
        /// callers set beforehand are not touched.
        /// </summary>
        internal void PopulateCommercialTransaction(NewCommercialTransaction newCommercialTransaction)
        {
            newCommercialTransaction.AppProperties = DataProviders.AppPropertiesFactory.GetAppProperties();
            newCommercialTransaction.WelneVioProperties = DataProviders.WelneVioPropertiesFactory.GetWelneVioProperties();
            newCommercialTransaction.DeviceProperties = DataProviders.DevicePropertiesFactory.GetDeviceProperties();
            newCommercialTransaction.User = DataProviders.UserPropertiesFactory.GetUserProperties();
            newCommercialTransaction.ApiKey = ApiKey;
            newCommercialTransaction.SessionId = SessionId;
            newCommercialTransaction.Connection = DataProviders.DevicePropertiesFactory.GetNetworkConnectivity();
            newCommercialTransaction.Orientation = DataProviders.DevicePropertiesFactory.GetDeviceOrientation();
            newCommercialTransaction.Created = DataProviders.DateTimeFactory.GetDateTime();
            newCommercialTransaction.UtcOffset = DataProviders.DateTimeFactory.GetUtcOffset();
            newCommercialTransaction.Id = System.Guid.NewGuid().ToString();
            newCommercialTransaction.PageName = DataProviders.NavigationDataFactory.GetCurrentPageName();
        }

        /// <summary>
        /// Opt-out messages carry only user id, key, time and offset; no session id is set here.
        /// </summary>
        internal void PopulateOptOut(NewOptOut newOptOut)
        {
            newOptOut.UserId = DataProviders.UserPropertiesFactory.GetUserId();
            newOptOut.ApiKey = ApiKey;
            newOptOut.Created = DataProviders.DateTimeFactory.GetDateTime();
            newOptOut.UtcOffset = DataProviders.DateTimeFactory.GetUtcOffset();
        }

        #endregion

        #region Queue message for delivery on background thread

        /// <summary>
        /// Each Queue method pairs its model with the URI and HTTP method constants for that
        /// message kind through OutboundMessageFactory, then passes the result to QueueMessageCore.
        /// </summary>
        internal void QueueSessionStart(NewSession newSession)
        {
            var outboundMessage = OutboundMessageFactory.CreateOutboundMessage(newSession,
                    NetworkConstants.CreateNewSessionUri, NetworkConstants.CreateNewSessionHttpMethod);

            QueueMessageCore(outboundMessage);
        }

        internal void QueueSessionEnd(SessionEnd sessionEnd)
        {
            var outboundMessage = OutboundMessageFactory.CreateOutboundMessage(sessionEnd,
                                NetworkConstants.EndOpenSessionUri, NetworkConstants.EndOpenSessionHttpMethod);

            QueueMessageCore(outboundMessage);
        }

        internal void QueueSessionEvent(NewSessionEvent newSessionEvent)
        {
            var outboundMessage = OutboundMessageFactory.CreateOutboundMessage(newSessionEvent,
                NetworkConstants.CreateSessionEventUri, NetworkConstants.CreateSessionEventHttpMethod);

            QueueMessageCore(outboundMessage);
        }

        internal void QueueCommercialTransaction(NewCommercialTransaction newCommercialTransaction)
        {
            var outboundMessage = OutboundMessageFactory.CreateOutboundMessage(newCommercialTransaction,
                NetworkConstants.CreateCommercialTransactionUri, NetworkConstants.CreateCommercialTransactionHttpMethod);

            QueueMessageCore(outboundMessage);
        }

        internal void QueueLogMessage(NewLogMessage newLogMessage)
        {
            var outboundMessage = OutboundMessageFactory.CreateOutboundMessage(newLogMessage,
                NetworkConstants.CreateLogMessageUri, NetworkConstants.CreateLogMessageHttpMethod);

            QueueMessageCore(outboundMessage);
        }

        internal void QueueOptOut(NewOptOut newOptOut)
        {
            var outboundMessage = OutboundMessageFactory.CreateOutboundMessage(newOptOut,
                NetworkConstants.CreateOptOutUri, NetworkConstants.CreateOptOutHttpMethod);

            QueueMessageCore(outboundMessage);
        }

        #endregion

        /// <summary>
        /// Single point where messages enter the buffer given to the constructor; all six Queue
        /// methods end here.
        /// </summary>
        internal void QueueMessageCore(OutboundMessage message)
        {
            _messageQueue.Enqueue(message);
        }

        #region Public methods for processing data

        /// <summary>
        /// Each Process method runs Populate before Queue, so the object already holds the shared
        /// fields when OutboundMessageFactory wraps it.
        /// </summary>
        internal void ProcessSessionStart(NewSession newSession)
        {
            PopulateSessionStart(newSession);
            QueueSessionStart(newSession);
        }

        internal void ProcessSessionEnd(SessionEnd sessionEnd)
        {
            PopulateSessionEnd(sessionEnd);
            QueueSessionEnd(sessionEnd);
        }

        internal void ProcessSessionEvent(NewSessionEvent sessionEvent)
        {
            PopulateSessionEvent(sessionEvent);
            QueueSessionEvent(sessionEvent);
        }

        internal void ProcessLogMessage(NewLogMessage newLogMessage)
        {
            PopulateLogMessage(newLogMessage);
            QueueLogMessage(newLogMessage);
        }

        internal void ProcessCommercialTransaction(NewCommercialTransaction newCommercialTransaction)
        {
            PopulateCommercialTransaction(newCommercialTransaction);
            QueueCommercialTransaction(newCommercialTransaction);
        }

        internal void ProcessOptOut(NewOptOut newOptOut)
        {
            PopulateOptOut(newOptOut);
            QueueOptOut(newOptOut);
        }

        /// <summary>
        /// Public wrapper for processing Opt-Out preferences
        /// </summary>
        /// <param name="optOut"></param>
        public void ChangeOptOutPreferences(bool optOut)
        {
            try
            {
                // Subscribed changes before the message is built, so it reflects the new
                // preference even if building or queuing then throws.
                Subscribed = !optOut;
                // The same flag fills both DontTrack and Unsubscribed: true sets both, false
                // clears both. Any exception from building or queuing is logged through
                // LoggingManager and not passed to the caller.
                var optOutMessage = CreateOptOut(optOut, optOut);
                ProcessOptOut(optOutMessage);
            }
            catch (Exception ex)
            {
                LoggingManager.Instance.LogError("Error while processing opt-out at the instance-client level", ex);
                return;
            }
        }

        /// <summary>
        /// Saves the <see cref="LastChanceExceptionRecord"/> to isolated storage so we
        /// can deliver it during the next app session
        /// </summary>
        /// <param name="lastChanceException"></param>
        public async void SaveLastChanceException(LastChanceExceptionRecord lastChanceException)
        {
            //necessary to populate the Session ID
            lastChanceException.SessionId = SessionId;

            // The file name joins the crash file constant and the API key with a hyphen.
            // ReportLastChanceExceptions builds the same name, so saving and reporting meet on one
            // file per key.
            var uniqueIdentifier = string.Format("{0}-{1}", Constants.LastChanceExceptionFile, ApiKey);
      
            // The method is async void, so the caller cannot await the write. Failures getting the
            // store or writing the file are logged with the file name as extra context and are not
            // rethrown; the session id assignment above sits outside this try.
            try
            {
                // The store is typed to LastChanceExceptionRecord, and the record is written into
                // LastChanceExceptionsFolder under the per-key name.
                var crashFiles = FileStoreFactory.GetFileStore<LastChanceExceptionRecord>();
                await crashFiles.WriteToFile(Constants.LastChanceExceptionsFolder, uniqueIdentifier, lastChanceException).ConfigureAwait(false);                
            }
            catch (Exception ex)
            {
                LoggingManager.Instance.LogError("Unexpected error when crash log file", ex, uniqueIdentifier);
            }          
        }

        /// <summary>
        /// Reports any existing <see cref="LastChanceExceptionRecord"/> objects out of
        /// isolated storage so that we don't lose any crash information
        /// </summary>
        public async void ReportLastChanceExceptions()
        {
            // Uses the same per-key file name as SaveLastChanceException.
            var uniqueIdentifier = string.Format("{0}-{1}", Constants.LastChanceExceptionFile, ApiKey);
            var crashFiles = FileStoreFactory.GetFileStore<LastChanceExceptionRecord>();

            // Nothing is read or logged when no crash file exists for this key.
            var exists = await crashFiles.FileExists(Constants.LastChanceExceptionsFolder, uniqueIdentifier).ConfigureAwait(false);
            if (exists)
            {
                // A null record leaves the file in place, because the delete below runs only
                // inside the null check.
                var lastException = await crashFiles.ReadFromFile(Constants.LastChanceExceptionsFolder, uniqueIdentifier).ConfigureAwait(false);

                if (lastException != null)
                {
                    // The record becomes a Fatal MKLog, which Log maps to Critical. Its saved
                    // session id is kept by PopulateLogMessage instead of the current one.
                    var logMessage = new MKLog()
                    {
                        Level = LogLevel.Fatal,
                        Message = "An unhandled exception occured in the app",
                        ErrorMessage = lastException.Message,
                        ErrorStackTrace = lastException.StackTrace,
                        ExceptionType = lastException.ExceptionType,
                        SessionId = lastException.SessionId,
                    };
                    // Log queues synchronously, and the file is deleted only after it returns. If
                    // building or queuing the log throws, the delete is skipped and the file stays
                    // for a later run.
                    Log(logMessage);

                    //message logged so delete the crash file
                    await crashFiles.DeleteFile(Constants.LastChanceExceptionsFolder, uniqueIdentifier).ConfigureAwait(false);
                }                
            }
            
        }

        #endregion

        #region Public methods for gathering in-app purchase information

        public void InAppPurchaseComplete(InAppPurchase purchase)
        {
            // The same event name is used for the session event and as the method name in the
            // error state.
            var eventName = SessionEventNameConstants.CommerceEvents.InAppPurchaseComplete;

            //cannot proceed with this method
            if (purchase == null ||
                purchase.ProductId == null ||
                purchase.ProductName == null)
            {
                // Missing product data is reported as one Error log with diagnostic state instead
                // of throwing, and nothing else is recorded for this call.
                HandleMissingInAppPurchase(purchase, eventName);
                return;
            }

            //record the transaction
            var commercialObject = CreateCommercialTransaction(CommerceType.InAppPurchase);
            commercialObject.ProductId = purchase.ProductId;
            commercialObject.ProductName = purchase.ProductName;
            // The engine defaults from Constants, and market and currency default from
            // RegionInfo.CurrentRegion. A device whose region is the United States, for example,
            // reports "US" and "USD" when the caller leaves them null.
            commercialObject.PurchaseEngine = purchase.CommerceEngine ?? Constants.DefaultCommerceEngine;
            commercialObject.CurrentMarket = purchase.CurrentMarket ?? RegionInfo.CurrentRegion.TwoLetterISORegionName;
            commercialObject.TransactionAmount = new TransactionValue()
                                                 {
                                                     Amount = purchase.Price,
                                                     Currency = purchase.Currency ?? RegionInfo.CurrentRegion.ISOCurrencySymbol
                                                 };
            // A valid purchase queues two messages: this transaction first, then the session event
            // below.
            ProcessCommercialTransaction(commercialObject);

            //record the session event
            ProcessInAppPurchaseSessionEvent(eventName, purchase);
        }

        public void TrialConversionComplete(TrialConversion purchase)
        {
            // Only a null object is rejected; every missing field is filled with a default below.
            var eventName = SessionEventNameConstants.CommerceEvents.TrialConversionComplete;
            //no conversion object, can't proceed
            if (purchase == null)
            {
                HandleMissingTrialConversionInfo(eventName, purchase);
                return;
            }

            var commercialObject = CreateCommercialTransaction(CommerceType.Trial);
            // A missing product id falls back to the app's store id, and a missing name to the app
            // name, so a bare TrialConversion still records which app converted.
            commercialObject.ProductId = purchase.ProductId ?? DataProviders.AppPropertiesFactory.GetAppStoreId();
            commercialObject.ProductName = purchase.ProductName ?? DataProviders.AppPropertiesFactory.GetAppProperties().AppName;
            commercialObject.PurchaseEngine = purchase.CommerceEngine ?? Constants.DefaultCommerceEngine;
            commercialObject.CurrentMarket = purchase.CurrentMarket ?? RegionInfo.CurrentRegion.TwoLetterISORegionName;
            commercialObject.TransactionAmount = new TransactionValue()
            {
                Amount = purchase.Price,
                Currency = purchase.Currency ?? RegionInfo.CurrentRegion.ISOCurrencySymbol
            };
            // As with in-app purchases, the transaction is queued before the matching session
            // event.
            ProcessCommercialTransaction(commercialObject);

            //record the session event
            ProcessTrialConversionSessionEvent(eventName, purchase);
        }

        /// <summary>
        /// Replaces a null purchase with an empty one, so the state builder shows its "No ...
        /// provided" placeholders. It then sends one Error log carrying the exception and that
        /// state; the exception is created only to be logged and is never thrown.
        /// </summary>
        private void HandleMissingInAppPurchase(InAppPurchase purchase, string methodName)
        {
            if (purchase == null)
            {
                purchase = new InAppPurchase();
            }
            var eventInfo = GenerateMissingInAppPurchaseState(methodName, purchase);
            var error = GenerateMissingInAppPurchaseException(purchase, methodName);
            Error(error.Message, error, eventInfo);
        }


        /// <summary>
        /// The message names the calling method and both required fields, and methodName is also
        /// passed to the exception.
        /// </summary>
        internal InvalidWelneVioArgumentsException GenerateMissingInAppPurchaseException(InAppPurchase purchase, string methodName)
        {

            var message = string.Format("Analytics Error: invalid InAppPurchase object for method {0} - ProductId and ProductName are required fields.", methodName);
              
            return new InvalidWelneVioArgumentsException(message, methodName);
        }

        internal Dictionary<string, string> GenerateMissingInAppPurchaseState(string methodName, InAppPurchase purchase)
        {
            // The null guard is repeated here because this internal method can be called without
            // going through HandleMissingInAppPurchase.
            if (purchase == null)
            {
                purchase = new InAppPurchase();
            }

            //this is how the errors will be deliverd
            return new Dictionary<string, string>()
            {
                {"WelneVioMethod", methodName},
                {"InAppPurchaseId", purchase.ProductId ?? "No ProductId provided"},
                {"InAppPurchaseName", purchase.ProductName ?? "No ProductName provided"},
                {"ConnectionType", DataProviders.DevicePropertiesFactory.GetNetworkConnectivity().ToString()},
                {"Region", DataProviders.AppPropertiesFactory.GetAppProperties().Localization},
                {"DefaultCommerceEngine",  Constants.DefaultCommerceEngine},
                { "ErrorDescription", string.Format("This error is caused when you fail to provide all of the required properties on an InAppPurchase object. ProductId and ProductName are required.")}
            };
        }

        /// <summary>
        /// Repeats the product checks so this method holds on its own. When reached from
        /// InAppPurchaseComplete, they have already passed.
        /// </summary>
        private void ProcessInAppPurchaseSessionEvent(string eventName, InAppPurchase purchase)
        {
            //cannot proceed with this method
            if (purchase == null ||
                purchase.ProductId == null ||
                purchase.ProductName == null)
            {
                HandleMissingInAppPurchase(purchase, eventName);
                return;
            }

            // The price goes out as an invariant-culture string: 0.99 is sent as "0.99" even under
            // a culture that writes "0,99".
            var sessionEvent = CreateSessionEvent(eventName, SessionEventType.Commerce);
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.InAppPurchaseId, purchase.ProductId);
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.InAppPurchaseName, purchase.ProductName);
            //use the InvariantCulture to ensure consistency in how the price is transmitted
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.Price, purchase.Price.ToString(CultureInfo.InvariantCulture));
            // Currency, market and engine are copied as given. Null values are not replaced with
            // the region or engine defaults used on the transaction record.
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.Currency, purchase.Currency);
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.CurrentMarket, purchase.CurrentMarket);
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.CommerceEngine, purchase.CommerceEngine);
            // ProcessSessionEvent fills the shared fields and queues this like any other session
            // event.
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// Every metadata value falls back to a default, matching the defaults in
        /// TrialConversionComplete, and no product id is included in the metadata.
        /// </summary>
        private void ProcessTrialConversionSessionEvent(string eventName, TrialConversion purchase)
        {
            //cannot proceed with this method
            if (purchase == null)
            {
                HandleMissingTrialConversionInfo(eventName, purchase);
                return;
            }

            var sessionEvent = CreateSessionEvent(eventName, SessionEventType.Commerce);
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.AppName, purchase.ProductName  ?? DataProviders.AppPropertiesFactory.GetAppProperties().AppName);
            //use the InvariantCulture to ensure consistency in how the price is transmitted
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.Price, purchase.Price.ToString(CultureInfo.InvariantCulture));
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.Currency, purchase.Currency ?? RegionInfo.CurrentRegion.ISOCurrencySymbol);
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.CurrentMarket, purchase.CurrentMarket ?? RegionInfo.CurrentRegion.TwoLetterISORegionName);
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.CommerceEngine, purchase.CommerceEngine ?? Constants.DefaultCommerceEngine);
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// Same pattern as HandleMissingInAppPurchase: a null is replaced with an empty object,
        /// then one Error log with exception and state is queued.
        /// </summary>
        private void HandleMissingTrialConversionInfo(string methodName, TrialConversion purchase)
        {
            if (purchase == null)
            {
                purchase = new TrialConversion();
            }
            var error = GenerateMissingTrialConversionInfoException(methodName, purchase);
            var errorInfo = GenerateMissingTrialConversionInfoState(methodName, purchase);
            Error(error.Message, error, errorInfo);
        }

        /// <summary>
        /// The message names the app store id, the given commerce engine and the method.
        /// </summary>
        internal InvalidWelneVioArgumentsException GenerateMissingAppPriceInfoException(string methodName, string purchaseEngine)
        {

            var message = string.Format("Analytics Error: Unable to find pricing information for app {0} for Commerce Engine {1} for WelneVio method {2} - you can ignore this error if this app is not live in the Windows Store yet.", 
                DataProviders.AppPropertiesFactory.GetAppProperties().AppStoreId, purchaseEngine, methodName);
              
            return new InvalidWelneVioArgumentsException(message, methodName);
        }

        /// <summary>
        /// The message names only the method; the failure this path reports is a null
        /// TrialConversion.
        /// </summary>
        internal InvalidWelneVioArgumentsException GenerateMissingTrialConversionInfoException(string methodName, TrialConversion conversion)
        {
            var message = string.Format("Analytics Error: missing required properites for method {0} - TrialConversion object cannot be null", methodName);

            return new InvalidWelneVioArgumentsException(message, methodName);
        }

        /// <summary>
        /// The state lists app store id, connection type, region and default engine, so the error
        /// log shows the context even without a conversion object.
        /// </summary>
        internal Dictionary<string, string> GenerateMissingTrialConversionInfoState(string methodName, TrialConversion conversion)
        {
            //this is how the errors will be deliverd
            return new Dictionary<string, string>()
            {
                {"WelneVioMethod", methodName},
                {"AppStoreId", DataProviders.AppPropertiesFactory.GetAppProperties().AppStoreId},
                {"ConnectionType", DataProviders.DevicePropertiesFactory.GetNetworkConnectivity().ToString()},
                {"Region", DataProviders.AppPropertiesFactory.GetAppProperties().Localization},
                {"DefaultCommerceEngine",  Constants.DefaultCommerceEngine},
                { "ErrorDescription", string.Format("This error is caused when a null TrialConversion object is passed to method {0}", methodName)}
            };
        }


        /// <summary>
        /// Same diagnostic keys as the trial state. Its description inserts the default commerce
        /// engine name in both places.
        /// </summary>
        internal Dictionary<string, string> GenerateMissingAppPriceInfoState(string methodName)
        {
            //this is how the errors will be deliverd
            return new Dictionary<string, string>()
            {
                {"WelneVioMethod", methodName},
                {"AppStoreId", DataProviders.AppPropertiesFactory.GetAppProperties().AppStoreId},
                {"ConnectionType", DataProviders.DevicePropertiesFactory.GetNetworkConnectivity().ToString()},
                {"Region", DataProviders.AppPropertiesFactory.GetAppProperties().Localization},
                {"DefaultCommerceEngine",  Constants.DefaultCommerceEngine},
                { "ErrorDescription", string.Format("This error can be caused when a new app isn't discoverable in the {0} yet or isn't available in this user's region. Can also be caused by lack of network connectivity issues to the {0}", Constants.DefaultCommerceEngine)}
            };
        }

        #endregion

        #region Public methods for logging data

        /// <summary>
        /// Each level has four overloads: message alone, with state, with exception, and with both.
        /// All build a log message at that level and go through ProcessLogMessage, so the level is
        /// the only difference between the families.
        /// </summary>
        public void Trace(string message)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Trace);
            logMessage.Message = message;

            ProcessLogMessage(logMessage);
        }

        public void Trace(string message, IDictionary<string, string> state)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Trace);
            logMessage.Message = message;
            logMessage.State = state;

            ProcessLogMessage(logMessage);
        }

        public void Trace(string message, Exception exception)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Trace);
            logMessage.Message = message;
            // ProcessException maps the exception to the MKException model through ExceptionHelper
            // before the message is queued.
            logMessage.Exception = ProcessException(exception);

            ProcessLogMessage(logMessage);
        }

        public void Trace(string message, Exception exception, IDictionary<string, string> state)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Trace);
            logMessage.Message = message;
            logMessage.Exception = ProcessException(exception);
            logMessage.State = state;

            ProcessLogMessage(logMessage);
        }


        public void Info(string message)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Info);
            logMessage.Message = message;

            ProcessLogMessage(logMessage);
        }

        public void Info(string message, IDictionary<string, string> state)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Info);
            logMessage.Message = message;
            logMessage.State = state;

            ProcessLogMessage(logMessage);
        }

        public void Info(string message, Exception exception)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Info);
            logMessage.Message = message;
            logMessage.Exception = ProcessException(exception);

            ProcessLogMessage(logMessage);
        }

        public void Info(string message, Exception exception, IDictionary<string, string> state)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Info);
            logMessage.Message = message;
            logMessage.Exception = ProcessException(exception);
            logMessage.State = state;

            ProcessLogMessage(logMessage);
        }


        public void Debug(string message)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Debug);
            logMessage.Message = message;

            ProcessLogMessage(logMessage);
        }

        public void Debug(string message, IDictionary<string, string> state)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Debug);
            logMessage.Message = message;
            logMessage.State = state;

            ProcessLogMessage(logMessage);
        }

        public void Debug(string message, Exception exception)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Debug);
            logMessage.Message = message;
            logMessage.Exception = ProcessException(exception);

            ProcessLogMessage(logMessage);
        }

        public void Debug(string message, Exception exception, IDictionary<string, string> state)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Debug);
            logMessage.Message = message;
            logMessage.Exception = ProcessException(exception);
            logMessage.State = state;

            ProcessLogMessage(logMessage);
        }


        public void Error(string message)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Error);
            logMessage.Message = message;

            ProcessLogMessage(logMessage);
        }

        public void Error(string message, IDictionary<string, string> state)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Error);
            logMessage.Message = message;
            logMessage.State = state;

            ProcessLogMessage(logMessage);
        }

        public void Error(string message, Exception exception)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Error);
            logMessage.Message = message;
            logMessage.Exception = ProcessException(exception);

            ProcessLogMessage(logMessage);
        }

        public void Error(string message, Exception exception, IDictionary<string, string> state)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Error);
            logMessage.Message = message;
            logMessage.Exception = ProcessException(exception);
            logMessage.State = state;

            ProcessLogMessage(logMessage);
        }


        /// <summary>
        /// Fatal calls use the Critical level, the same level Log chooses for LogLevel.Fatal.
        /// </summary>
        public void Fatal(string message)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Critical);
            logMessage.Message = message;

            ProcessLogMessage(logMessage);
        }

        public void Fatal(string message, IDictionary<string, string> state)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Critical);
            logMessage.Message = message;
            logMessage.State = state;

            ProcessLogMessage(logMessage);
        }

        public void Fatal(string message, Exception exception)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Critical);
            logMessage.Message = message;
            logMessage.Exception = ProcessException(exception);

            ProcessLogMessage(logMessage);
        }

        public void Fatal(string message, Exception exception, IDictionary<string, string> state)
        {
            var logMessage = CreateLogMessage(MKLogLevel.Critical);
            logMessage.Message = message;
            logMessage.Exception = ProcessException(exception);
            logMessage.State = state;

            ProcessLogMessage(logMessage);
        }

        /// <summary>
        /// Translates an MKLog into the internal model. Each LogLevel maps to the same-named level
        /// except Fatal, which becomes Critical; any unlisted value falls back to Trace.
        /// </summary>
        public void Log(MKLog log)
        {
            MKLogLevel level;

            switch (log.Level)
            {
                case LogLevel.Error:
                    level = MKLogLevel.Error;
                    break;
                case LogLevel.Debug:
                    level = MKLogLevel.Debug;
                    break;
                case LogLevel.Fatal:
                    level = MKLogLevel.Critical;
                    break;
                case LogLevel.Info:
                    level = MKLogLevel.Info;
                    break;
                case LogLevel.Trace:
                    level = MKLogLevel.Trace;
                    break;
                default:
                    level = MKLogLevel.Trace;
                    break;
            }

            var logMessage = CreateLogMessage(level);
            logMessage.Message = log.Message;
            // Copied as given; when null, PopulateLogMessage substitutes the current session id.
            logMessage.SessionId = log.SessionId;

            //only create an exception if any fo the fields on it are filled out
            if (!string.IsNullOrEmpty(log.ErrorMessage) || //if exception was null, these should all be empty
                !string.IsNullOrEmpty(log.ErrorStackTrace) ||
                !string.IsNullOrEmpty(log.ExceptionType))
            {
                // An exception is attached only when at least one of the three text fields is
                // non-empty. An ErrorCode with all three empty produces no exception.
                logMessage.Exception = new MKException()
                {
                    ErrorMessage = log.ErrorMessage,
                    StackTrace = log.ErrorStackTrace,
                    ErrorType = log.ExceptionType,
                    ErrorCode = log.ErrorCode
                };
            }

            // A null state leaves State unset on the message rather than assigning null to it.
            if (log.State != null)
            {
                logMessage.State = log.State;
            }
            

            ProcessLogMessage(logMessage);
        }

        /// <summary>
        /// Shared by every overload that takes an exception.
        /// </summary>
        internal MKException ProcessException(Exception ex)
        {
            return ExceptionHelper.MapException(ex);
        }

        #endregion

        #region Public methods for session reporting

        /// <summary>
        /// App has started fresh from a suspended state
        /// </summary>
        public void AppStart()
        {
            // The lifecycle calls differ only in event name, and none of them changes the session
            // id.
            var sessionEvent = CreateSessionEvent(SessionEventNameConstants.LifeCycleEvents.AppStart, SessionEventType.LifeCycle);
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// Application is about to be suspended
        /// </summary>
        public void AppSuspend()
        {
            var sessionEvent = CreateSessionEvent(SessionEventNameConstants.LifeCycleEvents.AppSuspend, SessionEventType.LifeCycle);
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// Application is exiting
        /// </summary>
        public void AppExit()
        {
            var sessionEvent = CreateSessionEvent(SessionEventNameConstants.LifeCycleEvents.AppExit, SessionEventType.LifeCycle);
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// Application is resuming from an idle state
        /// </summary>
        public void AppResume()
        {
            var sessionEvent = CreateSessionEvent(SessionEventNameConstants.LifeCycleEvents.AppResume, SessionEventType.LifeCycle);
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// User has entered a new page
        /// </summary>
        /// <param name="page"></param>
        public void EnterPage(string page)
        {
            // Null or empty page names are dropped without any message.
            if(string.IsNullOrEmpty(page))
            return;

            var sessionEvent = CreateSessionEvent(SessionEventNameConstants.NavigationEvents.PageEnter, SessionEventType.Navigation);
            // Setting PageName here stops PopulateSessionEvent from replacing it with the
            // navigation provider's page.
            sessionEvent.PageName = page;
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// User has exited a current page
        /// </summary>
        /// <param name="page"></param>
        public void ExitPage(string page)
        {
            if (string.IsNullOrEmpty(page))
                return;

            var sessionEvent = CreateSessionEvent(SessionEventNameConstants.NavigationEvents.PageExit, SessionEventType.Navigation);
            sessionEvent.PageName = page;
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// The orientation has changed for a certain page
        /// </summary>
        /// <param name="page"></param>
        /// <param name="orientation"></param>
        public void OrientationChanged(string page, DeviceOrientation orientation)
        {
            // There is no page check here, so a null page falls back to the provider's current
            // page. The orientation travels as its enum name through ToString.
            var sessionEvent = CreateSessionEvent(SessionEventNameConstants.NavigationEvents.OrientationChanged, SessionEventType.Navigation);
            sessionEvent.PageName = page;
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.Orientation, orientation.ToString());
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// A session event having to do with additional metadata about the state
        /// of the app. 
        /// </summary>
        /// <param name="eventName"></param>
        public void SessionEvent(string eventName)
        {
            //don't track empty events
            if (string.IsNullOrEmpty(eventName))
                return;

            // Custom event without parameters; empty names were returned above.
            var sessionEvent = CreateSessionEvent(eventName, SessionEventType.Custom);
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// A session event having to do with state of the app, including data expressed
        /// a parameter packet.
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="parameters"></param>
        public void SessionEvent(string eventName, IDictionary<string, string> parameters)
        {
            //try our best to save 
            if (parameters == null)
            {
                // A null parameter set falls back to the plain overload, which also applies its
                // empty-name check.
                SessionEvent(eventName);
                return;
            }

            var sessionEvent = CreateSessionEvent(eventName, SessionEventType.Custom);
            // The caller's dictionary is handed to SetParameterValue before the event is populated
            // and queued.
            sessionEvent.SetParameterValue(parameters);
            ProcessSessionEvent(sessionEvent);
        }

        /// <summary>
        /// Reset the SessionId and force a new session
        /// </summary>
        public void StartSession()
        {
            // The new id is set before the start message is built, so the start and every later
            // message carry it. Messages already queued keep the old one.
            SessionId = Guid.NewGuid().ToString();

            var sessionStart = CreateSessionStart();
            ProcessSessionStart(sessionStart);
        }

        /// <summary>
        /// Cleanly stop the current session
        /// </summary>
        public void EndSession()
        {
            // Ending neither clears nor replaces the id; later messages keep using it until the
            // next StartSession.
            var sessionEnd = CreateSessionEnd();
            ProcessSessionEnd(sessionEnd);
        }

        #endregion

        #region Public methods that accept Windows Store PropertySet objects

        /// <summary>
        /// Sends a trace log message with custom state
        /// </summary>
        /// <param name="message"></param>
        /// <param name="state"></param>
        public void Trace(string message, PropertySet state)
        {
            // Each PropertySet overload converts its set with ToStringDictionary and delegates to
            // the IDictionary overload of the same level.
            Trace(message, state.ToStringDictionary());
        }

        public void Trace(string message, Exception exception, PropertySet state)
        {
            Trace(message, exception, state.ToStringDictionary());
        }

        public void Info(string message, PropertySet state)
        {
            Info(message, state.ToStringDictionary());
        }
         
        public void Info(string message, Exception exception, PropertySet state)
        {
            Info(message, exception, state.ToStringDictionary());
        }

        public void Debug(string message, PropertySet state)
        {
            Debug(message, state.ToStringDictionary());
        }

        public void Debug(string message, Exception exception, PropertySet state)
        {
            Debug(message, exception, state.ToStringDictionary());
        }

        public void Error(string message, PropertySet state)
        {
            Error(message, state.ToStringDictionary());
        }

        public void Error(string message, Exception exception, PropertySet state)
        {
            Error(message, exception, state.ToStringDictionary());
        }

        public void Fatal(string message, PropertySet state)
        {
            Fatal(message, state.ToStringDictionary());
        }

        public void Fatal(string message, Exception exception, PropertySet state)
        {
            Fatal(message, exception, state.ToStringDictionary());
        }

        public void SessionEvent(string eventName, PropertySet parameters)
        {
            // The converted dictionary then goes through the null-parameter fallback in the
            // IDictionary overload.
            SessionEvent(eventName, parameters.ToStringDictionary());
        }

        #endregion

        #region Public methods for recording purchases

        /// <summary>
        /// Makes sure that what is queued reaches durable storage
        /// </summary>
        public void Flush()
        {
            // Blocks the calling thread until PersistenceManager finishes persisting. Wait wraps
            // task failures in AggregateException, which is flattened and logged; other exception
            // types are not caught here.
            try
            {
                PersistenceManager.Instance.PersistQueues().Wait();
            }
            catch (AggregateException ex)
            {
                LoggingManager.Instance.LogError("Error while flushing queued messages to disk", ex.Flatten());
            }
        }

        /// <summary>
        /// Delegates with a null state, which CreatePurchase turns into an empty dictionary.
        /// </summary>
        public void Purchase(string orderId, string itemCode, string category, decimal totalCharged, int quantity)
        {
            Purchase(orderId, itemCode, category, totalCharged, quantity, null);
        }

        public void Purchase(string orderId, string itemCode, string category, decimal totalCharged, int quantity, IDictionary<string, string> state)
        {
            // CreatePurchase copies the state and sets OrderId first. The keys below are written
            // afterwards, so a caller key named Category or Quantity is overwritten, and quantity
            // 3 is sent as "3" on any culture.
            var commercialObject = CreatePurchase(orderId, totalCharged, state);
            commercialObject.ProductId = itemCode;
            commercialObject.Parameters["Category"] = category;
            commercialObject.Parameters["Quantity"] = quantity.ToString(CultureInfo.InvariantCulture);
            ProcessCommercialTransaction(commercialObject);
        }

        /// <summary>
        /// Delegates with a null state, as the item overload does.
        /// </summary>
        public void Purchase(string orderId, string affiliation, decimal totalCharged, decimal tax, decimal shipping)
        {
            Purchase(orderId, affiliation, totalCharged, tax, shipping, null);
        }

        public void Purchase(string orderId, string affiliation, decimal totalCharged, decimal tax, decimal shipping, IDictionary<string, string> state)
        {
            var commercialObject = CreatePurchase(orderId, totalCharged, state);
            commercialObject.Parameters["Affiliation"] = affiliation;
            // Tax and shipping use invariant formatting, so 1.5m is sent as "1.5" on every
            // culture. Affiliation, Tax and Shipping overwrite same-named keys from state.
            commercialObject.Parameters["Tax"] = tax.ToString(CultureInfo.InvariantCulture);
            commercialObject.Parameters["Shipping"] = shipping.ToString(CultureInfo.InvariantCulture);
            ProcessCommercialTransaction(commercialObject);
        }

        /// <summary>
        /// Generic purchases are typed Other and always use the default engine and the current
        /// region's market and currency; callers cannot override these values.
        /// </summary>
        private NewCommercialTransaction CreatePurchase(string orderId, decimal totalCharged, IDictionary<string, string> state)
        {
            var commercialObject = CreateCommercialTransaction(CommerceType.Other);
            // State is copied into a new dictionary, so the later writes never touch the caller's
            // dictionary. OrderId is written after the copy and replaces any OrderId key in state.
            commercialObject.Parameters = state == null ? new Dictionary<string, string>() : new Dictionary<string, string>(state);
            commercialObject.Parameters["OrderId"] = orderId;
            commercialObject.PurchaseEngine = Constants.DefaultCommerceEngine;
            commercialObject.CurrentMarket = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            // totalCharged is converted from decimal to double, so 19.99m becomes the double
            // nearest to 19.99.
            commercialObject.TransactionAmount = new TransactionValue()
            {
                Amount = (double)totalCharged,
                Currency = RegionInfo.CurrentRegion.ISOCurrencySymbol
            };
            return commercialObject;
        }

        /// <summary>
        /// User has started to buy a product from the store
        /// </summary>
        public void StartPurchase(string skuId, CommerceType skuType, string skuPrice)
        {
            // Starting a purchase sends the Selected or OfferSelected event name for the product
            // type.
            ProcessPurchaseSessionEvent(skuType, SessionEventNameConstants.CommerceEvents.TrialConversionOfferSelected,
                SessionEventNameConstants.CommerceEvents.SubscriptionOfferSelected,
                SessionEventNameConstants.CommerceEvents.InAppPurchaseSelected, skuId, skuPrice);
        }

        /// <summary>
        /// The purchase of a product from the store succeeded
        /// </summary>
        public void FinalizePurchase(string skuId, CommerceType skuType, string skuPrice)
        {
            // Finalizing sends only a session event; unlike InAppPurchaseComplete, no commercial
            // transaction is queued.
            ProcessPurchaseSessionEvent(skuType, SessionEventNameConstants.CommerceEvents.TrialConversionComplete,
                SessionEventNameConstants.CommerceEvents.SubscriptionPurchaseComplete,
                SessionEventNameConstants.CommerceEvents.InAppPurchaseComplete, skuId, skuPrice);
        }

        /// <summary>
        /// The purchase of a product from the store was cancelled
        /// </summary>
        public void CancelPurchase(string skuId, CommerceType skuType)
        {
            // No price is passed on cancel, so the event carries only the sku id.
            ProcessPurchaseSessionEvent(skuType, SessionEventNameConstants.CommerceEvents.TrialConversionCancelled,
                SessionEventNameConstants.CommerceEvents.SubscriptionPurchaseCancelled,
                SessionEventNameConstants.CommerceEvents.InAppPurchaseCancelled, skuId, null);
        }

        /// <summary>
        /// Sends the event that names this step of a purchase for the type of product
        /// </summary>
        private void ProcessPurchaseSessionEvent(CommerceType skuType, string trialEvent, string subscriptionEvent, string inAppPurchaseEvent, string skuId, string skuPrice)
        {
            // Trial and Subscription pick their own names, and every other type falls to the
            // in-app name. For example, CancelPurchase with CommerceType.Other sends
            // InAppPurchaseCancelled.
            var eventName = skuType == CommerceType.Trial ? trialEvent
                : skuType == CommerceType.Subscription ? subscriptionEvent
                : inAppPurchaseEvent;
            var sessionEvent = CreateSessionEvent(eventName, SessionEventType.Commerce);
            sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.InAppPurchaseId, skuId);
            // skuPrice is sent as the caller's string, without the invariant formatting used for
            // numeric prices elsewhere. A null adds no Price key.
            if (skuPrice != null)
                sessionEvent.SetMetaDataValue(SessionEventNameConstants.MetaDataKeys.Price, skuPrice);
            ProcessSessionEvent(sessionEvent);
        }

        #endregion

    }
}
