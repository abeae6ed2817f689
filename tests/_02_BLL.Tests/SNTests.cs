/*
 * Runs SN_Check inside a temporary working folder that holds a copy of SN.xml. The stored serial
 * starts out empty. GetLocalSN derives a check id from a network adapter's MAC address, and SaveSN
 * writes it so that a fresh SN_Check reads it back as SerialId.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using _02_BLL;
using Xunit;

namespace _02_BLL.Tests
{
    public class SNTests
    {
        [Fact]
        public void LocalSNFromAdapterIsSavedAndReadBack()
        {
            using (WorkFolder folder = new WorkFolder("SN.xml"))
            {
                SN_Check check = new SN_Check();
                check.GetRecordSN();
                Assert.Equal("", check.gSerialNumber.SerialId);

                check.GetLocalSN();
                // Picks the last adapter that is up, is not loopback and has an IPv4 address;
                // GetLocalSN is expected to use that same adapter.
                NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().Last(n => n.OperationalStatus == OperationalStatus.Up
                    && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && n.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork));
                // Each MAC byte is XORed with 192 and written in decimal, and the results are
                // joined; for example, bytes 00 and 01 give "192193".
                string expected = string.Concat(adapter.GetPhysicalAddress().GetAddressBytes().Select(b => (b ^ 192).ToString()));
                Assert.Equal(expected, check.gSerialNumber.SerialCheckId);
                Assert.NotEqual(check.gSerialNumber.SerialId, check.gSerialNumber.SerialCheckId);

                check.SaveSN();
                SN_Check reread = new SN_Check();
                reread.GetRecordSN();
                Assert.Equal(expected, reread.gSerialNumber.SerialId);
            }
        }
    }
}
