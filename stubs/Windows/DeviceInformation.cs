// Stand-in for the Windows Runtime (Windows.Security.ExchangeActiveSyncProvisioning): the machine id and the DMI data of this machine.
using System;
using System.IO;

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    /// <summary>
    /// Unlike the Windows class, this stub has no FriendlyName or OperatingSystem property.
    /// </summary>
    public sealed class EasClientDeviceInformation
    {
        const string Dmi = "/sys/class/dmi/id/";

        public EasClientDeviceInformation()
        {
            Guid id;
            Id = Guid.TryParse(Read("/etc/machine-id") ?? Read("/var/lib/dbus/machine-id"), out id) ? id : Guid.Empty;
            SystemManufacturer = Read(Dmi + "sys_vendor") ?? string.Empty;
            SystemProductName = Read(Dmi + "product_name") ?? string.Empty;
            SystemSku = Read(Dmi + "product_sku") ?? string.Empty;
        }

        /// <summary>The machine id (/etc/machine-id); Guid.Empty if there is none.</summary>
        public Guid Id { get; }

        /// <summary>DMI sys_vendor, product_name and product_sku; empty where the machine has none.</summary>
        public string SystemManufacturer { get; }
        public string SystemProductName { get; }
        public string SystemSku { get; }

        static string Read(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
