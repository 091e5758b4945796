using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;
using Windows.UI.Xaml.Controls;

using WelneVio.Clients.Composite;
using WelneVio.Clients.NoOp;
using WelneVio.Internals;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Networking.NetworkManagerImpl;
using WelneVio.Internals.OptOut;
using WelneVio.Internals.Queuing;
using WelneVio.Internals.Queuing.Durability;
using WelneVio.Models.Exceptions;
using InternalErrorLogging = WelneVio.Internals.InternalErrorLogging;

namespace WelneVio
{
	/// <summary>
	/// Entry point for all WelneVio analytics APIs in Windows Store apps.
	/// Make sure to initialize this object when your app starts using
	/// WelneVio.AnalyticsClient.Initialize("apikey")
	/// </summary>
	[VersionAttribute(16908288u)]
	[StaticAttribute(typeof(IAnalyticClientStatic), 16908288u)]
	sealed class AnalyticsClient : IAnalyticClientClass
	{
		/// <summary>
		/// These stay null on the no-op instance. A null _networkManager is how the suspend, resume
		/// and opt-in paths tell that no pipeline was built.
		/// </summary>
		private readonly ICircularBuffer<OutboundMessage> _messageQueue;
		private readonly IPriorityQueue<OutboundMessage, int> _retryQueue;
		private readonly INetworkManager _networkManager;
		private IClient _client;

		/// <summary>
		/// Kept so a later opt-in can build a client for the same keys.
		/// </summary>
		private static List<string> _apiKeys = new List<string>();
		/// <summary>
		/// Starts as the no-op instance, so every static call made before Initialize goes to a
		/// NoOpClient.
		/// </summary>
		private static AnalyticsClient _instance = new AnalyticsClient();
		private static readonly ReaderWriterLockSlim IsInitializedLock = new ReaderWriterLockSlim();
		private static bool _isInitialized = false;
		/// <summary>
		/// Holds ticks, since it is compared with MaxAppInActiveTime.Ticks. It stays null until
		/// SetUpEvents runs and is reset only when a new session starts.
		/// </summary>
		private static long? TimeActivated;
		private static readonly object SuspendLock = new object();
		/// <summary>
		/// Starts false, so a resume that arrives before any suspend does nothing.
		/// </summary>
		private static bool _isSuspended;

		/// <summary>
		/// Not user-accessible.
		/// </summary>
		private AnalyticsClient(IEnumerable<string> apiKeys)
		{
			// The composite client and the network manager share this one buffer: the client fills
			// it and the manager reads from it.
			_messageQueue = QueueFactory.GetDurableBuffer(Constants.OutboundQueueFolder, 
				Constants.OutboundQueueFile, QueueFactory.DEFAULT_BUFFER_CAPACITY);
			// Ordered by each message's SecondsUntilSendable.
			_retryQueue = QueueFactory.GetDurablePriorityQueue<int>(Constants.RetryQueueFolder, 
				Constants.RetryQueueFile, QueueFactory.DEFAULT_QUEUE_CAPACITY, model => model.SecondsUntilSendable);
			_client = new CompositeClient(apiKeys.ToArray(), _messageQueue, DataProviders.Instance);
			_networkManager = NetworkManagerFactory.GetNetworkManager(_messageQueue, _retryQueue);
		}

		private static AnalyticsClient Instance
		{
			get
			{
				return _instance;
			}
		}
		
		/// <summary>
		/// Returns true if and only if the WelneVio backend has been initialized.
		/// </summary>
		public static bool IsInitialized
		{
			// Reads and the private writes go through IsInitializedLock, so a reader never sees a
			// write in progress.
			get
			{
				try
				{
					IsInitializedLock.EnterReadLock();
					return _isInitialized;
				}
				finally
				{
					IsInitializedLock.ExitReadLock();
				}
			}
			private set
			{
				try
				{
					IsInitializedLock.EnterWriteLock();
					_isInitialized = value;
				}
				finally
				{
					IsInitializedLock.ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Call this optional method to report last-chance exceptions.
		/// </summary>
		/// <param name="args">Eventargs for exceptions raised in Application level.</param>
		public static void LogLastChanceException(Windows.UI.Xaml.UnhandledExceptionEventArgs args)
		{
			LogLastChanceExceptionInternal(args);

		}

		/// <summary>
		/// No-op. Don't use.
		/// </summary>
		private AnalyticsClient()
		{
			_client = new NoOpClient();	// No-Op client
		}

		/// <summary>
		/// Explicitly initialize WelneVio with your custom API key.
		/// Must not be called more than once.
		/// </summary>
		/// <param name="apiKey">WelneVio-provided API key.</param>
		public static void Initialize(string apiKey)
		{
			// A single key is wrapped in a one-element array.
			Initialize(new[] { apiKey });
		}

		/// <summary>
		/// Explicitly initialize WelneVio with your custom API key.
		/// Must not be called more than once.
		/// </summary>
		/// <param name="apiKeys">WelneVio-provided API key.</param>
		[DefaultOverload]
		public static async void Initialize(IEnumerable<string> apiKeys)
		{
			// Also returns when initialization was marked done while the user was opted out.
			// OptOut(false) clears the flag before calling back in here.
			if (IsInitialized)
				return;

			// Stored before the opt-out check, so an opted-out start still remembers the keys for
			// a later opt-in.
			_apiKeys = apiKeys.ToList();
			//check whether the user has opted out of analytics or not
			if (await OptOutManager.Instance.IsOptedOut())
			{
				// Marked initialized without a pipeline. _instance stays the no-op instance with a
				// null network manager.
				IsInitialized = true;
				return;
			}
			// From here on the static methods read the new instance and reach the composite
			// client.
			_instance = new AnalyticsClient(_apiKeys);
			_instance._networkManager.Start();

			//Restore state
			await PersistenceManager.Instance.RestoreQueues();
			// Queues are restored from disk before persistence starts and before session events
			// are raised. IsInitialized turns true only after all of these steps.
			PersistenceManager.Instance.Start();
			Instance.SetUpEvents();
			IsInitialized = true;
		}

		/// <summary>
		/// Persist an in-app purchase to be sent to WelneVio at some point.
		/// </summary>
		/// <param name="purchase">The in-app purchase, encoded with either the FreeDurablePurchase or OneTimePurcahse class, that will be sent to WelneVio.</param>
		public static void InAppPurchaseComplete(InAppPurchase purchase)
		{
			// Instance is read on every call. Calls made before Initialize reaches the new
			// instance go to the no-op client.
			Instance._client.InAppPurchaseComplete(purchase);
		}

		/// <summary>
		/// Force an export of the queue of durable client events and anything else that needs
		/// to be durable on suspend. Persist that state of the client so that it can be restored
		/// when the app is activated.
		/// </summary>
		private async Task SaveState()
		{
			try
			{
				// ConfigureAwait(false) lets the rest of the save run off the UI thread.
				await PersistenceManager.Instance.PersistQueues().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				// Errors are logged rather than rethrown, so the suspend path still goes on to
				// stop persistence.
				InternalErrorLogging.LoggingManager.Instance.LogError("Error persisting queues to disk", ex);
			}
		}

		/// <summary>
		/// When a purchase upgrades from a free trial to a full bought version of your app, call this
		/// once.
		/// </summary>
		/// <param name="purchase">The trial conversion to be sent to WelneVio.</param>
		public static void TrialConversionComplete(TrialConversion purchase)
		{
			Instance._client.TrialConversionComplete(purchase);
		}

		/// <summary>
		/// Wire up automatic handling of events.
		/// 
		/// Assumes IsInitialized == false when called.
		/// </summary>
		private void SetUpEvents()
		{
			// Sets the start of the inactivity window that resume and window activation check.
			TimeActivated = DataProviders.Instance.DateTimeFactory.GetUtcDateTime();

			// The session starts before AppStart and before the last run's exceptions are
			// reported, so those are sent within this session.
			_client.StartSession();
			_client.AppStart();
			ReportLastChanceExceptions();
			_client.EnterPage(DataProviders.Instance.NavigationDataFactory.GetCurrentPageName());

			// These handlers are attached once for each pipeline build. ResumeReporting does not
			// call SetUpEvents.
			ListenToConnectivityChanges();
			ListenToDeviceOrientationChanges();
			ListenToResumeSuspendChanges();
			ListenToCurrentWindowChanges();
		}

		/// <summary>
		/// Tells WelneVio your application is opted out of tracking.
		/// </summary>
		/// <param name="optOut">True if and only if the user has opted out of analytics.</param>
		public static async void OptOut(bool optOut)
		{
			try
			{
				// Asking for the state already recorded does nothing.
				if (optOut == await OptOutManager.Instance.IsOptedOut())
					return;

				if (optOut)
				{
					// The current client records the preference before it is swapped for a
					// NoOpClient. The queues and the network manager are left running.
					Instance._client.ChangeOptOutPreferences(true);
					if (!(Instance._client is NoOpClient))
						Instance._client = new NoOpClient();
				}
				else
				{
					Instance._client.ChangeOptOutPreferences(false);
					if ((Instance._client is NoOpClient))
					{
						// Cleared so that Initialize does not return early.
						IsInitialized = false;
						// A null network manager means the pipeline was never built because the
						// user was opted out at start, so a full Initialize is needed. Otherwise
						// only a new client is made.
						if (Instance._networkManager == null)
							Initialize(_apiKeys);
						else
							Instance.ResumeReporting();
						Instance._client.ChangeOptOutPreferences(false); // ensure changing false after initialization
					}
				}
			} catch (Exception ex)
			{
				// A failure in either direction is logged and not rethrown.
				if(optOut)
					InternalErrorLogging.LoggingManager.Instance.LogError("Unable to process opt-out for user", ex);
				else
					InternalErrorLogging.LoggingManager.Instance.LogError("Unable to process opt-in for user", ex);
			}			
		}

		/// <summary>
		/// Opted back in while the pipeline still runs: a new client over the same queues starts a new session.
		/// </summary>
		private void ResumeReporting()
		{
			// The new client reuses the existing queue and the network manager that is already
			// running. Event handlers from the first setup stay attached.
			_client = new CompositeClient(_apiKeys.ToArray(), _messageQueue, DataProviders.Instance);
			_client.StartSession();
			// Restores the flag that OptOut cleared before calling here.
			IsInitialized = true;
		}

		/// <summary>
		/// Read last-chance exceptions from disk and report them.
		/// </summary>
		private void ReportLastChanceExceptions()
		{
			try
			{
				// A read failure is logged so that SetUpEvents can go on to enter the page and
				// attach listeners.
				Instance._client.ReportLastChanceExceptions();
			}
			catch (System.Exception ex)
			{
				InternalErrorLogging.LoggingManager.Instance.LogError(
					@"Failed trying to read last-chance exception from disk", ex);
			}
		}

		/// <summary>
		/// Call this method to automatically log trace exceptions.
		/// </summary>
		/// <param name="message">The trace message.</param>
		public static void Trace(string message)
		{
			Instance._client.Trace(message);
		}
		/// <summary>
		/// Call this method to automatically log trace exceptions.
		/// </summary>
		/// <param name="message">The trace message.</param>
		/// <param name="state">A state object containing additional diagnostic
		/// information which will be serialized into the message's logging data.</param>
		public static void Trace(string message, IDictionary<string, string> state)
		{
			Instance._client.Trace(message, state);
		}
		/// <summary>
		/// Call this method to automatically log trace exceptions.
		/// </summary>
		/// <param name="message">The trace message.</param>
		/// <param name="exception">An exception that accompanies the trace.
		/// The exception's data and stack trace will be automatically extracted.</param>
		[DefaultOverload]
		public static void Trace(string message, Exception exception)
		{
			Instance._client.Trace(message, exception);
		}
		/// <summary>
		/// Call this method to automatically log trace exceptions.
		/// </summary>
		/// <param name="message">The trace message.</param>
		/// <param name="exception">An exception that accompanies the trace.
		///     The exception's data and stack trace will be automatically extracted.</param>
		/// <param name="state">A state object containing additional diagnostic
		///     information which will be serialized into the message's logging data.</param>
		public static void Trace(string message, Exception exception, IDictionary<string, string> state)
		{
			Instance._client.Trace(message, exception, state);
		}

		/// <summary>
		/// Call this method to automatically log info exceptions.
		/// </summary>
		/// <param name="message">The info message.</param>
		public static void Info(string message)
		{
			Instance._client.Info(message);
		}
		/// <summary>
		/// Call this method to automatically log info exceptions.
		/// </summary>
		/// <param name="message">The info message.</param>
		/// <param name="state">A state object containing additional diagnostic
		/// information which will be serialized into the message's logging data.</param>
		public static void Info(string message, IDictionary<string, string> state)
		{
			Instance._client.Info(message, state);
		}
		/// <summary>
		/// Call this app method to automatically log info exceptions.
		/// </summary>
		/// <param name="message">The info message.</param>
		/// <param name="exception">An exception that accompanies the info.
		/// The exception's data and stack trace will be automatically extracted.</param>
		[DefaultOverload]
		public static void Info(string message, Exception exception)
		{
			Instance._client.Info(message, exception);
		}
		/// <summary>
		/// Call this method to automatically log info exceptions.
		/// </summary>
		/// <param name="message">The info message.</param>
		/// <param name="exception">An exception that accompanies the info.
		/// The exception's data and stack trace will be automatically extracted.</param>
		/// <param name="state">A state object containing additional diagnostic
		/// information which will be serialized into the message's logging data.</param>
		public static void Info(string message, Exception exception, IDictionary<string, string> state)
		{
			Instance._client.Info(message, exception, state);
		}

		/// <summary>
		/// Call this method to automatically log debug exceptions.
		/// </summary>
		/// <param name="message">The debug message.</param>
		public static void Debug(string message)
		{
			Instance._client.Debug(message);
		}
		/// <summary>
		/// Call this method to automatically log debug exceptions.
		/// </summary>
		/// <param name="message">The debug message.</param>
		/// <param name="state">A state object containing additional diagnostic
		/// information which will be serialized into the message's logging data.</param>
		public static void Debug(string message, IDictionary<string, string> state)
		{
			Instance._client.Debug(message, state);
		}
		/// <summary>
		/// Call this method to automatically log debug exceptions.
		/// </summary>
		/// <param name="message">The debug message.</param>
		/// <param name="exception">An exception that accompanies the debug.
		/// The exception's data and stack trace will be automatically extracted.</param>
		[DefaultOverload]
		public static void Debug(string message, Exception exception)
		{
			Instance._client.Debug(message, exception);
		}
		/// <summary>
		/// Call this method to automatically log debug exceptions.
		/// </summary>
		/// <param name="message">The debug message.</param>
		/// <param name="exception">An exception that accompanies the debug.
		///     The exception's data and stack trace will be automatically extracted.</param>
		/// <param name="state">A state object containing additional diagnostic
		///     information which will be serialized into the message's logging data.</param>
		public static void Debug(string message, Exception exception, IDictionary<string, string> state)
		{
			Instance._client.Debug(message, exception, state);
		}

		/// <summary>
		/// Call this method to automatically log error exceptions.
		/// </summary>
		/// <param name="message">The error message.</param>
		public static void Error(string message)
		{
			Instance._client.Error(message);
		}
		/// <summary>
		/// Call this method to automatically log error exceptions.
		/// </summary>
		/// <param name="message">The error message.</param>
		/// <param name="state">A state object containing additional diagnostic
		/// information which will be serialized into the message's logging data.</param>
		public static void Error(string message, IDictionary<string, string> state)
		{
			Instance._client.Error(message, state);
		}
		/// <summary>
		/// Call this method to automatically log error exceptions.
		/// </summary>
		/// <param name="message">The error message.</param>
		/// <param name="exception">An exception that accompanies the error.
		/// The exception's data and stack trace will be automatically extracted.</param>
		[DefaultOverload]
		public static void Error(string message, Exception exception)
		{
			Instance._client.Error(message, exception);
		}
		/// <summary>
		/// Call this method to automatically log error exceptions.
		/// </summary>
		/// <param name="message">The error message.</param>
		/// <param name="exception">An exception that accompanies the error.
		/// The exception's data and stack trace will be automatically extracted.</param>
		/// <param name="state">A state object containing additional diagnostic
		/// information which will be serialized into the message's logging data.</param>
		public static void Error(string message, Exception exception, IDictionary<string, string> state)
		{
			Instance._client.Error(message, exception, state);
		}

		/// <summary>
		/// Call this method to automatically log errors that caused the system to crash or shut down.
		/// </summary>
		/// <param name="message">The debug message.</param>
		public static void Fatal(string message)
		{
			Instance._client.Fatal(message);
		}
		/// <summary>
		/// Call this method to automatically log errors that caused the system to crash or shut down.
		/// </summary>
		/// <param name="message">The debug message.</param>
		/// <param name="state">A state object containing additional diagnostic
		/// information which will be serialized into the message's logging data.</param>
		public static void Fatal(string message, IDictionary<string, string> state)
		{
			Instance._client.Fatal(message, state);
		}
		/// <summary>
		/// Call this method to automatically log errors that caused the system to crash or shut down.
		/// </summary>
		/// <param name="message">The error message.</param>
		/// <param name="exception">An exception that accompanies the error.
		/// The exception's data and stack trace will be automatically extracted.</param>
		[DefaultOverload]
		public static void Fatal(string message, Exception exception)
		{
			Instance._client.Fatal(message, exception);
		}
		/// <summary>
		/// Call this method to automatically log errors that caused the system to crash or shut down.
		/// </summary>
		/// <param name="message">The error message.</param>
		/// <param name="exception">An exception that accompanies the error.
		/// The exception's data and stack trace will be automatically extracted.</param>
		/// <param name="state">A state object containing additional diagnostic
		/// information which will be serialized into the message's logging data.</param>
		public static void Fatal(string message, Exception exception, IDictionary<string, string> state)
		{
			Instance._client.Fatal(message, exception, state);
		}

		/// <summary>
		/// Call this method to manually log exceptions.
		/// </summary>
		/// <param name="log">Contains information related to the log.</param>
		public static void Log(MKLog log)
		{
			Instance._client.Log(log);
		}
		
		/// <summary>
		/// Hook this into a single page to automatically recognize the user is on a new page.
		/// </summary>
		/// <param name="page">Name of this page</param>
		public static void EnterPage(string page)
		{
			Instance._client.EnterPage(page);
		}

		/// <summary>
		/// Hook this into a single page to automatically recognize when a user leaves a page.
		/// </summary>
		/// <param name="page">Name of the page being exited.</param>
		public static void ExitPage(string page)
		{
			Instance._client.ExitPage(page);
		}

		/// <summary>
		/// Hook this into any page to be notified of orientation changes.
		/// </summary>
		/// <param name="page">The name of the current page.</param>
		/// <param name="orientation">The orientation to change to.</param>
		public static void OrientationChanged(string page, DeviceOrientation orientation)
		{
			Instance._client.OrientationChanged(page, orientation);
		}

		/// <summary>
		/// Send a session event, accepting no parameters.
		/// </summary>
		/// <param name="eventName">The event name to be sent.</param>
		[DefaultOverload]
		public static void SessionEvent(string eventName)
		{
			Instance._client.SessionEvent(eventName);
		}
		/// <summary>
		/// Send a session event, accepting no parameters.
		/// </summary>
		/// <param name="eventName">The event name to be sent.</param>
		/// <param name="parameters">Parameters associated with the Session Event.</param>
		public static void SessionEvent(string eventName, IDictionary<string, string> parameters)
		{
			Instance._client.SessionEvent(eventName, parameters);
		}

		/// <summary>
		/// Call this optional method to report last-chance exceptions.
		/// </summary>
		/// <param name="log">Contains last-chance exception information.</param>
		[DefaultOverload]
		public static void LogLastChanceException(MKLog log)
		{
			// A null log is ignored.
			if(log != null)
			{
				try
				{
					// A null or whitespace ExceptionType is stored as "Exception", for example "
					// " becomes "Exception". Message and stack trace are kept as given.
					var exRecord = new LastChanceExceptionRecord
					{
						ExceptionType = !string.IsNullOrWhiteSpace(log.ExceptionType) ? log.ExceptionType : "Exception",
						Message = log.ErrorMessage,
						StackTrace = log.ErrorStackTrace
					};

					Instance._client.SaveLastChanceException(exRecord);
				}
				catch (Exception ex)
				{
					InternalErrorLogging.LoggingManager.Instance.LogError("Unable to log last-chance exception", ex, log);
				}
			}
		}

		/// <summary>
		/// Trace a diagnostic event that will be sent to WelneVio and attached to all user records and sessions embodying the event.
		/// </summary>
		/// <param name="message">The debug message</param>
		/// <param name="state">The state data attached to the diagnostic event.</param>
		public static void Trace(string message, PropertySet state)
		{
			Instance._client.Trace(message, state);
		}
		/// <summary>
		/// Trace a diagnostic event that will be sent to WelneVio and attached to all user records and sessions embodying the event.
		/// </summary>
		/// <param name="message">The debug message</param>
		/// <param name="exception">Exception associated with trace.</param>
		/// <param name="state">The state data attached to the diagnostic event.</param>
		[DefaultOverload]
		public static void Trace(string message, Exception exception, PropertySet state)
		{
			Instance._client.Trace(message, exception, state);
		}
		/// <summary>
		/// Send a diagnostic event that will be sent to WelneVio and attached to all user records and sessions embodying the event.
		/// </summary>
		/// <param name="message">The info message</param>
		/// <param name="state">The state data attached to the diagnostic event.</param>
		public static void Info(string message, PropertySet state)
		{
			Instance._client.Info(message, state);
		}

		/// <summary>
		/// Send a diagnostic event that will be sent to WelneVio and attached to all user records and sessions embodying the event.
		/// </summary>
		/// <param name="message">The info message</param>
		/// <param name="exception">Exception associated with info.</param>
		/// <param name="state">The state data attached to the diagnostic event.</param>
		[DefaultOverload]
		public static void Info(string message, Exception exception, PropertySet state)
		{
			Instance._client.Info(message, exception, state);
		}
		/// <summary>
		/// Send a diagnostic event that will be sent to WelneVio and attached to all user records and sessions embodying the event.
		/// </summary>
		/// <param name="message">The debug message</param>
		/// <param name="state">The state data attached to the diagnostic event.</param>
		public static void Debug(string message, PropertySet state)
		{
			Instance._client.Debug(message, state);
		}

		/// <summary>
		/// Send a diagnostic event that will be sent to WelneVio and attached to all user records and sessions embodying the event.
		/// </summary>
		/// <param name="message">The debug message</param>
		/// <param name="exception">Exception associated with debug.</param>
		/// <param name="state">The state data attached to the diagnostic event.</param>
		[DefaultOverload]
		public static void Debug(string message, Exception exception, PropertySet state)
		{
			Instance._client.Debug(message, exception, state);
		}

		/// <summary>
		/// Send a diagnostic event that will be sent to WelneVio and attached to all user records and sessions embodying the event.
		/// </summary>
		/// <param name="message">The error message</param>
		/// <param name="state">The state data attached to the diagnostic event.</param>
		public static void Error(string message, PropertySet state)
		{
			Instance._client.Error(message, state);
		}

		/// <summary>
		/// Send a diagnostic event that will be sent to WelneVio and attached to all user records and sessions embodying the event.
		/// </summary>
		/// <param name="message">The error message</param>
		/// <param name="exception">Exception associated with error.</param>
		/// <param name="state">The state data attached to the diagnostic event.</param>
		[DefaultOverload]
		public static void Error(string message, Exception exception, PropertySet state)
		{
			Instance._client.Error(message, exception, state);
		}

		/// <summary>
		/// Send a diagnostic event that will be sent to WelneVio and attached to all user records and sessions embodying the event.
		/// </summary>
		/// <param name="message">The fatal message</param>
		/// <param name="state">The state data attached to the diagnostic event.</param>
		public static void Fatal(string message, PropertySet state)
		{
			Instance._client.Fatal(message, state);
		}

		/// <summary>
		/// Send a diagnostic event that will be sent to WelneVio and attached to all user records and sessions embodying the event.
		/// </summary>
		/// <param name="message">The fatal message</param>
		/// <param name="exception">Exception associated with fatal.</param>
		/// <param name="state">The state data attached to the diagnostic event.</param>
		[DefaultOverload]
		public static void Fatal(string message, Exception exception, PropertySet state)
		{
			Instance._client.Fatal(message, exception, state);
		}

		/// <summary>
		/// Send a session event, accepting a parameters object.
		/// 
		/// Analytics for arbitrary events.
		/// </summary>
		/// <param name="eventName">The event name to be sent.</param>
		/// <param name="parameters">Parameters associated with the Session Event.</param>
		[DefaultOverload]
		public static void SessionEvent(string eventName, PropertySet parameters)
		{
			Instance._client.SessionEvent(eventName, parameters);
		}

		/// <summary>
		/// Call this optional method to report last-chance exceptions.
		/// </summary>
		/// <param name="args">Eventargs for exceptions raised in Application level.</param>
		
		internal static void LogLastChanceExceptionInternal(Windows.UI.Xaml.UnhandledExceptionEventArgs args)
		{
			// Null args are ignored.
			if (args != null)
			{
				try
				{
					// When the mapped exception has no stack trace, the event's Message is stored
					// in its place.
					var mkException = args.Exception.MapException();
					var exRecord = new LastChanceExceptionRecord
					{
						ExceptionType = mkException.ErrorType,
						Message = mkException.ErrorMessage,
						StackTrace = mkException.StackTrace ?? args.Message
					};
					Instance._client.SaveLastChanceException(exRecord);
				}
				catch (Exception ex)
				{
					InternalErrorLogging.LoggingManager.Instance.LogError("Unable to record last chance exception on WinRT", ex, args);
				}
			}
		}

		/// <summary>
		/// Call this method to automatically track view changes inside of a Frame container.
		/// </summary>
		/// <param name="frame">Frame object in which navigation events should be registered to automatically log and signal view changes.</param>
		public static void RegisterNavigationFrame(Frame frame)
		{
			try
			{
				if (frame == null)
					return;

				// Navigated does not fire for the page already shown, so it is entered here.
				if (frame.Content != null)
				{
					Instance._client.EnterPage(frame.Content.GetType().Name);
				}

				// The handler is never removed. Registering the same frame twice reports each
				// navigation twice.
				frame.Navigated += delegate (object sender, Windows.UI.Xaml.Navigation.NavigationEventArgs args)
				{
					var mode = args.NavigationMode;
					// Only New, Back and Forward count. Refresh and any other mode do not record a
					// page change.
					if (mode == Windows.UI.Xaml.Navigation.NavigationMode.New
						|| mode == Windows.UI.Xaml.Navigation.NavigationMode.Back
						|| mode == Windows.UI.Xaml.Navigation.NavigationMode.Forward)
					{
						if (args.Content != null)
						{
							string page = args.Content.GetType().Name;

							// The exit must come before the enter, since it names the page that
							// was current before this navigation.
							Instance._client.ExitPage(BackingStore.CurrentPageName);
							Instance._client.EnterPage(page);
						}
					}

				};
			}
			catch (Exception ex)
			{
				InternalErrorLogging.LoggingManager.Instance.LogError("Unable to listen to changes in NavigationFrame on WinRT", ex);
			}
		}

		/// <summary>
		/// Used internally.
		/// Auto-listen to network connectivity changes. Platform-specific code that
		/// emits network connectivity change events will go here.
		/// </summary>
		internal void ListenToConnectivityChanges()
		{
			try
			{
				// The handler lives on the network manager, so it exists only when the pipeline
				// was built.
				Windows.Networking.Connectivity.NetworkInformation.NetworkStatusChanged += _instance._networkManager.OnNetworkConnectionChanged;
			}
			catch (Exception ex)
			{
				InternalErrorLogging.LoggingManager.Instance.LogError("Error while listening to network connectivity change events in WinRT", ex);
			}
		}

		/// <summary>
		/// Used internally.
		/// Responsible for automatically listening to any orientation changes that occur
		/// on the device. Must be called when you are on the UI thread.
		/// </summary>
		internal void ListenToDeviceOrientationChanges()
		{
			try
			{
				// Errors inside the handler are logged there, so a failure on one orientation
				// change does not escape into the display event.
				Windows.Graphics.Display.DisplayProperties.OrientationChanged += delegate (object s)
				{
					try
					{
						var currentPage = DataProviders.Instance.NavigationDataFactory.GetCurrentPageName();
						// Landscape maps to LandscapeRight, LandscapeFlipped to LandscapeLeft,
						// PortraitFlipped to UpsideDown. Any other value, including None, maps to
						// None.
						switch (Windows.Graphics.Display.DisplayProperties.CurrentOrientation)
						{
							case (Windows.Graphics.Display.DisplayOrientations.Landscape):
								Instance._client.OrientationChanged(currentPage, WelneVio.DeviceOrientation.LandscapeRight);
								break;
							case (Windows.Graphics.Display.DisplayOrientations.LandscapeFlipped):
								Instance._client.OrientationChanged(currentPage, WelneVio.DeviceOrientation.LandscapeLeft);
								break;
							case (Windows.Graphics.Display.DisplayOrientations.Portrait):
								Instance._client.OrientationChanged(currentPage, WelneVio.DeviceOrientation.Portrait);
								break;
							case (Windows.Graphics.Display.DisplayOrientations.PortraitFlipped):
								Instance._client.OrientationChanged(currentPage, WelneVio.DeviceOrientation.UpsideDown);
								break;
							default:
								Instance._client.OrientationChanged(currentPage, WelneVio.DeviceOrientation.None);
								break;
						}
					}
					catch (Exception ex)
					{
						InternalErrorLogging.LoggingManager.Instance.LogError("Error while listening to orientation change events in WinRT", ex);
					}
				};
			}
			catch (Exception ex)
			{
				InternalErrorLogging.LoggingManager.Instance.LogError("Error while attempting to setup orientation change events in WinRT", ex);
			}

		}

		/// <summary>
		/// Used internally.
		/// Responsible for listening to all resume-suspend application events automatically. 
		/// Called on the UI thread.
		/// </summary>
		internal void ListenToResumeSuspendChanges()
		{
			try
			{

				// AnalyticClientInstance also calls Suspend and Resume from its own hooks.
				// ChangeSuspended lets only the first hook act on each transition.
				Windows.ApplicationModel.Core.CoreApplication.Resuming += OnResumeInternal;
				Windows.ApplicationModel.Core.CoreApplication.Suspending += OnSuspendingInternal;
				// AppExit is recorded before the session ends.
				Windows.ApplicationModel.Core.CoreApplication.Exiting += (sender, o) =>
				{
					Instance._client.AppExit();
					Instance._client.EndSession();
				};

				// Without a XAML Application, unhandled exceptions are not hooked.
				if (Windows.UI.Xaml.Application.Current != null)
				{
					var app = Windows.UI.Xaml.Application.Current;
					app.UnhandledException += delegate (object sender, Windows.UI.Xaml.UnhandledExceptionEventArgs args)
					{
						LogLastChanceExceptionInternal(args);
					};
				}
			}
			catch (Exception ex)
			{
				InternalErrorLogging.LoggingManager.Instance.LogError("Error binding to Application events for WinRT", ex);
			}

		}
		private void OnResumeInternal(object sender, object o)
		{
			ResumeInternal();
		}

		private async void OnSuspendingInternal(object sender, Windows.ApplicationModel.SuspendingEventArgs suspendingEventArgs)
		{
			// The deferral keeps the app running until the queues are saved.
			var deferral = suspendingEventArgs.SuspendingOperation.GetDeferral();
			await SuspendInternal();
			deferral.Complete();
		}

		private static void ResumeInternal()
		{
			// The null check comes first so that, with no pipeline, the suspended flag is left
			// unchanged.
			if (Instance._networkManager == null || !ChangeSuspended(false))
				return;

			// Start a new session if the app has been inactive for too long
			if (!TimeActivated.HasValue
				|| DataProviders.Instance.DateTimeFactory.GetUtcDateTime() - TimeActivated.Value > Constants.MaxAppInActiveTime.Ticks)
			{
				Instance._client.StartSession();
				TimeActivated = DataProviders.Instance.DateTimeFactory.GetUtcDateTime();
			}
			Instance._client.AppResume();
			Instance._networkManager.Start();
			// Persistence was stopped on suspend and is restarted here.
			PersistenceManager.Instance.Start();
		}

		private async Task SuspendInternal()
		{
			// A second suspend with no resume in between does nothing.
			if (Instance._networkManager == null || !ChangeSuspended(true))
				return;

			// These run before SaveState, so anything they queue can be part of what is written to
			// disk.
			Instance._client.AppSuspend();
			Instance._client.EndSession();
			await SaveState();
			// Stopped only after the save has finished.
			PersistenceManager.Instance.Stop();
		}

		/// <summary>
		/// Suspends the pipeline once for each suspend of the app, whichever hook sees it first; nothing while no pipeline runs.
		/// The task ends once the queues are saved to disk.
		/// </summary>
		internal static Task Suspend()
		{
			// The caller awaits this to hold its deferral until the save ends.
			return Instance.SuspendInternal();
		}

		/// <summary>
		/// Resumes the pipeline once for each resume of the app, whichever hook sees it first; nothing while no pipeline runs.
		/// </summary>
		internal static void Resume()
		{
			ResumeInternal();
		}

		/// <summary>
		/// Records whether the app is suspended; false when it already was in that state.
		/// </summary>
		private static bool ChangeSuspended(bool isSuspended)
		{
			// The lock makes the check and the set one step, so two hooks firing together cannot
			// both return true.
			lock (SuspendLock)
			{
				if (_isSuspended == isSuspended)
					return false;
				_isSuspended = isSuspended;
				return true;
			}
		}

		private void ShutdownInternal()
		{
			SuspendInternal();
			Instance._networkManager.Stop();
		}

		/// <summary>
		/// Used internally.
		/// Listens to events in the current window that we're attached to.
		/// </summary>
		internal async void ListenToCurrentWindowChanges()
		{
			try
			{
				var window = Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow;
				// With no main CoreWindow, activation is not tracked.
				if (window == null)
					return;

				// The Activated handler is attached on the window's own dispatcher thread.
				await window.Dispatcher.RunAsync(
					Windows.UI.Core.CoreDispatcherPriority.Normal, delegate
					{
							window.Activated += delegate (Windows.UI.Core.CoreWindow sender, Windows.UI.Core.WindowActivatedEventArgs e)
							{
								// Deactivation always ends the session. Activation starts a new
								// one only when none was ever started or the last start is older
								// than MaxAppInActiveTime.
								if (e.WindowActivationState == Windows.UI.Core.CoreWindowActivationState.Deactivated)
								{
									Instance._client.EndSession();
								}
								if (e.WindowActivationState == Windows.UI.Core.CoreWindowActivationState.CodeActivated ||
									e.WindowActivationState == Windows.UI.Core.CoreWindowActivationState.PointerActivated)
								{
									// Start a new session if the app has been inactive for too long
									if (!TimeActivated.HasValue || DataProviders.Instance.DateTimeFactory.GetUtcDateTime() - TimeActivated.Value > Constants.MaxAppInActiveTime.Ticks)
									{
										Instance._client.StartSession();
										TimeActivated = DataProviders.Instance.DateTimeFactory.GetUtcDateTime();
									}
								}
							};
					});
			}
			catch (Exception ex)
			{
				InternalErrorLogging.LoggingManager.Instance.LogError("Error binding to current Window changes for WinRT", ex);
			}
		}

	}
}
