using System;
using System.Collections.Generic;
using System.Linq;
using WelneVio.Clients.Composite;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Queuing;
using WelneVio.Models;
using Windows.Foundation.Collections;
using Xunit;
using static WelneVio.Tests.SdkFixture;

namespace WelneVio.Tests
{
    /// <summary>
    /// The composite's members stand in several files; each kind of copy must reach every key's stream once, at its level.
    /// </summary>
    [Collection("SDK")]
    public class CompositeClientTests
    {
        private static readonly Exception Failure = new InvalidOperationException("failure");
        private static readonly Dictionary<string, string> State = new Dictionary<string, string> { { "k", "v" } };

        private static readonly Dictionary<string, Action<CompositeClient>> Calls = new Dictionary<string, Action<CompositeClient>>
        {
            { "Trace(message)", c => c.Trace("m") },
            { "Trace(message, state)", c => c.Trace("m", State) },
            { "Info(message, exception)", c => c.Info("m", Failure) },
            { "Debug(message, propertySet)", c => c.Debug("m", new PropertySet { { "k", "v" } }) },
            { "Error(message, exception, state)", c => c.Error("m", Failure, State) },
            { "Fatal(message)", c => c.Fatal("m") },
            { "Fatal(message, exception, state)", c => c.Fatal("m", Failure, State) },
            { "Fatal(message, propertySet)", c => c.Fatal("m", new PropertySet { { "k", "v" } }) },
        };

        [Theory]
        [InlineData("Trace(message)", 0)]
        [InlineData("Trace(message, state)", 0)]
        [InlineData("Info(message, exception)", 1)]
        [InlineData("Debug(message, propertySet)", 2)]
        [InlineData("Error(message, exception, state)", 3)]
        [InlineData("Fatal(message)", 4)]
        [InlineData("Fatal(message, exception, state)", 4)]
        [InlineData("Fatal(message, propertySet)", 4)]
        public void EachLogCall_ReachesEveryStreamOnce_AtItsLevel(string call, int level)
        {
            var queue = QueueFactory.GetBuffer<OutboundMessage>();
            Calls[call](new CompositeClient(Keys, queue, DataProviders.Instance));

            Assert.True(Until(() => queue.Size >= 2));
            var logs = queue.ToArray().Select(x => Assert.IsType<NewLogMessage>(x.Payload)).ToList();
            Assert.Equal(Keys, logs.Select(x => x.ApiKey).OrderBy(x => x));
            Assert.All(logs, x => Assert.Equal(level, (int)x.LogLevel));
        }

        [Fact]
        public void APurchase_ReachesEveryStreamAsACommercialTransaction()
        {
            var queue = QueueFactory.GetBuffer<OutboundMessage>();
            new CompositeClient(Keys, queue, DataProviders.Instance).Purchase("order-7", "sku-3", "games", 9.99m, 2, State);

            var purchases = queue.ToArray().Select(x => Assert.IsType<NewCommercialTransaction>(x.Payload)).ToList();
            Assert.Equal(Keys, purchases.Select(x => x.ApiKey).OrderBy(x => x));
            Assert.All(purchases, x =>
            {
                Assert.Equal("sku-3", x.ProductId);
                Assert.Equal(9.99, x.TransactionAmount.Amount);
                Assert.Equal("order-7", x.Parameters["OrderId"]);
                Assert.Equal("2", x.Parameters["Quantity"]);
                Assert.Equal("v", x.Parameters["k"]);
            });
        }
    }
}
