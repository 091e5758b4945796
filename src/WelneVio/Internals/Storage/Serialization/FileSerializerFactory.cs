/*
 * Builds serializers for T on demand; every strategy yields a JSON serializer wrapping a
 * DataContractJsonSerializer with a fixed date format, known types and optional type hints.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using WelneVio.Models;

namespace WelneVio.Internals.Storage.Serialization
{
    /// <summary>
    /// Simple abstraction to allow us to switch between <see cref="ISerializer{T}"/> implementations at runtime.
    /// </summary>
    internal static class FileSerializerFactory
    {
        public static ISerializer<T> GetJsonSerializer<T>(bool includeTypeHints = false)
        {
            // Each call builds a new serializer with fresh settings, so nothing is cached between
            // calls.
            return new JsonSerializer<T>(
                new DataContractJsonSerializer(typeof (T), GetJsonSerializerSettings(includeTypeHints)));
        }

        public static ISerializer<T> GetSerializer<T>(SerializationStrategy serializationStrategy = SerializationStrategy.Json, bool includeTypeHints = false)
        {
            switch (serializationStrategy)
            {
                case SerializationStrategy.Json:
                    return GetJsonSerializer<T>(includeTypeHints);
                // Any other strategy falls back to JSON and ignores includeTypeHints, so that path
                // never emits type hints.
                default:
                    return GetJsonSerializer<T>();
            }
        }

        /// <summary>
        /// AsNeeded writes type information only where a runtime type differs from the declared
        /// one; Never suppresses it.
        /// </summary>
        private static DataContractJsonSerializerSettings GetJsonSerializerSettings(bool includeTypeHints = false)
        {
            // The date pattern has no fraction or offset, so dates are written without sub-second
            // precision or time zone.
            return new DataContractJsonSerializerSettings
            {
                DateTimeFormat = new DateTimeFormat("yyyy'-'MM'-'dd'T'HH':'mm':'ss"),
                KnownTypes = KnownTypes,
                EmitTypeInformation = includeTypeHints ? EmitTypeInformation.AsNeeded : EmitTypeInformation.Never,
            };
        }

        private static IEnumerable<Type> KnownTypes
        {
            get
            {
                // A new array on every read, letting these types deserialize where only a base
                // type is declared.
                return new[]
                {
                    typeof (NewSession),
                    typeof (NewSessionEvent),
                    typeof (SessionEnd),
                    typeof (NewCommercialTransaction),
                    typeof (NewLogMessage),
                    typeof (NewOptOut)
                };
            }
        }
    }
}
