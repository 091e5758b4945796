/*
 * Static front over the store's CurrentApp API. App id and link are passed through unchanged,
 * while license and listing data are converted into this library's own LicenseInformation and
 * ListingInformation types through their Create methods.
 */
using Windows.ApplicationModel.Store;

namespace WelneVio.Internals.DataProviders
{
    internal static class CurrentAppProxy
    {
        public static LicenseInformation LicenseInformation
        {
            get
            {
                // Each get builds a fresh snapshot, so an instance returned earlier does not
                // follow later license changes.
                var licenseInfo = LicenseInformation.Create(CurrentApp.LicenseInformation);
                return licenseInfo;
            }
        }

        public static System.Guid AppId
        {
            get
            {
                return CurrentApp.AppId;
            }
        }

        public static System.Uri LinkUri
        {
            get
            {
                return CurrentApp.LinkUri;
            }
        }

        public static async System.Threading.Tasks.Task<ListingInformation> LoadListingInformationAsync()
        {
            var listingInfo = ListingInformation.Create(await CurrentApp.LoadListingInformationAsync());
            return listingInfo;
        }
    }

}
