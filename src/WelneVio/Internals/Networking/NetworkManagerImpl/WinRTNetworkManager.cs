/*
 * Drives batch sending from the queue on WinRT with a periodic thread-pool timer that calls
 * FetchBatch once per QueuePollingInterval. StartInternal creates and starts the timer, and
 * SuspendInternal cancels it.
 */
using System;
using WelneVio.Internals.Queuing;
using Windows.System.Threading;

namespace WelneVio.Internals.Networking.NetworkManagerImpl
{
    class WinRTNetworkManager : NetworkManagerBase
    {            
        Lazy<ThreadPoolTimer> _timer;

        public WinRTNetworkManager(
            IPriorityQueue<OutboundMessage, int> priorityQueue,
            ICircularBuffer<OutboundMessage> outboundMessages,
            INetworkSender sender)
            : base(priorityQueue, outboundMessages, sender)
        {            
        }

        public WinRTNetworkManager(TimeSpan queuePollingInterval,
            int batchSize,
            IPriorityQueue<OutboundMessage, int> priorityQueue,
            ICircularBuffer<OutboundMessage> outboundMessages,
            INetworkSender sender)
            : base(queuePollingInterval, batchSize, priorityQueue,
                    outboundMessages, sender)
        {            
        }

        //Sets the timer that triggers the OnTimerElapsedHandler every QueuePollingInterval
        ThreadPoolTimer SetTimer()
        {            
            var timerHandler = new TimerElapsedHandler(OnTimerElapsedHandler);
            var period = QueuePollingInterval;
            return ThreadPoolTimer.CreatePeriodicTimer(timerHandler, period);
        }

        //Invoked everytime the timer triggers.
        void OnTimerElapsedHandler(ThreadPoolTimer timer)
        {            
            // Runs on a thread-pool thread, not on the thread that called StartInternal.
            FetchBatch();            
        }

        internal override void StartInternal()
        {
            // Each start builds a fresh Lazy and reads Value at once, so the periodic timer begins
            // immediately rather than on first use.
            _timer = new Lazy<ThreadPoolTimer>(SetTimer, true);
            var t = _timer.Value; //Force initialization
        }

        internal override void SuspendInternal()
        {
            // Requires a prior StartInternal, since _timer is null until then. Cancelling stops
            // further ticks, and only another StartInternal starts them again.
            _timer.Value.Cancel();
        }       
    }
}
