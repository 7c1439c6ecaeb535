// Stand-in for Unity's SystemInfo (UnityEngine): values read from this machine.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class SystemInfo
    {
        // MB of RAM, from /proc/meminfo when present.
        public static int systemMemorySize
        {
            get
            {
                try
                {
                    string line = File.ReadLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
                    return (int)(long.Parse(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]) / 1024);
                }
                catch (Exception) { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
            }
        }
        /// <summary>
        /// Always 30 here, whatever the machine; Unity reports the actual graphics device.
        /// </summary>
        public static int graphicsShaderLevel { get { return 30; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
    }
}
