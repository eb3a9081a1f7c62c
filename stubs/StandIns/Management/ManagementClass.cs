// Stand-in for System.Management (WMI), which Mono lacks: ManagementClass, the entry point.
// It knows three WMI classes and reads their instances from this machine on each GetInstances call.
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>A WMI class, named by its path, e.g. "Win32_Processor".</summary>
    public class ManagementClass : IDisposable
    {
        /// <summary>The property names of each known class; instances answer exactly these.</summary>
        private static readonly Dictionary<string, string[]> KnownClasses =
            new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
            {
                { "Win32_OperatingSystem", new[] { "Caption", "TotalVisibleMemorySize", "FreePhysicalMemory" } },
                { "Win32_Processor", new[] { "Name", "NumberOfCores", "NumberOfLogicalProcessors" } },
                { "Win32_LogicalDisk", new[] { "DeviceID", "FileSystem", "Size", "FreeSpace", "VolumeName" } },
            };

        /// <summary>The reader of each known class's instances, one name/value row per instance.</summary>
        private static readonly Dictionary<string, Func<List<Dictionary<string, object>>>> Readers =
            new Dictionary<string, Func<List<Dictionary<string, object>>>>(StringComparer.OrdinalIgnoreCase)
            {
                { "Win32_OperatingSystem", MachineReader.ReadOperatingSystem },
                { "Win32_Processor", MachineReader.ReadProcessors },
                { "Win32_LogicalDisk", MachineReader.ReadLogicalDisks },
            };

        private readonly string _path;

        /// <summary>Names the class; nothing is looked up until it is used, as in WMI.</summary>
        public ManagementClass(string path)
        {
            _path = path;
        }

        /// <summary>The property names of the class definition.</summary>
        public PropertyDataCollection Properties => new PropertyDataCollection(GetPropertyNames());

        /// <summary>Reads the current instances of the class from this machine.</summary>
        public ManagementObjectCollection GetInstances()
        {
            string[] names = GetPropertyNames();
            var objects = new List<ManagementObject>();
            foreach (Dictionary<string, object> row in Readers[_path]())
            {
                objects.Add(new ManagementObject(names, row));
            }
            return new ManagementObjectCollection(objects);
        }

        /// <summary>Holds nothing that needs releasing here.</summary>
        public void Dispose()
        {
        }

        private string[] GetPropertyNames()
        {
            string[] names;
            if (_path == null || !KnownClasses.TryGetValue(_path, out names))
            {
                throw new ManagementException("Not found");
            }
            return names;
        }
    }
}
