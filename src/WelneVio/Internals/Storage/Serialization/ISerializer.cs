namespace WelneVio.Internals.Storage.Serialization
{
    using System.IO;

    /// <summary>
    /// Serializes and Deserializes objects to streams.
    /// </summary>
    internal interface ISerializer<T>
    {
        /// <summary>
        /// Gets the type of the HTTP content.
        /// </summary>
        /// <value>
        /// The type of the HTTP content.
        /// </value>
        string HttpContentType { get; }

        /// <summary>
        /// Serializes the specified object.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="obj">The object.</param>
        void Serialize(Stream stream, T obj);

        /// <summary>
        /// Deserializes the specified stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        T Deserialize(Stream stream);
    }
}
