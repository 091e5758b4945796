using System;
using System.Threading.Tasks;
using WelneVio.Clients.Instance;
using WelneVio.Internals;
using Windows.Foundation.Collections;

namespace WelneVio.Clients.Composite {
    internal sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi {
    }
}