namespace WelneVio
{
    /// <summary>
    /// Describes a completed in-app purchase.
    /// </summary>
    public sealed class InAppPurchase
    {
    }
}
