/*
 * An IClient implementation that accepts every logging, commerce, session and
 * last-chance-exception call and discards it, keeping no state and sending nothing. The one member
 * with behaviour is ChangeOptOutPreferences, which still passes the user's choice to OptOutManager
 * so the preference is stored even while nothing else is recorded. Any exception from that step
 * goes to LoggingManager's internal logger instead of reaching the caller. No other method reads
 * its arguments, so callers may pass null messages, exceptions, state dictionaries or purchase
 * objects, and may call session methods in any order.
 */
using System;
using System.Collections.Generic;
using Windows.Foundation.Collections;
using WelneVio.Internals.OptOut;
using WelneVio.Models.Exceptions;
using WelneVio.Internals.InternalErrorLogging;

namespace WelneVio.Clients.NoOp
{
    /// <summary>
    /// Sealed, so this do-nothing behaviour cannot be overridden; every IClient member below is
    /// either an empty body or the opt-out forwarder.
    /// </summary>
    internal sealed class NoOpClient : IClient
    {
        #region Public Logging Messages

        /// <summary>
        /// Every overload in this group, across Trace, Info, Debug, Error and Fatal, ignores its
        /// message, exception and state alike, so no formatting or dictionary copying takes place.
        /// </summary>
        public void Trace(string message) { }

        public void Trace(string message, IDictionary<string, string> state) { }

        public void Trace(string message, Exception exception) { }

        public void Trace(string message, Exception exception, IDictionary<string, string> state) { }

        public void Info(string message) { }

        public void Info(string message, IDictionary<string, string> state) { }

        public void Info(string message, Exception exception) { }

        public void Info(string message, Exception exception, IDictionary<string, string> state) { }

        public void Debug(string message) { }

        public void Debug(string message, IDictionary<string, string> state) { }

        public void Debug(string message, Exception exception) { }

        public void Debug(string message, Exception exception, IDictionary<string, string> state) { }

        public void Error(string message) { }

        public void Error(string message, IDictionary<string, string> state) { }

        public void Error(string message, Exception exception) { }

        public void Error(string message, Exception exception, IDictionary<string, string> state) { }

        public void Fatal(string message) { }

        public void Fatal(string message, IDictionary<string, string> state) { }

        public void Fatal(string message, Exception exception) { }

        public void Fatal(string message, Exception exception, IDictionary<string, string> state) { }

        /// <summary>
        /// A prebuilt MKLog is dropped in the same way as the string-based overloads.
        /// </summary>
        public void Log(MKLog log) { }

        /// <summary>
        /// This client queues nothing, so there is never anything to flush and the call returns at
        /// once.
        /// </summary>
        public void Flush() { }

        /// <summary>
        /// Purchase comes in two shapes: per item (item code, category, total, quantity) and per
        /// order (affiliation, total, tax, shipping). All four overloads discard their values, so a
        /// zero or negative amount raises nothing.
        /// </summary>
        public void Purchase(string orderId, string itemCode, string category, decimal totalCharged, int quantity) { }

        public void Purchase(string orderId, string itemCode, string category, decimal totalCharged, int quantity, IDictionary<string, string> state) { }

        public void Purchase(string orderId, string affiliation, decimal totalCharged, decimal tax, decimal shipping) { }

        public void Purchase(string orderId, string affiliation, decimal totalCharged, decimal tax, decimal shipping, IDictionary<string, string> state) { }

        #endregion

        #region Public Session Messages

        /// <summary>
        /// Lifecycle and session calls keep no session state here, so AppStart, StartSession,
        /// EndSession and the rest need no pairing and may repeat.
        /// </summary>
        public void AppStart() { }

        public void AppSuspend() { }

        public void AppExit() { }

        public void AppResume() { }

        public void StartSession() { }

        public void EndSession() { }

        public void EnterPage(string page) { }

        public void ExitPage(string page) { }

        public void SearchRequested(string page, string query) { }

        public void ShareStarted(string page) { }

        public void ShareCompleted(string page) { }

        public void ShareCancelled(string page) { }

        /// <summary>
        /// Purchase and trial-conversion funnel events are dropped whatever InAppPurchase or
        /// TrialConversion is passed in, including null.
        /// </summary>
        public void InAppPurchaseCancelled(InAppPurchase purchase) { }

        public void InAppPurchaseComplete(InAppPurchase purchase) { }

        public void TrialConversionOfferShown(TrialConversion purchase) { }

        public void TrialConversionOfferDismissed(TrialConversion purchase) { }

        public void TrialConversionOfferSelected(TrialConversion purchase) { }

        public void TrialConversionComplete(TrialConversion purchase) { }

        public void TrialConversionCancelled(TrialConversion purchase) { }

        public void InAppPurchaseOfferShown(InAppPurchase purchase) { }

        public void InAppPurchaseOfferDismissed(InAppPurchase purchase) { }

        public void InAppPurchaseSelected(InAppPurchase purchase) { }

        public void OrientationChanged(string page, DeviceOrientation orientation) { }

        public void InputFieldSelected(string page, string fieldName) { }

        public void InputFieldUnselected(string page, string fieldName) { }

        public void InputFieldTextEntered(string page, string fieldName) { }

        public void InputFormSubmitted(string page, string formName) { }

        public void SessionEvent(string eventName) { }

        public void SessionEvent(string eventName, IDictionary<string, string> parameters) { }

        #endregion

        #region User Preferences

        /// <summary>
        /// The opt-out flag is still saved through OptOutManager, so the user's choice persists
        /// even though everything else is a no-op.
        /// </summary>
        public void ChangeOptOutPreferences(bool optOut)
        {
            try
            {
                OptOutManager.Instance.SetOptOut(optOut);
            }
            catch (Exception ex)
            {
                // The failure is swallowed after being reported, so a storage error never
                // propagates to app code; with LoggingManager's NoOpLogger the report itself is
                // also discarded.
                LoggingManager.Instance.LogError("NoOpClient Error - attempting to save opt-out preferences for user", ex);
            }
        }

        #endregion

        #region Exception Catching Messages

        /// <summary>
        /// No crash records are stored, so ReportLastChanceExceptions below has nothing to send.
        /// </summary>
        public void SaveLastChanceException(LastChanceExceptionRecord lastChanceException)
        {
        }

        public void ReportLastChanceExceptions()
        {
        }

        #endregion

        #region Obsolete

        /// <summary>
        /// The PropertySet overloads in this region mirror the IDictionary ones above and likewise
        /// discard everything.
        /// </summary>
        public void Trace(string message, PropertySet state)
        {
        }

        public void Trace(string message, Exception exception, PropertySet state)
        {
        }

        public void Info(string message, PropertySet state)
        {
        }

        public void Info(string message, Exception exception, PropertySet state)
        {
        }

        public void Debug(string message, PropertySet state)
        {
        }

        public void Debug(string message, Exception exception, PropertySet state)
        {
        }

        public void Error(string message, PropertySet state)
        {
        }

        public void Error(string message, Exception exception, PropertySet state)
        {
        }

        public void Fatal(string message, PropertySet state)
        {
        }

        public void Fatal(string message, Exception exception, PropertySet state)
        {
        }

        public void SessionEvent(string eventName, PropertySet parameters)
        {
        }
        #endregion
    }
}
