/*
 * Stores the opt-out and unsubscribed flags as data-contract members, with a default where both
 * are false.
 */
using WelneVio.Models;

namespace WelneVio.Internals.OptOut
{
    using System.Runtime.Serialization;

    [DataContract]
    class OptOutPreferences : SerializableModel
    {
        [DataMember]
        public bool Unsubscribed { get; set; }
        [DataMember]
        public bool OptOut { get; set; }

        /// <summary>
        /// Each read returns a fresh instance, so changing one result never alters another.
        /// </summary>
        public static OptOutPreferences Default
        {
            get
            {
                return new OptOutPreferences()
                {
                    OptOut = false,
                    Unsubscribed = false
                };
            }
        }
    }
}
