namespace WelneVio
{
    /// <summary>
    /// Describes a completed in-app purchase.
    /// </summary>
    public sealed class InAppPurchase
    {
        /// <summary>
        /// The store's id of the product.
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// The product's name.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// The price paid.
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// The ISO currency symbol of the price.
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// The two-letter ISO region of the store's market.
        /// </summary>
        public string CurrentMarket { get; set; }

        /// <summary>
        /// The store that sold the product.
        /// </summary>
        public string CommerceEngine { get; set; }
    }
}
