/*
 * Categories of session event, with Custom for events outside the named ones.
 */
namespace WelneVio.Models.Enums
{
    using System.Runtime.Serialization;

    [DataContract]
    internal enum SessionEventType
    {
        LifeCycle,
        Navigation,
        Content,
        Commerce,
        Custom
    }
}
