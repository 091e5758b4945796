/*
 * Checks the SDK's queues: a bounded circular buffer, a bounded priority heap refilled from a
 * memento, and a durable buffer saved to disk and reloaded into a fresh buffer.
 */
using System.Linq;
using System.Threading.Tasks;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Queuing;
using WelneVio.Internals.Queuing.Durability;
using WelneVio.Models;
using Xunit;

namespace WelneVio.Tests
{
    /// <summary>
    /// Joins the shared SDK collection, so these tests run serially against the one initialized
    /// SDK.
    /// </summary>
    [Collection("SDK")]
    public class QueueTests
    {
        [Fact]
        public void TheCircularBuffer_WhenFull_DropsItsOldest()
        {
            var buffer = QueueFactory.GetBuffer<string>(3);
            // Capacity is 3 and four items arrive, so "a" is overwritten, leaving b, c and d.
            buffer.Enqueue(new[] { "a", "b", "c", "d" });

            Assert.Equal(3, buffer.Size);
            Assert.Equal("b", buffer.Peek());
            Assert.Equal(new[] { "b", "c" }, buffer.Dequeue(2));
            // Asking for 5 yields only the one item left, and the emptied buffer then gives null.
            Assert.Equal(new[] { "d" }, buffer.Dequeue(5));
            Assert.Null(buffer.Dequeue());
        }

        [Fact]
        public void TheHeap_GivesTheLowestPriorityFirst_WithinItsCapacity_AndRestoresWithItsDefaultPriority()
        {
            var heap = QueueFactory.GetPriorityQueue<string, int>(3, x => x.Length);
            heap.Enqueue("five", 5);
            heap.Enqueue("one", 1);
            heap.Enqueue("three", 3);
            // The heap is already full here, so "four" is not kept even though priority 4 is lower
            // than 5; the expected order is one, three, five.
            heap.Enqueue("four", 4);

            Assert.Equal(3, heap.Count);
            Assert.Equal("one", heap.Peek());
            Assert.Equal(new[] { "one", "three", "five" }, heap.Dequeue(3));

            // The memento carries no priorities, so the factory's x.Length is used: a=1, bb=2,
            // ccc=3.
            heap.RestoreState(new Memento<string>(new[] { "ccc", "a", "bb" }));
            Assert.Equal(new[] { "a", "bb", "ccc" }, heap.Dequeue(3));
        }

        [Fact]
        public async Task ADurableQueue_PersistedToDisk_IsRestored()
        {
            var queue = QueueFactory.GetDurableBuffer("Tests/Durable", "msgs", 10);
            queue.Enqueue(OutboundMessageFactory.CreateOutboundMessage(new NewOptOut { ApiKey = "first" }, "http://127.0.0.1/first", "POST"));
            queue.Enqueue(OutboundMessageFactory.CreateOutboundMessage(new SessionEnd { ApiKey = "second" }, "http://127.0.0.1/second", "POST"));

            // The test relies on this writing the durable queue made above, which the caretaker
            // then reads back by the same folder and file name.
            await PersistenceManager.Instance.PersistQueues();

            var caretaker = QueueFactory.GetCaretaker<OutboundMessage>("Tests/Durable", "msgs");
            await caretaker.Restore();
            var restored = QueueFactory.GetBuffer<OutboundMessage>();
            restored.RestoreState(caretaker.Pop());

            var messages = restored.DequeueAll().ToArray();
            Assert.Equal(new[] { "http://127.0.0.1/first", "http://127.0.0.1/second" }, messages.Select(x => x.DestinationUri));
            Assert.Equal("first", Assert.IsType<NewOptOut>(messages[0].Payload).ApiKey);
            Assert.Equal("second", Assert.IsType<SessionEnd>(messages[1].Payload).ApiKey);
        }
    }
}
