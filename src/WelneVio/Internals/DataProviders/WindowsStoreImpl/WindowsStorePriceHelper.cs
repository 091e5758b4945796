/*
 * Turns a store's formatted price text into a numeric price plus the ISO currency code of the
 * market's region, for app listings and in-app product listings alike. Null input, or any failure
 * such as an unknown market name, yields null after logging.
 */
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Commerce;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Windows.ApplicationModel.Store;

namespace WelneVio.Internals.DataProviders.WindowsStoreImpl
{
    internal static class WindowsStorePriceHelper
    {
        /// <summary>
        /// Takes the first run of digits with optional dot or comma groups, for example "1.234,56"
        /// out of "1.234,56 €".
        /// </summary>
        internal static readonly Regex PriceSearch = new Regex(@"\d+(?:[.,]\d+)*");

        // A separator followed by exactly three digits groups thousands; any other one is the decimal point.
        internal static readonly Regex ThousandsSeparator = new Regex(@"[.,](?=\d{3}(?!\d))");

        public static PriceInfo GetPrice(this ListingInformation data)
        {
            if (data == null)
                return null;
            return ExtractPriceInfo(data.CurrentMarket, data.FormattedPrice);
        }

        public static PriceInfo GetPrice(this ProductListing data, string market)
        {
            if (data == null)
                return null;
            return ExtractPriceInfo(market, data.FormattedPrice);
        }

        internal static PriceInfo ExtractPriceInfo(string market, string formattedPrice)
        {
            //Have to have both to pull this off.
            if (market == null
                || formattedPrice == null)
                return null;

            try
            {
                // RegionInfo throws for a market name it does not recognise, and the catch below
                // turns that into a logged null.
                var regionInfo = new RegionInfo(market);
                var match = PriceSearch.Match(formattedPrice);
                if (match.Success)
                {
                    // Thousands separators are removed first, then a remaining comma becomes the
                    // decimal point. So "1.234,56" becomes "1234,56" and then 1234.56, "1,000"
                    // becomes 1000, and "0,99" keeps its comma and parses as 0.99.
                    return new PriceInfo
                    {
                        Price = Double.Parse(ThousandsSeparator.Replace(match.Value, string.Empty).Replace(',', '.'), CultureInfo.InvariantCulture),
                        CurrencyCode = regionInfo.ISOCurrencySymbol
                    };
                }

                //If the Match was not successful, we know the price is $0.00
                return new PriceInfo {CurrencyCode = regionInfo.ISOCurrencySymbol, Price = 0};
            }
            catch (Exception e)
            {
                LoggingManager.Instance.LogError(string.Format("Unable to parse pricing information for WinRT. Market: {0} FormattedPrice {1}",
                        market,
                        formattedPrice),
                    e);
            }

            return null;
        }
    }
}
