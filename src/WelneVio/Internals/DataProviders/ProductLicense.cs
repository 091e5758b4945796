/*
 * Settable snapshot of one product's store license, filled by Create from the store object and
 * used as the value type in LicenseInformation.ProductLicenses.
 */
using System;

namespace WelneVio.Internals.DataProviders
{
    internal sealed class ProductLicense
    {
        public string ProductId { get; set; }

        public bool IsActive { get; set; }

        public bool IsConsumable { get; set; }

        public DateTimeOffset ExpirationDate { get; set; }

        /// <summary>
        /// Called once per entry of the store's product-license map, and reads each property of
        /// source once.
        /// </summary>
        public static ProductLicense Create(Windows.ApplicationModel.Store.ProductLicense source)
        {
            var output = new ProductLicense
            {
                ExpirationDate = source.ExpirationDate,
                IsActive = source.IsActive,
                ProductId = source.ProductId
            };
            return output;
        }

        public static ProductLicense Create(ProductLicense clone)
        {
            return clone;
        }
    }
}
