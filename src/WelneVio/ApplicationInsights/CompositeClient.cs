using System;
using System.Threading.Tasks;
using WelneVio.Clients.Instance;
using WelneVio.Internals;
using Windows.Foundation.Collections;

namespace WelneVio.Clients.Composite
{
    /// <summary>
    /// This client passes all requests through during any requests.
    /// </summary>
    internal sealed partial class CompositeClient : IClient 
    {   
    }
}
