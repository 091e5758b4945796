/*
 * Settable snapshot of the app's store listing: name, description, formatted price, age rating,
 * current market and per-product listings. Create copies the scalar values from the store object,
 * then maps each product listing through ProductListing.Create under its original key.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelneVio.Internals.DataProviders
{
    internal sealed class ListingInformation
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string FormattedPrice { get; set; }

        public uint AgeRating { get; set; }

        public string CurrentMarket { get; set; }

        public Dictionary<string, ProductListing> ProductListings { get; set; }

        /// <summary>
        /// A null source throws NullReferenceException on the first property read, before any
        /// result exists.
        /// </summary>
        public static ListingInformation Create(Windows.ApplicationModel.Store.ListingInformation source)
        {
            var listingInformation = new ListingInformation
            {
                AgeRating = source.AgeRating,
                CurrentMarket = source.CurrentMarket,
                Description = source.Description,
                FormattedPrice = source.FormattedPrice,
                Name = source.Name
            };

            var productListings = source.ProductListings.ToDictionary(key => key.Key, value => ProductListing.Create(value.Value));
            listingInformation.ProductListings = productListings;
            return listingInformation;
        }

        public static ListingInformation Create(ListingInformation clone)
        {
            return clone;
        }
    }
}
