// Stand-in for the Windows Runtime (Windows.ApplicationModel, Windows.ApplicationModel.Core): the package from the entry assembly, and the app lifecycle whose host acts raise its events.
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Windows.ApplicationModel;
using Windows.UI.Core;
using Windows.UI.Xaml;

namespace Windows.ApplicationModel
{
    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }

    public sealed class PackageId
    {
        internal PackageId(Assembly assembly)
        {
            var name = assembly.GetName();
            var version = name.Version ?? new Version();
            var company = assembly.GetCustomAttribute<AssemblyCompanyAttribute>();
            Name = name.Name;
            Publisher = "CN=" + (company != null && !string.IsNullOrEmpty(company.Company) ? company.Company : name.Name);
            PublisherId = MakePublisherId(Publisher);
            Version = new PackageVersion { Major = Part(version.Major), Minor = Part(version.Minor), Build = Part(version.Build), Revision = Part(version.Revision) };
            ResourceId = string.Empty;
        }

        public string Name { get; }
        public string Publisher { get; }
        public string PublisherId { get; }
        public PackageVersion Version { get; }
        public string ResourceId { get; }

        static ushort Part(int value)
        {
            return (ushort)Math.Clamp(value, 0, ushort.MaxValue);
        }

        // As Windows makes it: the first 8 bytes of SHA-256 over the UTF-16 publisher, in 13 Crockford base32 characters.
        static string MakePublisherId(string publisher)
        {
            const string Alphabet = "0123456789abcdefghjkmnpqrstvwxyz";
            var hash = SHA256.HashData(Encoding.Unicode.GetBytes(publisher));
            ulong bits = 0;
            for (int i = 0; i < 8; i++)
                bits = (bits << 8) | hash[i];
            var id = new StringBuilder();
            for (int i = 0; i < 12; i++)
                id.Append(Alphabet[(int)(bits >> (59 - 5 * i)) & 31]);
            id.Append(Alphabet[(int)(bits & 15) << 1]);
            return id.ToString();
        }
    }

    public sealed class Package
    {
        static readonly Lazy<Package> _current = new Lazy<Package>(() => new Package());

        Package()
        {
            Id = new PackageId(Assembly.GetEntryAssembly() ?? typeof(Package).Assembly);
        }

        /// <summary>The running app, described by its entry assembly.</summary>
        public static Package Current
        {
            get { return _current.Value; }
        }

        public PackageId Id { get; }
    }

    public sealed class SuspendingDeferral
    {
        Action _complete;

        internal SuspendingDeferral(Action complete)
        {
            _complete = complete;
        }

        public void Complete()
        {
            var complete = Interlocked.Exchange(ref _complete, null);
            if (complete != null)
                complete();
        }
    }

    public sealed class SuspendingOperation
    {
        readonly CountdownEvent _pending = new CountdownEvent(1);
        readonly DateTimeOffset _deadline;

        internal SuspendingOperation()
        {
            _deadline = DateTimeOffset.Now.AddSeconds(5);
        }

        public SuspendingDeferral GetDeferral()
        {
            if (!_pending.TryAddCount())
                return new SuspendingDeferral(null);
            return new SuspendingDeferral(() => _pending.Signal());
        }

        // After the handlers ran: wait, as the system does, until every deferral is complete or the deadline passes.
        internal void WaitForDeferrals()
        {
            _pending.Signal();
            var left = _deadline - DateTimeOffset.Now;
            _pending.Wait(left > TimeSpan.Zero ? left : TimeSpan.Zero);
        }
    }

    public sealed class SuspendingEventArgs
    {
        internal SuspendingEventArgs()
        {
            SuspendingOperation = new SuspendingOperation();
        }

        public SuspendingOperation SuspendingOperation { get; }
    }
}

namespace Windows.ApplicationModel.Core
{
    public sealed class CoreApplicationView
    {
        internal CoreApplicationView()
        {
        }

        public CoreWindow CoreWindow { get; } = new CoreWindow();
    }

    public static class CoreApplication
    {
        public static event EventHandler<SuspendingEventArgs> Suspending;
        public static event EventHandler<object> Resuming;
        public static event EventHandler<object> Exiting;

        public static CoreApplicationView MainView { get; } = new CoreApplicationView();

        /// <summary>Host act: suspends the app, raising Suspending here and then on Application.Current; returns when the handlers ran and their deferrals completed (or 5 seconds passed).</summary>
        public static void Suspend()
        {
            var args = new SuspendingEventArgs();
            var handler = Suspending;
            if (handler != null)
                handler(null, args);
            args.SuspendingOperation.WaitForDeferrals();
            Application.Current.RaiseSuspending();
        }

        /// <summary>Host act: resumes the app, raising Resuming here and then on Application.Current.</summary>
        public static void Resume()
        {
            var handler = Resuming;
            if (handler != null)
                handler(null, null);
            Application.Current.RaiseResuming();
        }

        /// <summary>Host act: the app exits; raises Exiting.</summary>
        public static void Exit()
        {
            var handler = Exiting;
            if (handler != null)
                handler(null, null);
        }
    }
}
