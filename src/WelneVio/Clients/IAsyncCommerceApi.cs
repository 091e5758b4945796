using System.Threading.Tasks;

namespace WelneVio.Clients
{
    /// <summary>
    /// Asynchronous API for commerce data
    /// </summary>
    internal interface IAsyncCommerceApi
    {
        /// <summary>
        /// Task-returning counterpart of ICommerceApi.InAppPurchaseComplete.
        /// </summary>
        Task InAppPurchaseCompleteAsync(InAppPurchase purchase);

        /// <summary>
        /// Task-returning counterpart of ICommerceApi.TrialConversionComplete.
        /// </summary>
        Task TrialConversionCompleteAsync(TrialConversion purchase);
    }
}
