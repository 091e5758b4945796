/*
 * Settable snapshot of a store license: active and trial flags, expiry date, and a map of
 * per-product licenses. Create copies the top-level values, then converts every product license in
 * the store map through ProductLicense.Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel.Store;

namespace WelneVio.Internals.DataProviders
{
    internal sealed class LicenseInformation
    {
        public bool IsActive { get; set; }

        public bool IsTrial { get; set; }

        public DateTimeOffset ExpirationDate { get; set; }

        public Dictionary<string, ProductLicense> ProductLicenses { get; set; }

        public event global::Windows.ApplicationModel.Store.LicenseChangedEventHandler LicenseChanged;

        public static LicenseInformation Create(Windows.ApplicationModel.Store.LicenseInformation source)
        {
            LicenseInformation output = new LicenseInformation
            {
                IsActive = source.IsActive,
                IsTrial = source.IsTrial,
                ExpirationDate = source.ExpirationDate
            };

            // Keys are copied unchanged from the store map, so each key appears once and maps to a
            // new ProductLicense built from its value.
            var productLicenses = source.ProductLicenses.ToDictionary(key => key.Key, value => ProductLicense.Create(value.Value));
            output.ProductLicenses = productLicenses;
            return output;
        }

        public static LicenseInformation Create(LicenseInformation clone)
        {
            return clone;
        }
    }
}
