using WelneVio.Models.Exceptions;

namespace WelneVio
{
    /// <summary>
    /// Exposes API's for communicating with WelneVio's catalog service
    /// for logging, page visit analysis (sessions), and error
    /// handling.
    /// </summary>
    internal partial interface IClient : ILoggingApi, ISessionApi, ICommerceApi
    {           
        void ChangeOptOutPreferences(bool optOut);

        /// <summary>
        /// Saving and reporting are separate calls; CompositeClient forwards each to every
        /// reporting stream.
        /// </summary>
        void SaveLastChanceException(LastChanceExceptionRecord lastChanceException);
        void ReportLastChanceExceptions();
    }
}
