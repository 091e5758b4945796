/*
 * Settable snapshot of one product's store listing, holding its id, name and formatted price;
 * ListingInformation.Create builds one per entry of the store's product-listing map.
 */
namespace WelneVio.Internals.DataProviders
{
    internal sealed class ProductListing
    {
        public string ProductId { get; set; }

        public string Name { get; set; }

        public string FormattedPrice { get; set; }

        /// <summary>
        /// The price stays the store's preformatted string, so no currency parsing happens here.
        /// </summary>
        internal static ProductListing Create(Windows.ApplicationModel.Store.ProductListing source)
        {
            ProductListing output = new ProductListing
            {
                ProductId = source.ProductId,
                Name = source.Name,
                FormattedPrice = source.FormattedPrice
            };
            return output;
        }

        internal static ProductListing Create(ProductListing clone)
        {
            return clone;
        }
    }
}
