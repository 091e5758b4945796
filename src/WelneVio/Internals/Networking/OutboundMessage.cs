/*
 * A serializable record of one HTTP request waiting for delivery, together with its retry state.
 * AttemptFailed counts a failure and stamps the time. CanSend, SecondsUntilSendable and IsPoisoned
 * compare that state with the backoff table, so the network manager can order retries and stop
 * requeueing messages that reached MaxRetries.
 */
using System.Runtime.Serialization;
using WelneVio.Models;

namespace WelneVio.Internals.Networking
{
    [DataContract]
    class OutboundMessage
    {
        [DataMember]
        public string DestinationUri { get; set; }
        [DataMember]
        public string HttpMethod { get; set; }
        [DataMember]
        /// <summary>
        /// Our payload - this gets serialized to JSON before transmitting and becomes content in an HTTP request
        /// </summary>
        public SerializableModel Payload { get; set; }

        [DataMember]
        public int Attempts { get; set; }

        [DataMember]
        public long LastDeliveryAttempt { get; set; }

        public int SecondsUntilSendable
        {
            get
            {
                if (Attempts == 0) return 0;

                // Gives the remaining wait in ticks: the backoff for the current attempt count
                // minus the time since the last attempt. With a 30 s backoff and a failure 10 s
                // ago, the result is 20 s. After 40 s it is negative, which yields 0.
                var result = NetworkConstants.BackoffIntervals[Attempts - 1].Ticks - (DataProviders.DataProviders.Instance.DateTimeFactory.GetUtcDateTime() - LastDeliveryAttempt);

                if (result <= 0) return 0;
                return (int)new System.TimeSpan(result).TotalSeconds;
            }
        }

        public bool CanSend
        {
            get { return CheckCanSend(DataProviders.DataProviders.Instance.DateTimeFactory.GetUtcDateTime()); }
        }

        public bool CheckCanSend(long currentUtcDateTime)
        {
            // A message that has never been tried is always sendable. Otherwise it must not be
            // poisoned, and its backoff since the last attempt must have passed.
            return Attempts == 0 || (!IsPoisoned && currentUtcDateTime - LastDeliveryAttempt >= NetworkConstants.BackoffIntervals[Attempts - 1].Ticks);
        }

        /// <summary>
        /// Call to "lock" the message from being sent while we compute our next retry attempt
        /// </summary>
        public void AttemptFailed()
        {
            // At the cap, the count and timestamp stay unchanged. Attempts therefore never exceeds
            // MaxRetries, and the largest backoff index read is MaxRetries - 1.
            if(Attempts >= NetworkConstants.MaxRetries)
                return;
            Attempts = Attempts + 1;
            LastDeliveryAttempt = DataProviders.DataProviders.Instance.DateTimeFactory.GetUtcDateTime();
        }

        public bool IsPoisoned
        {
            get { return Attempts >= NetworkConstants.MaxRetries; }
        }
    }
}
