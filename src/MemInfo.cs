/*
 * Sets WMIClass to Win32_OperatingSystem on the WindowsInformation base when constructed.
 */
using System.Management;

namespace Troubleshooter
{
    class MemInfo : WindowsInformation
    {
        public MemInfo()
            : base()
        {
            WMIClass = "Win32_OperatingSystem";
        }
    }
}
