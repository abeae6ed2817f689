/*
 * Reads a serial value from SN.xml, derives a check value from the local network adapter's MAC
 * address, and can write that check value back into the same file. GetRecordSN must run before
 * SaveSN, because it loads the XML document and caches the root element that SaveSN edits.
 * GetLocalSN fills the MAC and IP part arrays and the shared macLength field, then hands them to
 * ProFunction, which reads only the first macLength MAC parts. Both results end up in the public
 * gSerialNumber object: SerialId from the file and SerialCheckId from the computation.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Management;
using System.Net;
using _00_Model;

namespace _02_BLL
{
    public class SN_Check
    {
        /// <summary>
        /// Root element of the loaded SN.xml; it stays null until GetRecordSN runs.
        /// </summary>
        private XmlElement GetXmlConfig;

        private XmlDocument xml = new XmlDocument();

        public SerialCheck gSerialNumber = new SerialCheck();//存储累加器功能数据

        /**********SN响应数据************/
        int macLength = 0;

        private string[] macID = new string[20];//存储MAC地址

        private string[] ipID = new string[20];//存储IP地址

        public void GetRecordSN()
        {
            xml.Load("SN.xml");
            GetXmlConfig = xml.DocumentElement;
            // Takes the SN element of the root's first child; a file lacking either one throws
            // here.
            gSerialNumber.SerialId = GetXmlConfig.ChildNodes[0]["SN"].InnerText.Trim();
          
        }
        //  **********SN检验信息获取*************
        public void GetLocalSN()
        {
            {
                string id = "";   //存储ip处理后的结果
                string str = "";//存储mac

                string HostName;
                HostName = Dns.GetHostName();   //得到本机名  
                IPHostEntry localhost;
                localhost = Dns.GetHostEntry(HostName);  //得到本机IP设置  
                String IpStr = string.Empty;
                // Only IPv4 entries are kept, and when the host has several, the last one in the
                // list wins.
                foreach (IPAddress ip in localhost.AddressList)
                {
                    if (ip.AddressFamily.ToString() == "InterNetwork")
                    {
                        IpStr = ip.ToString();
                    }
                }

                id = IpStr.Trim();


                //========================获取MAC地址=================================

                macLength = 0;
                ManagementClass mc;

                mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                // Keeps the MAC of the last adapter reporting IPEnabled; with none, str stays
                // empty and the split below yields one empty part.
                foreach (ManagementObject mo in moc)
                {

                    if (mo["IPEnabled"].ToString() == "True")
                    {
                        str = mo["MacAddress"].ToString().Trim();

                    }
                }
                // A MAC such as 00:1A:2B:3C:4D:5E splits into six hex parts, so macLength becomes
                // 6.
                string[] macStrID = str.Split(':');

                string[] ipStrID = id.Split('.');



                for (int i = 0; i <= macStrID.Length - 1; i++)
                {

                    macID[i] = macStrID[i];

                }
                macLength = macStrID.Length;
                for (int j = 0; j <= ipStrID.Length - 1; j++)
                {

                    ipID[j] = ipStrID[j];
                }

                // ProFunction takes its loop count from the macLength field rather than from the
                // array length, so that field must be set above first.
                gSerialNumber.SerialCheckId = ProFunction(macID, ipID);

            }
        }
     
        public void  SaveSN()
        {
            // Replaces the stored SN with the computed check value and saves to the same relative
            // path it was loaded from.
            GetXmlConfig.ChildNodes[0]["SN"].InnerText = gSerialNumber.SerialCheckId;
            xml.Save("SN.xml");          
        }
        /******************************
                 * 
                 * 算法処理
                 * 
        *******************************/

        public string ProFunction(string[] mac, string[] ip)
        {
            string Serialresult = "";//返回相应参数结果
            string key = "192";//秘钥 
            // The key is parsed as decimal, rewritten as hex, then parsed back from hex, so keyId
            // ends up equal to the decimal value; it must fit in one byte.
            int intSerialCheck = Convert.ToInt16(key, 10);
            key = Convert.ToString(intSerialCheck, 16);
            byte[] byteSerialCheck = new byte[macLength];
            byte keyId = Convert.ToByte(key, 16);

            for (int i = 0; i <= macLength - 1; i++)
            {
                byte bt = Convert.ToByte(mac[i], 16);
                // Each MAC octet is XORed with keyId and appended as decimal text with no
                // separator, so each octet adds one to three digits and the result length varies.
                byteSerialCheck[i] = Convert.ToByte(bt ^ keyId);//异或               
                Serialresult += byteSerialCheck[i].ToString();
            }
            return Serialresult;

        }


    }
}
