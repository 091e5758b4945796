// Stand-in for the Windows Runtime (Windows.Networking, Windows.Networking.Connectivity): the machine's real interfaces, addresses and network changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using Windows.Networking.Connectivity;

namespace Windows.Networking
{
    public sealed class HostName
    {
        /// <summary>
        /// Internal here; the Windows HostName is built through a public constructor that takes the
        /// name.
        /// </summary>
        internal HostName(string name, IPInformation ipInformation)
        {
            CanonicalName = name;
            IPInformation = ipInformation;
        }

        public string CanonicalName { get; }

        /// <summary>The adapter of an address; null for the machine's domain name.</summary>
        public IPInformation IPInformation { get; }
    }
}

namespace Windows.Networking.Connectivity
{
    public enum NetworkConnectivityLevel { None = 0, LocalAccess = 1, ConstrainedInternetAccess = 2, InternetAccess = 3 }

    public delegate void NetworkStatusChangedEventHandler(object sender);

    public sealed class NetworkAdapter
    {
        internal NetworkAdapter(NetworkInterface nic)
        {
            // The IANA ifType: .NET's NetworkInterfaceType values are those numbers (Ethernet 6, Wi-Fi 71).
            var wireless = Directory.Exists(Path.Combine("/sys/class/net", nic.Name, "wireless"));
            // Gives 71 only when /sys/class/net has a wireless entry for the interface; otherwise
            // it reports the .NET interface type. Windows reads the adapter's ifType directly.
            IanaInterfaceType = wireless ? 71u : (uint)nic.NetworkInterfaceType;
            Guid id;
            NetworkAdapterId = Guid.TryParse(nic.Id, out id) ? id : new Guid(MD5.HashData(Encoding.UTF8.GetBytes(nic.Id)));
        }

        public uint IanaInterfaceType { get; }

        /// <summary>The interface's id; on Linux, where the id is its name, a Guid made from that name.</summary>
        public Guid NetworkAdapterId { get; }
    }

    public sealed class ConnectionProfile
    {
        readonly NetworkConnectivityLevel _level;

        internal ConnectionProfile(NetworkAdapter adapter, NetworkConnectivityLevel level)
        {
            NetworkAdapter = adapter;
            _level = level;
        }

        public NetworkAdapter NetworkAdapter { get; }

        public NetworkConnectivityLevel GetNetworkConnectivityLevel()
        {
            return _level;
        }
    }

    public sealed class IPInformation
    {
        internal IPInformation(NetworkAdapter adapter)
        {
            NetworkAdapter = adapter;
        }

        public NetworkAdapter NetworkAdapter { get; }
    }

    public static class NetworkInformation
    {
        static readonly object Lock = new object();
        static NetworkStatusChangedEventHandler _networkStatusChanged;
        static bool _listening;

        /// <summary>Null when no interface (besides loopback) is up; InternetAccess through one with a gateway, else LocalAccess.</summary>
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            var up = UpInterfaces();
            var nic = up.FirstOrDefault(HasGateway) ?? up.FirstOrDefault();
            if (nic == null)
                return null;
            // The level here comes only from a gateway being present, so a gateway with no route
            // out still reports InternetAccess. Windows judges the level by its own connectivity
            // checks.
            return new ConnectionProfile(new NetworkAdapter(nic),
                HasGateway(nic) ? NetworkConnectivityLevel.InternetAccess : NetworkConnectivityLevel.LocalAccess);
        }

        /// <summary>The machine's name, then each address of the interfaces that are up.</summary>
        public static IReadOnlyList<HostName> GetHostNames()
        {
            var names = new List<HostName> { new HostName(Dns.GetHostName(), null) };
            foreach (var nic in UpInterfaces())
            {
                var adapter = new NetworkAdapter(nic);
                foreach (var address in nic.GetIPProperties().UnicastAddresses)
                {
                    names.Add(new HostName(address.Address.ToString(), new IPInformation(adapter)));
                }
            }
            return names;
        }

        /// <summary>Raised on the machine's address and availability changes.</summary>
        public static event NetworkStatusChangedEventHandler NetworkStatusChanged
        {
            add
            {
                lock (Lock)
                {
                    _networkStatusChanged += value;
                    if (_listening)
                        return;
                    _listening = true;
                    NetworkChange.NetworkAddressChanged += (s, e) => RaiseNetworkStatusChanged();
                    NetworkChange.NetworkAvailabilityChanged += (s, e) => RaiseNetworkStatusChanged();
                }
            }
            remove
            {
                lock (Lock)
                    _networkStatusChanged -= value;
            }
        }

        static void RaiseNetworkStatusChanged()
        {
            var handler = _networkStatusChanged;
            if (handler != null)
                handler(null);
        }

        static List<NetworkInterface> UpInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .ToList();
        }

        static bool HasGateway(NetworkInterface nic)
        {
            return nic.GetIPProperties().GatewayAddresses.Count > 0;
        }
    }
}
