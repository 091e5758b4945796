/*
 * Determines the machine's processor architecture by calling the Win32 GetNativeSystemInfo
 * function and translating the result in two steps. GetPlatform turns the raw architecture code
 * into the internal Platform enum, and GetSystemArchitecture turns that into the shared
 * PlatformArchitecture enum. Any exception during the native call or the mapping is logged and
 * reported as Unknown.
 */
using System;
using System.Runtime.InteropServices;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Enums;

namespace WelneVio.Internals.DataProviders.DevicePropertiesImpl
{
    internal class Sys
    {
        // Constants
        internal const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
        internal const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
        internal const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;
        internal const ushort PROCESSOR_ARCHITECTURE_UNKNOWN = 0xffff;

        /// <summary>
        /// GetNativeSystemInfo reports the native architecture even when a 32-bit process runs
        /// under WOW64, which GetSystemInfo does not.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        internal enum Platform
        {
            /// <summary>
            /// 32-Bit Intel x86
            /// </summary>
            X86 = 0,

            /// <summary>
            /// 64-Bit Intel x86
            /// </summary>
            X64 = 1,

            /// <summary>
            /// Intel Itanium
            /// </summary>
            IA64 = 2,

            /// <summary>
            /// UNKNOWN
            /// </summary>
            Unknown = 3
        };

        /// <summary>
        /// Sequential layout keeps the managed fields in the same order as the native structure.
        /// The IntPtr and UIntPtr fields change size with process bitness, so the field order and
        /// types must stay as written for the marshalled copy to line up.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SYSTEM_INFO
        {
            public ushort wProcessorArchitecture;
            public ushort wReserved;
            public uint dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        };

        internal static Platform GetPlatform()
        {
            var sysInfo = new SYSTEM_INFO();

            GetNativeSystemInfo(ref sysInfo);

            // Only three codes are recognized: 6 gives IA64, 9 gives X64 and 0 gives X86. Every
            // other value, including 0xffff, falls to Unknown.
            switch (sysInfo.wProcessorArchitecture)
            {
                case PROCESSOR_ARCHITECTURE_IA64:
                    return Platform.IA64;
                case PROCESSOR_ARCHITECTURE_AMD64:
                    return Platform.X64;
                case PROCESSOR_ARCHITECTURE_INTEL:
                    return Platform.X86;
                default:
                    return Platform.Unknown;
            }
        }

        public static PlatformArchitecture GetSystemArchitecture()
        {
            try
            {
                switch (GetPlatform())
                {
                    case Platform.X86:
                        return PlatformArchitecture.X86;
                    case Platform.X64:
                        return PlatformArchitecture.X64;

                    // Every Platform other than X86 and X64, which includes IA64 and Unknown,
                    // lands here and is reported as Arm; PlatformArchitecture.Unknown comes only
                    // from the catch below.
                    default:
                        return PlatformArchitecture.Arm;
                }
            }
            catch(Exception ex)
            {
                LoggingManager.Instance.LogError("Error while resolving computer's platform architecture", ex);
                return PlatformArchitecture.Unknown;
            }
        }
    }
}
