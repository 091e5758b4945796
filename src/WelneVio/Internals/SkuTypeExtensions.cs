using System;
using WelneVio.Models.Enums;

namespace WelneVio.Internals
{
    /// <summary>
    /// Maps the store's SKU type names to <see cref="CommerceType"/>
    /// </summary>
    internal static class SkuTypeExtensions
    {
        /// <summary>
        /// The <see cref="CommerceType"/> named by the SKU type (case does not matter); <see cref="CommerceType.Other"/> for any other name.
        /// </summary>
        public static CommerceType FromString(string skuType)
        {
            CommerceType commerceType;
            return Enum.TryParse(skuType, true, out commerceType) ? commerceType : CommerceType.Other;
        }
    }
}
