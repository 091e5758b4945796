using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Queuing;

namespace WelneVio.Internals.Networking.NetworkManagerImpl
{
    /// <summary>
    /// A network manager that can run in the background, and handle the following things:
    /// 
    /// 1) Process and send outbound messages
    /// 2) Retry outbound messages as necessary
    /// 3) Poisoning outbound messages so they aren't perpetually retried - if they're too old, they'll clutter the queue for other messages
    /// </summary>
    internal abstract class NetworkManagerBase : INetworkManager 
    {
        /// <summary>
        /// Start replaces this source, because a cancelled source cannot be reset. FetchBatch reads
        /// the token once per call.
        /// </summary>
        protected CancellationTokenSource CancellationTokenSource;
        protected ICircularBuffer<OutboundMessage> MessageQueue;

        /// <summary>
        /// Make sure we're not running twice
        /// </summary>
        protected ReaderWriterLockSlim IsRunningLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        /// <summary>
        /// Read and written only through IsRunning, under IsRunningLock.
        /// </summary>
        private bool _isRunning;
        protected ReaderWriterLockSlim IsConnectedLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        private bool _isConnectionAvailable;

        protected ReaderWriterLockSlim IsProcessingLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        /// <summary>
        /// Makes the check and the start one step, so two callers can't both start
        /// </summary>
        private readonly object _startLock = new object();

        internal abstract void StartInternal();

        internal abstract void SuspendInternal();

        protected NetworkManagerBase(IPriorityQueue<OutboundMessage, int> priorityQueue, ICircularBuffer<OutboundMessage> outboundMessages, INetworkSender sender)
            : this(NetworkConstants.PollingInterval, NetworkConstants.OutboundMessageBatchSize, priorityQueue, outboundMessages, sender)
        {
                
        }

        protected NetworkManagerBase(TimeSpan queuePollingInterval, int batchSize, IPriorityQueue<OutboundMessage, int> priorityQueue, ICircularBuffer<OutboundMessage> outboundMessages, INetworkSender sender)
        {
            QueuePollingInterval = queuePollingInterval;
            MessageQueue = outboundMessages;
            BatchSize = batchSize;
            MessagesNeedingResend = priorityQueue;
            CancellationTokenSource = new CancellationTokenSource();
            NetworkSender = sender;
        }

        public IPriorityQueue<OutboundMessage, int> MessagesNeedingResend { get; private set; }
        public INetworkSender NetworkSender { get; private set; }

        /// <summary>
        /// How long to wait before timing out a request
        /// </summary>
        public TimeSpan TimeoutInterval { get; private set; }

        /// <summary>
        /// How long to wait before checking back on the queue
        /// </summary>
        public TimeSpan QueuePollingInterval { get; private set; }

        /// <summary>
        /// How many messages we send simultaneously
        /// </summary>
        public int BatchSize { get; private set; }

        /// <summary>
        /// Each get or set is atomic on its own, but a read followed by a write is not. Start
        /// therefore does its check and set under _startLock.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                try
                {
                    IsRunningLock.EnterReadLock();
                    return _isRunning;
                }
                finally
                {
                    IsRunningLock.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    IsRunningLock.EnterWriteLock();
                    _isRunning = value;
                }
                finally
                {
                    IsRunningLock.ExitWriteLock();
                }
            }
        }

        public bool IsConnectionAvailable
        {
            get
            {
                try
                {
                    IsConnectedLock.EnterReadLock();
                    return _isConnectionAvailable;
                }
                finally
                {
                    IsConnectedLock.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    IsConnectedLock.EnterWriteLock();
                    _isConnectionAvailable = value;
                }
                finally
                {
                    IsConnectedLock.ExitWriteLock();
                }
                
            }
        }

        public void CheckConnectivity()
        {
            IsConnectionAvailable = NetworkConnectivityHelper.IsInternetAvailable();
        }

        /// <summary>
        /// Called when internet connection is gone
        /// </summary>
        public void Disconnect()
        {
            Stop();
        }

        /// <summary>
        /// Stop attempting to send
        /// </summary>
        public void Stop()
        {
            // Suspend runs only when IsRunning is true, so calling Stop twice cancels and suspends
            // only once.
            if (!IsRunning)
                return;

            try
            {
                // Cancelling makes FetchBatch stop sending and requeue the rest of its batch. The
                // same token is also passed to sends already in flight.
                CancellationTokenSource.Cancel();
            }
            catch (AggregateException)
            {
            }
            Suspend();
        }

        /// <summary>
        /// Start attempting to send messages
        /// </summary>
        public void Start()
        {
            try
            {
                CheckConnectivity();
                lock (_startLock)
                {
                    // Connectivity is checked before the lock, but the running check and the set
                    // happen together inside it. This keeps two callers from both creating a
                    // timer.
                    if (IsConnectionAvailable && !IsRunning)
                    {
                        CancellationTokenSource = new CancellationTokenSource();
                        // IsRunning is set before StartInternal, so a concurrent
                        // OnNetworkConnectionChanged already sees the manager as running.
                        IsRunning = true;
                        StartInternal();
                    }
                }
            }
            catch (Exception ex)
            {
                // Start never throws to its caller; any failure in the connectivity check or in
                // StartInternal is only logged.
                LoggingManager.Instance.LogError("Unable to start network manager", ex);
            }
        }

        public void Suspend()
        {
            IsRunning = false;
            SuspendInternal();
        }

        /// <summary>
        /// Belt and suspenders - Handles the scenario where we subscribe to this event after we fail to receive more notices.
        /// </summary>
        /// <param name="sender"></param>
        public void OnNetworkConnectionChanged(object sender)
        {
            CheckConnectivity();

            // A lost connection stops a running manager, and a regained one starts a stopped
            // manager. When the state already matches, nothing happens.
            if (!IsConnectionAvailable && IsRunning)
            {
                // we got disconnected when we didn't specify that we would, so just kill this. We'll take it up again when we detect a connection
                Disconnect();
                return;
            }

            if (IsConnectionAvailable && !IsRunning)
            {
                Start();
            }
        }

        /// <summary>
        /// Fetches items to be sent from the queue, and tries to send them with the underlying network client
        /// </summary>
        internal void FetchBatch()
        {
            // if we don't have a connection, why waste the effort? 
            if (!IsConnectionAvailable)
                return;

            // The token is captured once per batch, so a Start that replaces the source does not
            // affect this pass.
            var token = CancellationTokenSource.Token;
            if (token.IsCancellationRequested) // if we know we're going to die, stop trying to send things.
                return;

            // check for new messages
            var messages = MessageQueue.Dequeue(BatchSize).ToArray();
            if (messages.Any())
            {

                foreach (var outboundMessage in messages)
                {
                    // After cancellation, the remaining dequeued messages go back to MessageQueue
                    // and are not dropped. They are not counted as attempts.
                    if (token.IsCancellationRequested)
                    {
                        MessageQueue.Enqueue(outboundMessage);
                        continue;
                    }

                    var message = outboundMessage;
                    try
                    {
                        // The send's result is handled later by HandleCompletedTask. Only an
                        // AggregateException thrown synchronously by SendMessage reaches the catch
                        // below.
                        var workToBeDone = NetworkSender.SendMessage(message, token);

                        // start things off - capture the result of the network attempt(s) and retry in the event of an error
                        workToBeDone.ContinueWith(x => HandleCompletedTask(x, message));
                    }
                    catch (AggregateException ex)
                    {
                        // re-enqueue messages that failed
                        LoggingManager.Instance.LogError("Error during network request processing", ex.Flatten());
                        RetryMessage(message);
                    }
                }

            }

            // check for messages that need resent 
            if (MessagesNeedingResend.Count > 0)
            {
                // At most one retry is sent per poll, and only the head of the queue. If the head
                // is not yet sendable, nothing else in the retry queue is tried this round.
                var retryMessage = MessagesNeedingResend.Peek();

                // if we found a message, and it's ready to go
                if (retryMessage != null && retryMessage.CanSend && !token.IsCancellationRequested)
                {
                    try
                    {
                        retryMessage = MessagesNeedingResend.Dequeue();
                        var workToBeDone = NetworkSender.SendMessage(retryMessage, token);

                        // start things off - capture the result of the network attempt(s) and retry in the event of an error
                        workToBeDone.ContinueWith(x => HandleCompletedTask(x, retryMessage));
                    }
                    catch (AggregateException ex)
                    {
                        LoggingManager.Instance.LogError("Error during network request processing (retried message)", ex.Flatten());
                        RetryMessage(retryMessage); // re-enqueue messages that failed
                    }
                }
            }
        }

        /// <summary>
        /// A cancelled send is requeued without counting an attempt. A message with no prior
        /// attempts goes back to MessageQueue, and any other goes to the retry queue. A faulted
        /// send counts as a failed attempt.
        /// </summary>
        internal void HandleCompletedTask(Task<ApiResponse> task, OutboundMessage message)
        {
            if (task.IsCanceled)
            {
                if (message.Attempts > 0)
                    MessagesNeedingResend.Enqueue(message, x => x.SecondsUntilSendable); // re-enqueue messages that failed
                else // just requeue it
                {
                    MessageQueue.Enqueue(message);
                    return;
                }
                return;
            }
            
            // handle scenario where we get an aggregate exception (probably wouldn't ever get here)
            if(task.IsFaulted)
            {
                RetryMessage(message);
                return;
            }

            HandleApiResponse(task.Result);
        }

        /// <summary>
        /// This cna be called from flow that isn't known to the Task system - don't crap out, resend, and return the status of the call
        /// </summary>
        /// <param name="message"></param>
        /// <returns>false if we tried again - implies failed</returns>
        private bool RetryMessage(OutboundMessage message)
        {
            // A null message reports true, since there was nothing to retry.
            if (message == null) // can't send it if it doesn't exist :-O
                return true;

            message.AttemptFailed();
            // The priority is SecondsUntilSendable read after AttemptFailed, so it reflects the
            // new attempt count and time.
            MessagesNeedingResend.Enqueue(message, x => x.SecondsUntilSendable);
            return false;
        }

        /// <summary>
        /// Determine if we successfully send a message - if it failed, retry it in the future
        /// </summary>
        /// <param name="apiResponse"></param>
        internal void HandleApiResponse(ApiResponse apiResponse)
        {
            // A successful message is simply dropped; nothing keeps it.
            if (apiResponse.IsSuccess) return;

            var message = apiResponse.Message;
            // AttemptFailed stops counting at MaxRetries. Once the message is poisoned it is not
            // requeued, and it is dropped here.
            message.AttemptFailed();
            if (!message.IsPoisoned)
                MessagesNeedingResend.Enqueue(message, x => x.SecondsUntilSendable);
        }
    }
}
