using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelneVio.Clients
{
    partial interface IAsyncClient
    {
        #region ICommerceApi members

        /// <summary>
        /// Track a single item associated with a transaction.
        /// </summary>
        /// <param name="orderId">Transaction ID associated with item.</param>
        /// <param name="itemCode">Item SKU.</param>
        /// <param name="category">Category (or type) of the item.</param>
        /// <param name="totalCharged">Currency amount for this item.</param>
        /// <param name="quantity">Item quantity.</param>
        /// <returns>A task that represents the operation.</returns>
        Task PurchaseAsync(string orderId, string itemCode, string category, decimal totalCharged, int quantity);

        /// <summary>
        /// Track a single item associated with a transaction.
        /// </summary>
        /// <param name="orderId">Transaction ID associated with item.</param>
        /// <param name="itemCode">Item SKU.</param>
        /// <param name="category">Category (or type) of the item.</param>
        /// <param name="totalCharged">Currency amount for this item.</param>
        /// <param name="quantity">Item quantity.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        Task PurchaseAsync(string orderId, string itemCode, string category, decimal totalCharged, int quantity, IDictionary<string, string> state);

        /// <summary>
        /// Track an entire transaction with no associated list of items.
        /// </summary>
        /// <param name="orderId">Transaction ID.</param>
        /// <param name="affiliation">Sometimes this is a store ID.</param>
        /// <param name="totalCharged">Currency amount for transaction.</param>
        /// <param name="tax">Currency amount for taxes.</param>
        /// <param name="shipping">Currency amount for sales.</param>
        /// <returns>A task that represents the operation.</returns>
        Task PurchaseAsync(string orderId, string affiliation, decimal totalCharged, decimal tax, decimal shipping);

        /// <summary>
        /// Track an entire transaction with no associated list of items.
        /// </summary>
        /// <param name="orderId">Transaction ID.</param>
        /// <param name="affiliation">Sometimes this is a store ID.</param>
        /// <param name="totalCharged">Currency amount for transaction.</param>
        /// <param name="tax">Currency amount for taxes.</param>
        /// <param name="shipping">Currency amount for sales.</param>
        /// <param name="state">Option dictionary which can contain extra details.</param>
        /// <returns>A task that represents the operation.</returns>
        Task PurchaseAsync(string orderId, string affiliation, decimal totalCharged, decimal tax, decimal shipping, IDictionary<string, string> state);

        #endregion
    }
}
