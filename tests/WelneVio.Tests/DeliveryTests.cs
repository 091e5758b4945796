/*
 * Tests message delivery below the public client. A WinRTNetworkManager is built by hand from its
 * own outbound buffer and retry priority queue, so failures, backoff, poisoning and cancellation
 * can be driven step by step. Backoff is tested by moving a message's LastDeliveryAttempt back, or
 * by passing timestamps to CheckCanSend, instead of by waiting.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Networking.NetworkManagerImpl;
using WelneVio.Internals.Networking.NetworkSenderImpl;
using WelneVio.Internals.Queuing;
using WelneVio.Models;
using Xunit;
using static WelneVio.Tests.SdkFixture;

namespace WelneVio.Tests
{
    [Collection("SDK")]
    public class DeliveryTests
    {
        /// <summary>
        /// Every test sends the same opt-out payload; only the destination differs.
        /// </summary>
        private static OutboundMessage OptOutMessage(string destination)
        {
            return OutboundMessageFactory.CreateOutboundMessage(new NewOptOut { ApiKey = "delivery", DontTrack = true }, destination, "POST");
        }

        [Fact]
        public void AFailedDelivery_WaitsInTheRetryQueue_AndIsSentAgainOnceItsBackoffPassed()
        {
            // The service first answers 503, so the first send fails.
            using (var service = new Loopback { Status = HttpStatusCode.ServiceUnavailable })
            {
                var outbound = QueueFactory.GetBuffer<OutboundMessage>();
                var retries = QueueFactory.GetPriorityQueue<OutboundMessage, int>(10);
                var manager = new WinRTNetworkManager(retries, outbound, NetworkSenderFactory.GetNetworkSender()) { IsConnectionAvailable = true };
                var message = OptOutMessage(service.Url + "/api/v2/user/optout");
                outbound.Enqueue(message);

                manager.FetchBatch();
                // The send completes asynchronously, so the test waits for the retry queue to
                // fill. The failed message is expected there with one attempt and a backoff of 1
                // to 5 seconds.
                Assert.True(Until(() => retries.Count == 1));
                Assert.Equal(1, message.Attempts);
                Assert.False(message.CanSend);
                Assert.InRange(message.SecondsUntilSendable, 1, 5);

                manager.FetchBatch(); // not yet sendable: stays queued
                Assert.Equal(1, retries.Count);

                service.Status = HttpStatusCode.OK;
                // Moving the last attempt back by the first backoff interval makes the message
                // sendable now, without a real wait.
                message.LastDeliveryAttempt -= NetworkConstants.BackoffIntervals[0].Ticks;
                manager.FetchBatch();
                // Two posts reach the service in all: the one answered 503 and the retry answered
                // 200. Attempts stays 1, so a success does not count as an attempt.
                Assert.Equal(2, service.WaitFor(0, "/api/v2/user/optout", count: 2).Count);
                Assert.Equal(0, retries.Count);
                Assert.Equal(1, message.Attempts);
            }
        }

        [Fact]
        public void Backoff_GrowsWithTheAttempts_AndAPoisonedMessageIsNotRetried()
        {
            var message = OptOutMessage("http://127.0.0.1/api/v2/user/optout");
            message.AttemptFailed();
            // After one failure, the message becomes sendable exactly BackoffIntervals[0] ticks
            // after the failed attempt; one tick earlier it is not.
            Assert.False(message.CheckCanSend(message.LastDeliveryAttempt + NetworkConstants.BackoffIntervals[0].Ticks - 1));
            Assert.True(message.CheckCanSend(message.LastDeliveryAttempt + NetworkConstants.BackoffIntervals[0].Ticks));
            message.AttemptFailed();
            // After a second failure the first interval is no longer enough but the second is, so
            // the wait grows with the attempts.
            Assert.False(message.CheckCanSend(message.LastDeliveryAttempt + NetworkConstants.BackoffIntervals[0].Ticks));
            Assert.True(message.CheckCanSend(message.LastDeliveryAttempt + NetworkConstants.BackoffIntervals[1].Ticks));

            var retries = QueueFactory.GetPriorityQueue<OutboundMessage, int>(10);
            var manager = new WinRTNetworkManager(retries, QueueFactory.GetBuffer<OutboundMessage>(), NetworkSenderFactory.GetNetworkSender());
            // With Attempts one short of MaxRetries, this failed response poisons the message. It
            // is kept out of the retry queue and is not sendable even at long.MaxValue.
            message.Attempts = NetworkConstants.MaxRetries - 1;
            manager.HandleApiResponse(new ApiResponse { IsSuccess = false, HttpStatus = 500, Message = message });

            Assert.True(message.IsPoisoned);
            Assert.Equal(0, retries.Count);
            Assert.False(message.CheckCanSend(long.MaxValue));
        }

        [Fact]
        public void ACancelledSend_GoesBackToTheRetryQueueOnceAttempted_ElseToTheOutboundQueue()
        {
            var outbound = QueueFactory.GetBuffer<OutboundMessage>();
            var retries = QueueFactory.GetPriorityQueue<OutboundMessage, int>(10);
            var manager = new WinRTNetworkManager(retries, outbound, NetworkSenderFactory.GetNetworkSender());
            var attempted = OptOutMessage("http://127.0.0.1/api/v2/user/optout");
            attempted.AttemptFailed();

            // A cancelled send of a message that already failed once goes to the retry queue; a
            // fresh message with no failed attempt goes back to the outbound buffer.
            manager.HandleCompletedTask(Task.FromCanceled<ApiResponse>(new CancellationToken(true)), attempted);
            manager.HandleCompletedTask(Task.FromCanceled<ApiResponse>(new CancellationToken(true)), OptOutMessage("http://127.0.0.1/api/v2/user/optout"));

            Assert.Same(attempted, retries.Peek());
            Assert.Equal(1, retries.Count);
            Assert.Equal(1, outbound.Size);
        }
    }
}
