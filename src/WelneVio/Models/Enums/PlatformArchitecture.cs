/*
 * Processor architectures, with Unknown as the value 0 and so the default.
 */
namespace WelneVio.Models.Enums
{
    using System.Runtime.Serialization;

    [DataContract]
    internal enum PlatformArchitecture
    {
        Unknown,
        X86,
        X64,
        Arm 
    }
}
