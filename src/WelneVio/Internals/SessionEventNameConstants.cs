/*
 * Gathers the fixed strings used as session event names and metadata keys, split into nested
 * static classes by area. Every value is spelled exactly like its constant's identifier, and the
 * two stay in step only if both are edited together. Because the outer class is internal, these
 * public members are still reachable only within this assembly.
 */
namespace WelneVio.Internals
{
    static internal class SessionEventNameConstants
    {
        /// <summary>
        /// Holds three groups of six, one each for in-app purchases, trials and subscriptions,
        /// which are the first three CommerceType values; Other has no group. The names do not
        /// share one pattern, for example InAppPurchaseSelected beside
        /// TrialConversionOfferSelected, and TrialExpired beside SubscriptionExpired. Refer to the
        /// constants instead of composing names from a prefix and a suffix.
        /// </summary>
        public static class CommerceEvents
        {
            public const string InAppPurchaseOfferShown = "InAppPurchaseOfferShown";
            public const string InAppPurchaseOfferDismissed = "InAppPurchaseOfferDismissed";
            public const string InAppPurchaseSelected = "InAppPurchaseSelected";
            public const string InAppPurchaseComplete = "InAppPurchaseComplete";
            public const string InAppPurchaseCancelled = "InAppPurchaseCancelled";
            public const string InAppPurchaseExpired = "InAppPurchaseExpired";

            public const string TrialConversionOfferShown = "TrialConversionOfferShown";
            public const string TrialConversionOfferDismissed = "TrialConversionOfferDismissed";
            public const string TrialConversionOfferSelected = "TrialConversionOfferSelected";
            public const string TrialConversionComplete = "TrialConversionComplete";
            public const string TrialConversionCancelled = "TrialConversionCancelled";
            public const string TrialExpired = "TrialExpired";

            public const string SubscriptionOfferShown = "SubscriptionOfferShown";
            public const string SubscriptionOfferDismissed = "SubscriptionOfferDismissed";
            public const string SubscriptionOfferSelected = "SubscriptionOfferSelected";
            public const string SubscriptionPurchaseComplete = "SubscriptionPurchaseComplete";
            public const string SubscriptionPurchaseCancelled = "SubscriptionPurchaseCancelled";
            public const string SubscriptionExpired = "SubscriptionExpired";
        }
        /// <summary>
        /// Covers search, sharing in both directions, sending to a device, and input field and form
        /// actions; share and receive each have start, complete and cancel events.
        /// </summary>
        public static class InteractionEvents
        {
            public const string SearchRequested = "SearchRequested";

            public const string ShareContentStart = "ShareContentStart";
            public const string ShareContentComplete = "ShareContentComplete";
            public const string ShareContentCancel = "ShareContentCancel";

            public const string ReceiveSharedContentStart = "ReceiveSharedContentStart";
            public const string ReceiveSharedContentComplete = "ReceiveSharedContentComplete";
            public const string ReceiveSharedContentCancel = "ReceiveSharedContentCancel";

            public const string SendContentToDevice = "SendContentToDevice";

            public const string InputFieldSelected = "InputFieldSelected";
            public const string InputFieldUnselected = "InputFieldUnselected";
            public const string InputFieldTextEntered = "InputFieldTextEntered";

            public const string InputFormSubmitted = "InputFormSubmitted";
        }
        /// <summary>
        /// These four values match the four lifecycle methods of IAsyncSessionApi one for one.
        /// </summary>
        public static class LifeCycleEvents
        {
            public const string AppStart = "AppStart";
            public const string AppSuspend = "AppSuspend";
            public const string AppExit = "AppExit";
            public const string AppResume = "AppResume";
        }
        /// <summary>
        /// Holds keys rather than event names, covering search terms, orientation, input fields and
        /// forms, purchase details, market and app identity.
        /// </summary>
        public static class MetaDataKeys
        {
            public const string SearchTerm = "SearchTerm";
            public const string Orientation = "Orientation";
            public const string InputField = "InputField";
            public const string InputForm = "InputForm";
            public const string InAppPurchaseId = "InAppPurchaseId";
            public const string InAppPurchaseName = "InAppPurchaseName";
            public const string Price = "Price";
            public const string Currency = "Currency";
            public const string CurrentMarket = "CurrentMarket";
            public const string AppStoreId = "AppStoreId";
            public const string AppName = "AppName";
            public const string CommerceEngine = "CommerceEngine";
        }
        /// <summary>
        /// PageEnter, PageExit and OrientationChanged share names with the page and orientation
        /// calls of IAsyncSessionApi, while ContentViewed has no counterpart there.
        /// </summary>
        public static class NavigationEvents
        {
            public const string PageEnter = "PageEnter";
            public const string PageExit = "PageExit";
            public const string OrientationChanged = "OrientationChanged";
            public const string ContentViewed = "ContentViewed";
        }
    }
}
