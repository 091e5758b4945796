using System.Collections.Generic;
using System.Linq;
using Windows.Foundation.Collections;

namespace WelneVio.Internals
{
    static class PropertySetExtensions
    {
        /// <summary>
        /// Converts a <see cref="PropertySet"/> to a string dictionary
        /// </summary>
        /// <param name="ps">The property set that needs to be converted</param>
        public static IDictionary<string, string> ToStringDictionary(this PropertySet ps)
        {
            if(ps == null) return null;

            // A null set gives null, not an empty dictionary. Null values stay null and do not
            // become empty strings.
            return ps.ToDictionary(x => x.Key, x => x.Value == null ? null : x.Value.ToString());
        }
    }
}
