/*
 * Five levels whose underlying values run from 0 for Trace to 4 for Critical.
 */
namespace WelneVio.Models.Enums
{
    using System.Runtime.Serialization;

    [DataContract]
    internal enum MKLogLevel
    {
        Trace,
        Info,
        Debug,
        Error,
        Critical
    }
}
