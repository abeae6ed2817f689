// Stand-in for System.Management (WMI). Mono's System.Management throws NotImplementedException, so this
// gives the members SN_Check calls: the Win32_NetworkAdapterConfiguration instances, one per network
// interface of this machine, each answering IPEnabled and MacAddress.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
    public class ManagementClass
    {
        private readonly string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            // Any other class path throws here, whereas WMI serves any class.
            if (path != "Win32_NetworkAdapterConfiguration")
                throw new NotSupportedException("Only Win32_NetworkAdapterConfiguration is provided: " + path);
            List<ManagementObject> adapters = new List<ManagementObject>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                bool ipEnabled = nic.OperationalStatus == OperationalStatus.Up
                    && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && nic.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                ManagementObject adapter = new ManagementObject();
                adapter.Properties["IPEnabled"] = ipEnabled;
                adapter.Properties["MacAddress"] = string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
                adapters.Add(adapter);
            }
            return new ManagementObjectCollection(adapters);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            // An unknown property throws KeyNotFoundException here; WMI throws
            // ManagementException.
            get { return Properties[propertyName]; }
        }
    }
}
