// Stand-in for the Windows Runtime (Windows.ApplicationModel.Store): not the store; it answers as for an unpaid app the store has not published or listed.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Windows.ApplicationModel.Store
{
    public delegate void LicenseChangedEventHandler();

    public sealed class ProductLicense
    {
        internal ProductLicense()
        {
        }

        public string ProductId { get; }
        public bool IsActive { get; }
        public DateTimeOffset ExpirationDate { get; }
    }

    public sealed class ProductListing
    {
        internal ProductListing()
        {
        }

        public string ProductId { get; }
        public string Name { get; }
        public string FormattedPrice { get; }
    }

    public sealed class ListingInformation
    {
        internal ListingInformation()
        {
        }

        public string Name { get; }
        public string Description { get; }
        public string FormattedPrice { get; }
        public uint AgeRating { get; }
        public string CurrentMarket { get; }
        public IReadOnlyDictionary<string, ProductListing> ProductListings { get; }
    }

    /// <summary>Unpaid: an active trial that does not expire, with no product licences.</summary>
    public sealed class LicenseInformation
    {
        internal LicenseInformation()
        {
        }

        public bool IsActive { get; private set; } = true;
        public bool IsTrial { get; private set; } = true;
        public DateTimeOffset ExpirationDate { get; private set; } = DateTimeOffset.MaxValue;
        public IReadOnlyDictionary<string, ProductLicense> ProductLicenses { get; } = new Dictionary<string, ProductLicense>();

        internal void Set(bool isActive, bool isTrial, DateTimeOffset expirationDate)
        {
            IsActive = isActive;
            IsTrial = isTrial;
            ExpirationDate = expirationDate;
        }
    }

    public static class CurrentApp
    {
        public static LicenseInformation LicenseInformation { get; } = new LicenseInformation();

        /// <summary>An app the store has not published has no id.</summary>
        public static Guid AppId
        {
            get { return Guid.Empty; }
        }

        public static Uri LinkUri
        {
            get { return new Uri("http://apps.microsoft.com/webpdp/app/" + AppId); }
        }

        /// <summary>Fails, as for an app the store does not list.</summary>
        public static Task<ListingInformation> LoadListingInformationAsync()
        {
            return Task.FromException<ListingInformation>(
                new COMException("The app is not listed in the store.", unchecked((int)0x803F6107)));
        }

        /// <summary>Test hook (for a test's own call only): sets the licence.</summary>
        public static void SetLicense(bool isActive, bool isTrial, DateTimeOffset expirationDate)
        {
            LicenseInformation.Set(isActive, isTrial, expirationDate);
        }
    }
}
