// Stand-ins for UnityEngine.SystemInfo, DeviceType, OperatingSystemFamily and
// UnityEngine.Rendering.GraphicsDeviceType (Unity engine): the real machine as .NET sees it (name, OS,
// processors, memory); there is no graphics device, so it reports the Null device with zeros.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4
    }
}

namespace UnityEngine
{
    public enum DeviceType
    {
        Desktop = 3
    }

    public enum OperatingSystemFamily
    {
        Other = 0,
        MacOSX = 1,
        Windows = 2,
        Linux = 3
    }

    public static class SystemInfo
    {
        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>The machine's product name where the system tells it (Linux DMI), else the architecture.</summary>
        public static string deviceModel
        {
            get
            {
                var product = ReadFirstLine("/sys/class/dmi/id/product_name");
                return string.IsNullOrEmpty(product) ? RuntimeInformation.OSArchitecture.ToString() : product;
            }
        }

        public static DeviceType deviceType
        {
            get { return DeviceType.Desktop; }
        }

        /// <summary>A stable hash of the machine id (or the machine name when there is none).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var source = ReadFirstLine("/etc/machine-id");
                if (string.IsNullOrEmpty(source))
                {
                    source = Environment.MachineName;
                }
                var hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
                var builder = new StringBuilder();
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return OperatingSystemFamily.Windows;
                }
                if (OperatingSystem.IsMacOS())
                {
                    return OperatingSystemFamily.MacOSX;
                }
                if (OperatingSystem.IsLinux())
                {
                    return OperatingSystemFamily.Linux;
                }
                return OperatingSystemFamily.Other;
            }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        /// <summary>MHz from /proc/cpuinfo where available, else 0.</summary>
        public static int processorFrequency
        {
            get
            {
                var value = CpuInfo("cpu MHz");
                if (value != null && double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double mhz))
                {
                    return (int)Math.Round(mhz);
                }
                return 0;
            }
        }

        public static string processorType
        {
            get
            {
                var model = CpuInfo("model name");
                return string.IsNullOrEmpty(model) ? RuntimeInformation.ProcessArchitecture.ToString() : model;
            }
        }

        /// <summary>Memory available to the process, in MB.</summary>
        public static int systemMemorySize
        {
            // This is the memory the .NET GC may use, which a container or GC limit can make lower
            // than the machine's physical RAM that Unity reports.
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024L * 1024L)); }
        }

        public static int graphicsDeviceID
        {
            get { return 0; }
        }

        public static string graphicsDeviceName
        {
            get { return "Null Device"; }
        }

        public static Rendering.GraphicsDeviceType graphicsDeviceType
        {
            get { return Rendering.GraphicsDeviceType.Null; }
        }

        public static string graphicsDeviceVendor
        {
            get { return string.Empty; }
        }

        public static int graphicsDeviceVendorID
        {
            get { return 0; }
        }

        public static string graphicsDeviceVersion
        {
            get { return "NULL"; }
        }

        public static int graphicsMemorySize
        {
            get { return 0; }
        }

        public static bool graphicsMultiThreaded
        {
            get { return false; }
        }

        public static int graphicsShaderLevel
        {
            get { return 0; }
        }

        public static int maxTextureSize
        {
            get { return 0; }
        }

        private static string ReadFirstLine(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    using (var reader = new StreamReader(path))
                    {
                        return reader.ReadLine()?.Trim();
                    }
                }
            }
            catch (Exception)
            {
                // not readable: treated as absent
            }
            return null;
        }

        private static string CpuInfo(string key)
        {
            try
            {
                if (!File.Exists("/proc/cpuinfo"))
                {
                    return null;
                }
                foreach (var line in File.ReadLines("/proc/cpuinfo"))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0 && line.Substring(0, colon).Trim() == key)
                    {
                        return line.Substring(colon + 1).Trim();
                    }
                }
            }
            catch (Exception)
            {
                // not readable: treated as absent
            }
            return null;
        }
    }
}
