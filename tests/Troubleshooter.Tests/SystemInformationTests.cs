/*
 * Checks the system information classes against the running machine: total memory against
 * /proc/meminfo, that every disk names a device, and that CPU logical processors add up to
 * Environment.ProcessorCount. Each class exposes its data as an array of Hashtables keyed by
 * property name. Reading /proc/meminfo ties the first test to Linux.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Xunit;

namespace Troubleshooter.Tests
{
    public class SystemInformationTests
    {
        [Fact]
        public void MemInfoTotalMatchesProcMeminfo()
        {
            string line = File.ReadLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
            // A line such as "MemTotal:  16318712 kB" splits, with empty entries dropped, into
            // three parts; item 1 is the number in kB.
            ulong total = ulong.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
            Hashtable table = Assert.Single(new MemInfo().PropertyTables);
            Assert.Equal(total, Convert.ToUInt64(table["TotalVisibleMemorySize"]));
        }

        [Fact]
        public void LogicalDiskInfoNamesADevice()
        {
            Hashtable[] tables = new LogicalDiskInfo().PropertyTables;
            Assert.NotEmpty(tables);
            Assert.All(tables, t => Assert.False(string.IsNullOrEmpty(t["DeviceID"] as string)));
        }

        [Fact]
        public void CpuInfoCountsEveryLogicalProcessor()
        {
            Hashtable[] tables = new CPUInfo().PropertyTables;
            // The per-table counts are summed, so several CPU tables must together match the
            // total.
            Assert.Equal(Environment.ProcessorCount, tables.Sum(t => Convert.ToInt32(t["NumberOfLogicalProcessors"])));
        }
    }
}
