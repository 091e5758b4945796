/*
 * Kinds of commerce event, with Other for anything outside the three named kinds.
 */
namespace WelneVio.Models.Enums
{
    using System.Runtime.Serialization;

    [DataContract]
    internal enum CommerceType
    {
        InAppPurchase,
        Trial,
        Subscription,
        Other
    }
}
