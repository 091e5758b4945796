using WelneVio.Models.Exceptions;
using System.Linq;
using System.Threading.Tasks;

namespace WelneVio.Clients
{
    /// <summary>
    /// Not much different from a synchronous API class except... well... it makes it asynchronous
    /// </summary>
    internal partial interface IAsyncClient : IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
    {
        /// <summary>
        /// Passing true marks each stream unsubscribed and queues an opt-out message; passing false
        /// marks it subscribed again.
        /// </summary>
        Task ChangeOptOutPreferencesAsync(bool optOut);

        Task SaveLastChanceExceptionAsync(LastChanceExceptionRecord lastChanceException);
        
        Task ReportLastChanceExceptionsAsync();
    }
}
