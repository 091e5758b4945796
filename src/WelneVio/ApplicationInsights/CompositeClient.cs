using System;
using System.Threading.Tasks;
using WelneVio.Clients.Instance;
using WelneVio.Internals;
using Windows.Foundation.Collections;

namespace WelneVio.Clients.Composite
{
    /// <summary>
    /// This client passes all requests through during any requests.
    /// </summary>
    internal sealed partial class CompositeClient : IClient 
    {   
        #region Sessions
        /// <summary>
        /// Sends an event to all of the defined reporting activties.
        /// 
        /// Occurs completely asynchronously.
        /// </summary>
        public async Task SessionEventAsync(string eventName, PropertySet parameters)
        {
            try
            {
                await ReportingStreams.AsParallelTasks(x => x.SessionEvent(eventName, parameters));
            }
            catch (AggregateException ex)
            {
                HandleAggregateException("SessionEventAsync", ex);
            }
        }
        #endregion
    }
}
