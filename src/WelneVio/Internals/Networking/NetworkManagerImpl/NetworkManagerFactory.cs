/*
 * Builds the network manager. It uses the retry queue the caller passes in, or else a new priority
 * queue of default capacity, together with the outbound buffer and a fresh sender.
 */
using WelneVio.Internals.Networking.NetworkSenderImpl;
using WelneVio.Internals.Queuing;

namespace WelneVio.Internals.Networking.NetworkManagerImpl
{
    internal static class NetworkManagerFactory
    {
        public static INetworkManager GetNetworkManager(ICircularBuffer<OutboundMessage> messageQueue, IPriorityQueue<OutboundMessage, int> retryQueue = null)
        {
            var queue = retryQueue ?? QueueFactory.GetPriorityQueue<OutboundMessage, int>(QueueFactory.DEFAULT_QUEUE_CAPACITY);
            return new WinRTNetworkManager(queue, messageQueue, NetworkSenderFactory.GetNetworkSender());
        }
    }
}
