/*
 * A data-contract enum that distinguishes trial, purchased and developer licenses.
 */
namespace WelneVio.Models.Common
{
    using System.Runtime.Serialization;

    [DataContract]
    internal enum LicenseType
    {
        Trial,
        Purchased,
        Developer
    }
}
