/*
 * Reads every instance of a WMI class into an array of hashtables, one per instance, keyed by the
 * class's property names. Subclasses only choose the class name. Each read of PropertyTables runs
 * a new query and replaces the stored array.
 */
using System;
using System.Collections;
using System.Management;

namespace Troubleshooter
{
    public abstract class WindowsInformation
    {
        string _wmiClass;

        Hashtable[] _propertyTables;

        public string WMIClass
        {
            get
            {
                return _wmiClass;
            }
            set
            {
                _wmiClass = value;
            }
        }

        public Hashtable[] PropertyTables
        {
            get
            {
                return GetPropertyTables();
            }
        }

        Hashtable[] GetPropertyTables()
        {
            // Starts at -1 because it is pre-incremented below, so the first instance lands in
            // slot 0.
            int index = -1;

            using ManagementClass mClass = new ManagementClass(WMIClass);
            using ManagementObjectCollection propertyCollection = mClass.GetInstances();

            // Sized from Count, so there is exactly one slot per instance returned.
            _propertyTables = new Hashtable[propertyCollection.Count];

            Hashtable properties;

            foreach (ManagementObject propertyObj in propertyCollection)
            {
                    properties = new Hashtable();

                    foreach (PropertyData myProperty in mClass.Properties)
                    {
                        // Property names come from the class definition and values from the
                        // instance; a property with no value is stored with a null value.
                        properties.Add(myProperty.Name, propertyObj[myProperty.Name]);
                    }

                    _propertyTables[++index] = properties;
                    propertyObj.Dispose();
            }

            return _propertyTables;
        }

        public void PrintTables()
        {
            // PropertyTables is read once here, so printing triggers one fresh WMI query.
            foreach (Hashtable table in PropertyTables)
            {
                foreach (DictionaryEntry de in table)
                {
                    Console.WriteLine("{0}: {1}", de.Key, de.Value);
                }
            }
        }
    }

    class CPUInfo : WindowsInformation
    {
        public CPUInfo() 
        {
            this.WMIClass = "Win32_Processor";
        }
    }

    class LogicalDiskInfo : WindowsInformation
    {
        public LogicalDiskInfo()
        {
            this.WMIClass = "Win32_LogicalDisk";
        }
    }
}
