using System;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Clients.Composite;
using WelneVio.Internals;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.DataProviders.WindowsStoreImpl;
using WelneVio.Internals.DataProviders.UserPropertiesImpl;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage;
using WelneVio.Models.Common;
using Windows.ApplicationModel.Store;
using Xunit;

namespace WelneVio.Tests
{
    [Collection("SDK")]
    public class RuleTests
    {
        [Theory]
        [InlineData(true, true, 0L, "Trial")]
        [InlineData(false, true, 504911232000000000L, "Developer")]
        [InlineData(true, false, 0L, "Purchased")]
        public void TheStoreLicence_MapsToTheAppLicence(bool isActive, bool isTrial, long expirationTicks, string expected)
        {
            var expiration = expirationTicks == 0 ? DateTimeOffset.MaxValue : new DateTimeOffset(expirationTicks, TimeSpan.Zero);
            CurrentApp.SetLicense(isActive, isTrial, expiration);
            try
            {
                var userProperties = new UserProperties();
                new WinRTUserPropertiesFactory(LoggingManager.Instance, FileStoreFactory.GetFileStore<Guid>()).MapLicenseInformation(userProperties);

                Assert.Equal(expected, userProperties.AppLicense.ToString());
                Assert.Equal(expiration.UtcTicks, userProperties.AppLicenseExpires);
            }
            finally
            {
                CurrentApp.SetLicense(true, true, DateTimeOffset.MaxValue);
            }
        }

        [Fact]
        public void AnExpiringLazy_ComputesItsValueAgainOnceExpired()
        {
            var calls = 0;
            var lazy = new ExpiringLazy<int>(() => ++calls, TimeSpan.FromMilliseconds(200));

            Assert.Equal(1, lazy.Value);
            Assert.Equal(1, lazy.Value);
            Thread.Sleep(300);
            Assert.Equal(2, lazy.Value);
        }

        [Fact]
        public void ExceptionMapping_KeepsTheOuterException_AndAppendsEachInnerOneInOrder()
        {
            var exception = new InvalidOperationException("outer", new ArgumentException("middle", new FormatException("innermost")));

            var mapped = exception.MapException();

            Assert.Equal("outer", mapped.ErrorMessage);
            Assert.Equal("InvalidOperationException", mapped.ErrorType);
            Assert.Equal(exception.HResult.ToString(), mapped.ErrorCode);
            var middle = mapped.StackTrace.IndexOf("Message: middle", StringComparison.Ordinal);
            Assert.True(middle >= 0);
            Assert.True(mapped.StackTrace.IndexOf("Message: innermost", StringComparison.Ordinal) > middle);
            Assert.Null(((Exception)null).MapException());
        }

        [Fact]
        public async Task AStreamThatFails_ThrowsNeitherFromADebugMessageNorFromAPageView()
        {
            var composite = new CompositeClient(SdkFixture.Keys, null, DataProviders.Instance);

            await composite.DebugAsync("no queue to take it");
            await composite.PageViewAsync("NoQueuePage");
        }

        [Fact]
        public void TheEmptyTask_IsAlreadyComplete()
        {
            Assert.True(TaskHelper.None().Wait(1000));
        }

        [Theory]
        [InlineData("US", "$0.99", 0.99)]
        [InlineData("DE", "1.234,50 \u20ac", 1234.5)]
        [InlineData("GB", "\u00a31,234.50", 1234.5)]
        public void AStorePrice_IsReadWithItsMarketsSeparators(string market, string formattedPrice, double expected)
        {
            Assert.Equal(expected, WindowsStorePriceHelper.ExtractPriceInfo(market, formattedPrice).Price);
        }
    }
}
