using System.Threading.Tasks;

namespace WelneVio.Internals.OptOut
{
    internal interface IOptOutService
    {
        /// <summary>
        /// Used to check the opt-out state in async matter.
        /// </summary>
        /// <returns>
        /// Returns an instance of <see cref="Task"/> that can be used to wait for the operation to complete.
        /// </returns>
        Task<bool> IsOptedOut();

        /// <summary>
        /// Like IsOptedOut, this may need to load preferences from storage first.
        /// </summary>
        Task<bool> IsUnsubscribed();
        void SetOptOut(bool isOptOut);
    }
}
