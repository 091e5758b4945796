/*
 * Lists the available serialization formats, of which Json is the only member.
 */
namespace WelneVio.Internals.Storage.Serialization
{
    internal enum SerializationStrategy
    {
        Json,
    }
}
