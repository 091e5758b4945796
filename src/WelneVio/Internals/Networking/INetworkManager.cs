/*
 * Describes outbound messaging in two parts. The manager owns a priority queue of messages
 * awaiting resend, ranked by an int, along with a polling interval and a batch size, and it
 * exposes start, suspend, stop and connectivity controls. The sender posts one OutboundMessage and
 * yields an ApiResponse, optionally cancellable through a CancellationToken.
 */
namespace WelneVio.Internals.Networking
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using global::Windows.Networking.Connectivity;

    using InternalErrorLogging;

    using Queuing;

    using WelneVio.Internals.Queuing.Durability;

    internal interface INetworkManager
    {
        IPriorityQueue<OutboundMessage, int> MessagesNeedingResend { get; }
        TimeSpan QueuePollingInterval { get; }
        int BatchSize { get; }

        INetworkSender NetworkSender { get; }

        // Startup Shutdown Methods
        void CheckConnectivity();
        void Disconnect();

        void Start();
        void Suspend();
        void Stop();
        bool IsRunning { get; }
        bool IsConnectionAvailable { get; }

        void OnNetworkConnectionChanged(object sender);
    }

    internal interface INetworkSender
    {
        Task<ApiResponse> SendMessage(OutboundMessage message, CancellationToken cancellationToken);
        Task<ApiResponse> SendMessage(OutboundMessage message);
    }
    
}
