namespace WelneVio.Internals.DataProviders
{
    using System;

    /// <summary>
    /// Used to standardize date and time methods across different windows platforms.
    /// </summary>
    internal interface IDateTimeFactory
    {
        /// <summary>
        /// Gets the date time and UTC offset.
        /// </summary>
        Tuple<long, long> GetDateTimeAndUtcOffset();

        /// <summary>
        /// Gets the date time.
        /// </summary>
        long GetDateTime();

        /// <summary>
        /// Gets the UTC offset.
        /// </summary>
        long GetUtcOffset();
        /// <summary>
        /// UTC counterpart to GetDateTime; the unit and epoch of these long values are set by the
        /// implementation.
        /// </summary>
        long GetUtcDateTime();
    }
}
