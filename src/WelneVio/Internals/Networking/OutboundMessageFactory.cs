/*
 * Creates a fresh outbound message with zero attempts and the earliest possible last-attempt time.
 * CanSend is then true and SecondsUntilSendable is 0 until the first failure.
 */
using System;
using WelneVio.Models;

namespace WelneVio.Internals.Networking
{
    static class OutboundMessageFactory
    {
        public static OutboundMessage CreateOutboundMessage(SerializableModel obj, string destination, string httpMethod)
        {
            return new OutboundMessage()
                {
                    Attempts = 0,
                    DestinationUri = destination,
                    HttpMethod = httpMethod,
                    LastDeliveryAttempt = DateTimeOffset.MinValue.Ticks,
                    Payload = obj
                }; 
        }
    }
}
