// Stand-in for System.Management (WMI), which Mono lacks: reads the values that WMI would
// report from this machine (/proc/meminfo, /proc/cpuinfo, the CPU topology in /sys, lscpu,
// /etc/os-release, DriveInfo).
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace System.Management
{
    /// <summary>Builds the instances of the known classes, as name/value rows.</summary>
    internal static class MachineReader
    {
        /// <summary>One Win32_OperatingSystem row; memory in kilobytes as UInt64.</summary>
        public static List<Dictionary<string, object>> ReadOperatingSystem()
        {
            string[] memInfo = ReadLines("/proc/meminfo");
            string caption = ValueAfter(ReadLines("/etc/os-release"), "PRETTY_NAME=");
            var row = new Dictionary<string, object>();
            row["Caption"] = caption ?? Environment.OSVersion.VersionString;
            row["TotalVisibleMemorySize"] = ReadKilobytes(memInfo, "MemTotal");
            row["FreePhysicalMemory"] = ReadKilobytes(memInfo, "MemAvailable");
            return new List<Dictionary<string, object>> { row };
        }

        /// <summary>One Win32_Processor row per physical package of the logical processors in /proc/cpuinfo.</summary>
        public static List<Dictionary<string, object>> ReadProcessors()
        {
            // Each "processor" line starts the block of one logical processor.
            var cpus = new List<Dictionary<string, string>>();
            foreach (string line in ReadLines("/proc/cpuinfo"))
            {
                int colon = line.IndexOf(':');
                string key = colon < 0 ? null : line.Substring(0, colon).Trim();
                if (key == "processor")
                {
                    cpus.Add(ReadTopology(line.Substring(colon + 1).Trim()));
                }
                if (key != null && cpus.Count > 0 && !cpus[cpus.Count - 1].ContainsKey(key))
                {
                    cpus[cpus.Count - 1][key] = line.Substring(colon + 1).Trim();
                }
            }

            var rows = new List<Dictionary<string, object>>();
            foreach (IGrouping<string, Dictionary<string, string>> package in cpus.GroupBy(cpu => Get(cpu, "physical id")))
            {
                int coreIds = package.Select(cpu => Get(cpu, "core id")).Where(id => id != null).Distinct().Count();
                uint cores;
                var row = new Dictionary<string, object>();
                row["Name"] = package.Select(cpu => Get(cpu, "model name")).FirstOrDefault(name => name != null)
                    ?? ReadLscpuModelName();
                row["NumberOfLogicalProcessors"] = (uint)package.Count();
                if (coreIds > 0)
                {
                    row["NumberOfCores"] = (uint)coreIds;
                }
                else if (uint.TryParse(Get(package.First(), "cpu cores"), out cores))
                {
                    row["NumberOfCores"] = cores;
                }
                rows.Add(row);
            }
            if (rows.Count == 0)
            {
                var row = new Dictionary<string, object>();
                row["NumberOfLogicalProcessors"] = (uint)Environment.ProcessorCount;
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>The "core id" and "physical id" of one logical processor from /sys, which x86 and Arm both have.</summary>
        private static Dictionary<string, string> ReadTopology(string processor)
        {
            string topology = "/sys/devices/system/cpu/cpu" + processor + "/topology/";
            var cpu = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> id in new Dictionary<string, string> { { "core id", "core_id" }, { "physical id", "physical_package_id" } })
            {
                string value = ReadLines(topology + id.Value).FirstOrDefault();
                if (value != null)
                {
                    cpu[id.Key] = value.Trim();
                }
            }
            return cpu;
        }

        /// <summary>The "Model name" line of lscpu, for processors whose /proc/cpuinfo has no model name (Arm), or null.</summary>
        private static string ReadLscpuModelName()
        {
            try
            {
                var start = new ProcessStartInfo("lscpu") { UseShellExecute = false, RedirectStandardOutput = true };
                start.EnvironmentVariables["LC_ALL"] = "C";
                using (Process lscpu = Process.Start(start))
                {
                    string[] lines = lscpu.StandardOutput.ReadToEnd().Split('\n');
                    lscpu.WaitForExit();
                    return ValueAfter(lines, "Model name:");
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>One Win32_LogicalDisk row per ready drive with a size; sizes in bytes as UInt64.</summary>
        public static List<Dictionary<string, object>> ReadLogicalDisks()
        {
            var rows = new List<Dictionary<string, object>>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (!drive.IsReady || drive.TotalSize <= 0)
                    {
                        continue;
                    }
                    var row = new Dictionary<string, object>();
                    row["DeviceID"] = drive.Name;
                    row["FileSystem"] = drive.DriveFormat;
                    row["Size"] = (ulong)drive.TotalSize;
                    row["FreeSpace"] = (ulong)drive.AvailableFreeSpace;
                    row["VolumeName"] = drive.VolumeLabel;
                    rows.Add(row);
                }
                catch (Exception)
                {
                    // A drive that cannot be read is left out, as an unready one is.
                }
            }
            return rows;
        }

        /// <summary>The value of a "Key: 123 kB" line of /proc/meminfo, or null.</summary>
        private static object ReadKilobytes(string[] memInfo, string key)
        {
            foreach (string line in memInfo)
            {
                string[] parts = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                ulong kilobytes;
                if (parts.Length >= 2 && parts[0] == key && ulong.TryParse(parts[1], out kilobytes))
                {
                    return kilobytes;
                }
            }
            return null;
        }

        /// <summary>The rest of the first line that starts with prefix, trimmed of spaces and quotes, or null.</summary>
        private static string ValueAfter(IEnumerable<string> lines, string prefix)
        {
            return lines.Where(line => line.StartsWith(prefix, StringComparison.Ordinal))
                .Select(line => line.Substring(prefix.Length).Trim().Trim('"'))
                .FirstOrDefault();
        }

        private static string Get(Dictionary<string, string> cpu, string key)
        {
            string value;
            return cpu.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>The lines of a file, or none if it cannot be read.</summary>
        private static string[] ReadLines(string path)
        {
            try
            {
                return File.ReadAllLines(path);
            }
            catch (Exception)
            {
                return new string[0];
            }
        }
    }
}
