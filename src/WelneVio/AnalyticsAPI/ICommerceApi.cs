using System.Linq;

namespace WelneVio
{
    /// <summary>
    /// API designed to track commerce events (in-app purchases, conversions from trial to upgrade, etc).
    /// </summary>
    internal interface ICommerceApi
    {
        
        /// <summary>
        /// Reached from AnalyticClient.InAppPurchaseComplete through the active instance.
        /// </summary>
        void InAppPurchaseComplete(InAppPurchase purchase);

        
        /// <summary>
        /// Reached the same way from AnalyticClient.TrialConversionComplete.
        /// </summary>
        void TrialConversionComplete(TrialConversion purchase);
    }
}
