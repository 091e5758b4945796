namespace WelneVio.Models.Commerce
{
    /// <summary>
    /// Information about a non-free item, such as a commercial in-app purchase or a paid application
    /// </summary>
    internal class PriceInfo
    {
        public double Price { get; set; }

        public string CurrencyCode { get; set; }
    }
}
