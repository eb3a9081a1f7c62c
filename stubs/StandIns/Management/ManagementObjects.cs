// Stand-in for System.Management (WMI), which Mono lacks: the instance, collection,
// property and exception types that ManagementClass hands out.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Management
{
    /// <summary>One instance of a WMI class: a fixed set of named values.</summary>
    public class ManagementObject : IDisposable
    {
        private readonly Dictionary<string, object> _values;

        /// <summary>Takes a value for each property name from the row, null where the row has none.</summary>
        internal ManagementObject(string[] propertyNames, Dictionary<string, object> row)
        {
            _values = propertyNames.ToDictionary(
                name => name, name => row.ContainsKey(name) ? row[name] : null, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The value of a property (null where unknown); an unknown name throws "Not found".</summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                if (propertyName == null || !_values.TryGetValue(propertyName, out value))
                {
                    throw new ManagementException("Not found");
                }
                return value;
            }
        }

        /// <summary>Holds nothing that needs releasing here.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>The instances returned by ManagementClass.GetInstances.</summary>
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            _objects = objects;
        }

        /// <summary>The number of instances.</summary>
        public int Count => _objects.Count;

        /// <summary>Enumerates the instances as ManagementObject items.</summary>
        public IEnumerator GetEnumerator() => _objects.GetEnumerator();

        /// <summary>Holds nothing that needs releasing here.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>One property of a class definition.</summary>
    public class PropertyData
    {
        internal PropertyData(string name)
        {
            Name = name;
        }

        /// <summary>The property name.</summary>
        public string Name { get; }
    }

    /// <summary>The properties of a class definition.</summary>
    public class PropertyDataCollection : IEnumerable
    {
        private readonly List<PropertyData> _properties;

        internal PropertyDataCollection(string[] names)
        {
            _properties = names.Select(name => new PropertyData(name)).ToList();
        }

        /// <summary>Enumerates the properties as PropertyData items.</summary>
        public IEnumerator GetEnumerator() => _properties.GetEnumerator();
    }

    /// <summary>A WMI error, e.g. "Not found" for an unknown class or property.</summary>
    public class ManagementException : SystemException
    {
        /// <summary>Creates the exception with a message.</summary>
        public ManagementException(string message)
            : base(message)
        {
        }
    }
}
