/*
 * Extension helpers for WebRequest. They give awaitable responses that do not resume on the
 * captured context, optional cancellation by aborting the request, and a 2xx success test for
 * status codes.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace WelneVio.Internals.Networking
{
    static class WebRequestExtensions
    {

        public static async Task<WebResponse> GetResponseAsync(this WebRequest request, CancellationToken token)
        {
            // Cancelling the token aborts the request. Disposing the registration afterwards keeps
            // a later cancel from aborting a request that has already finished.
            using (token.Register(() => request.Abort(), useSynchronizationContext: false))
            {
                var response = await request.GetResponseAsync().ConfigureAwait(continueOnCapturedContext: false);
                // A cancel that lands as the response completes still ends in
                // OperationCanceledException instead of returning the response.
                token.ThrowIfCancellationRequested();
                return response;
            }
        }
        
        public static async Task<WebResponse> GetResponseAsync(this WebRequest request)
        {
            return await request.GetResponseAsync().ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Helper method to determine if the request was successful
        /// </summary>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public static bool IsSuccessStatusCode(this HttpStatusCode statusCode)
        {
            var responseValue = (int) statusCode;
            // For example, 204 counts as success, while 199 and 304 do not.
            return responseValue >= 200 && responseValue < 300;
        }
    }
}
