/*
 * Loads the program's settings from Config.xml into the public gFormConfigure structure and writes
 * them back. It also creates, extends and reads small record files that hold four parallel lists:
 * Version, VersionInfo, DataTime and Author. GetRecord must run before SaveRecord, because it
 * loads the shared XmlDocument and keeps its root element; SaveRecord then edits that same
 * in-memory tree and saves it. The record methods each open their own file by path.
 * CreateXMLRecord builds an empty record file, AddChirlInfo appends one entry to each list, and
 * GetSepecalRecord reads the lists back into lists the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.IO;

using _00_Model;
using _01_DAL;

namespace _02_BLL
{
    public class Xml_Deal
    {
        /// <summary>
        /// 最上层界面的存储结构体
        /// </summary>
        public ConfigureStruct gFormConfigure = new ConfigureStruct();
        /// <summary>
        /// Shared between GetRecord and SaveRecord: it holds the whole loaded settings tree, so
        /// SaveRecord rewrites only the listed elements and keeps any other content of the file as
        /// it was loaded.
        /// </summary>
        private XmlDocument xml = new XmlDocument();
        /// <summary>
        /// Root element of the loaded settings, set only by GetRecord; until then it is null and
        /// SaveRecord throws NullReferenceException.
        /// </summary>
        private XmlElement GetXmlConfig;

        #region 获取配置文件信息
        /// <summary>
        /// Fills gFormConfigure from the four child groups of the root, matched by position, not by
        /// name: group 0 holds window sizes, orientations and visibility flags; group 1 holds
        /// paths; group 2 holds database login values; group 3 holds SVN values. Children after the
        /// fourth are walked but ignored.
        /// </summary>
        public void GetRecord()
        {
            // The copy in the subfolder under the working directory wins when it exists; otherwise
            // Config.xml beside the working directory is loaded, and if that is also absent Load
            // throws. SaveRecord applies the same choice when it writes.
            if (File.Exists(Environment.CurrentDirectory + "\\物料查询工具\\Config.xml"))
            {
                xml.Load(Environment.CurrentDirectory + "\\物料查询工具\\Config.xml");
            }
            else
            {
                xml.Load(Environment.CurrentDirectory + "\\Config.xml");
            }



            // Kept so SaveRecord can write back into the same nodes without reloading the file.
            GetXmlConfig = xml.DocumentElement;


            int nodeIndex = 0;

            // ChildNodes also counts comment nodes, so a comment placed between the groups shifts
            // every later group by one. An element missing from a group makes the indexer return
            // null, and reading InnerText then throws, except in the guarded flag reads below.
            foreach (XmlNode node in GetXmlConfig.ChildNodes)
            {
                if (nodeIndex == 0)
                {
                    gFormConfigure.Size_DBToWeb = node["Size_DBToWeb"].InnerText.Trim();
                    gFormConfigure.Size_DBToDB = node["Size_DBToDB"].InnerText.Trim();
                    gFormConfigure.Size_Web1To2 = node["Size_Web1To2"].InnerText.Trim();
                    gFormConfigure.Size_Web3To4 = node["Size_Web3To4"].InnerText.Trim();
                    gFormConfigure.Orientation_Web1To2 = node["Orientation_Web1To2"].InnerText.Trim();
                    gFormConfigure.Orientation_Web3To4 = node["Orientation_Web3To4"].InnerText.Trim();

                    // Each flag falls back to true when its element is missing or its text is not
                    // a boolean. Convert.ToBoolean accepts "True" or "false" in any case, so
                    // "False" gives false, while "0" throws FormatException and gives true.
                    try
                    {
                        gFormConfigure.Visible_MainTb = Convert.ToBoolean(node["Visible_MainTb"].InnerText.Trim());
                    }
                    catch
                    {
                        gFormConfigure.Visible_MainTb = true;
                    }
                    try
                    {
                        gFormConfigure.Visible_DBToWeb = Convert.ToBoolean(node["Visible_DBToWeb"].InnerText.Trim());
                    }
                    catch
                    {
                        gFormConfigure.Visible_DBToWeb = true;
                    }
                    try
                    {
                        gFormConfigure.Visible_DBToDB = Convert.ToBoolean(node["Visible_DBToDB"].InnerText.Trim());
                    }
                    catch
                    {
                        gFormConfigure.Visible_DBToDB = true;
                    }
                    try
                    {
                        gFormConfigure.Visible_Web34 = Convert.ToBoolean(node["Visible_Web34"].InnerText.Trim());
                    }
                    catch
                    {
                        gFormConfigure.Visible_Web34 = true;
                    }
                    try
                    {
                        gFormConfigure.Visible_AuxWin = Convert.ToBoolean(node["Visible_AuxWin"].InnerText.Trim());
                    }
                    catch
                    {
                        gFormConfigure.Visible_AuxWin = true;
                    }
                }
                if (nodeIndex == 1)
                {
                    // An empty or all-blank path becomes "C:\\", so the first four web paths are
                    // never empty after loading. This also requires WebPath to have at least four
                    // slots.
                    if (node["Path_Web1"].InnerText.Trim() != "")
                        gFormConfigure.WebPath[0] = node["Path_Web1"].InnerText.Trim();
                    else
                        gFormConfigure.WebPath[0] = "C:\\";
                    if (node["Path_Web2"].InnerText.Trim() != "")
                        gFormConfigure.WebPath[1] = node["Path_Web2"].InnerText.Trim();
                    else
                        gFormConfigure.WebPath[1] = "C:\\";
                    if (node["Path_Web3"].InnerText.Trim() != "")
                        gFormConfigure.WebPath[2] = node["Path_Web3"].InnerText.Trim();
                    else
                        gFormConfigure.WebPath[2] = "C:\\";
                    if (node["Path_Web4"].InnerText.Trim() != "")
                        gFormConfigure.WebPath[3] = node["Path_Web4"].InnerText.Trim();
                    else
                        gFormConfigure.WebPath[3] = "C:\\";

                    // Unlike the web paths, these six values get no default, so blank text stays
                    // an empty string.
                    gFormConfigure.SVNPath = node["Path_SVN"].InnerText.Trim();
                    gFormConfigure.FTPPath = node["Path_FTP"].InnerText.Trim();
                    gFormConfigure.LocalPath = node["Path_Loacal"].InnerText.Trim();
                    gFormConfigure.DatabasePath = node["Path_Database"].InnerText.Trim();
                    gFormConfigure.TemplatePatnName = node["TemplatePath"].InnerText.Trim();
                    gFormConfigure.NASPatnName = node["NASPath"].InnerText.Trim();
                }
                if (nodeIndex == 2)
                {
                    gFormConfigure.UserName = node["UserName"].InnerText.Trim();
                    gFormConfigure.UserPsw = node["UserPsw"].InnerText.Trim();
                    gFormConfigure.UserIP = node["UserIP"].InnerText.Trim();
                    gFormConfigure.UserDatabase = node["UserDatabase"].InnerText.Trim();
                }
                if (nodeIndex == 3)
                {
                    gFormConfigure.SVNExportPath = node["SVNExportPath"].InnerText.Trim();
                    // If the stored export folder does not exist on this machine, the folder "temp"
                    // in this user's temp path is used instead. SaveRecord then persists that replacement.
                    if (!Directory.Exists(gFormConfigure.SVNExportPath))
                        gFormConfigure.SVNExportPath = Path.GetTempPath() + "temp";
                    // Group 3 uses the lower-case names userName and userPwd, which differ from
                    // the UserName and UserPsw names in group 2.
                    gFormConfigure.SVNUserName = node["userName"].InnerText.Trim();
                    gFormConfigure.SVNUserPsw = node["userPwd"].InnerText.Trim();
                    gFormConfigure.SVNUserConnectString = node["userConnectString"].InnerText.Trim();
                }
                nodeIndex++;
            }
        }
        #endregion

        #region 保存配置文件信息
        /// <summary>
        /// Walks the groups in the same positional order as GetRecord and copies each
        /// gFormConfigure value into its element before saving the whole document.
        /// </summary>
        public void SaveRecord()
        {
            int nodeIndex = 0;
            foreach (XmlNode node in GetXmlConfig.ChildNodes)
            {
                if (nodeIndex == 0)
                {
                    node["Size_DBToWeb"].InnerText = gFormConfigure.Size_DBToWeb;
                    node["Size_DBToDB"].InnerText = gFormConfigure.Size_DBToDB;
                    node["Size_Web1To2"].InnerText = gFormConfigure.Size_Web1To2;
                    node["Size_Web3To4"].InnerText = gFormConfigure.Size_Web3To4;
                    node["Orientation_Web1To2"].InnerText = gFormConfigure.Orientation_Web1To2;
                    node["Orientation_Web3To4"].InnerText = gFormConfigure.Orientation_Web3To4;
                    // bool.ToString writes "True" or "False", which Convert.ToBoolean in GetRecord
                    // parses back unchanged.
                    node["Visible_MainTb"].InnerText = gFormConfigure.Visible_MainTb.ToString();
                    node["Visible_DBToWeb"].InnerText = gFormConfigure.Visible_DBToWeb.ToString();
                    node["Visible_DBToDB"].InnerText = gFormConfigure.Visible_DBToDB.ToString();
                    node["Visible_Web34"].InnerText = gFormConfigure.Visible_Web34.ToString();
                    node["Visible_AuxWin"].InnerText = gFormConfigure.Visible_AuxWin.ToString();
                }
                if (nodeIndex == 1)
                {
                    node["Path_Web1"].InnerText = gFormConfigure.WebPath[0];
                    node["Path_Web2"].InnerText = gFormConfigure.WebPath[1];
                    node["Path_Web3"].InnerText = gFormConfigure.WebPath[2];
                    node["Path_Web4"].InnerText = gFormConfigure.WebPath[3];

                    node["Path_SVN"].InnerText = gFormConfigure.SVNPath;
                    node["Path_FTP"].InnerText = gFormConfigure.FTPPath;
                    node["Path_Loacal"].InnerText = gFormConfigure.LocalPath;
                    node["Path_Database"].InnerText = gFormConfigure.DatabasePath;
                    node["TemplatePath"].InnerText = gFormConfigure.TemplatePatnName;
                    node["NASPath"].InnerText = gFormConfigure.NASPatnName;
                }
                if (nodeIndex == 2)
                {
                    node["UserName"].InnerText = gFormConfigure.UserName;
                    node["UserPsw"].InnerText = gFormConfigure.UserPsw;
                    node["UserIP"].InnerText = gFormConfigure.UserIP;
                    node["UserDatabase"].InnerText = gFormConfigure.UserDatabase;
                }
                if (nodeIndex == 3)
                {
                    node["SVNExportPath"].InnerText = gFormConfigure.SVNExportPath;
                    node["userName"].InnerText = gFormConfigure.SVNUserName;
                    node["userPwd"].InnerText = gFormConfigure.SVNUserPsw;
                    node["userConnectString"].InnerText = gFormConfigure.SVNUserConnectString;
                }
                nodeIndex++;
            }
            // The target is chosen by whether the subfolder file exists at save time, not by which
            // file GetRecord loaded.
            if (File.Exists(Environment.CurrentDirectory + "\\物料查询工具\\Config.xml"))
            {
                xml.Save(Environment.CurrentDirectory + "\\物料查询工具\\Config.xml");
            }
            else
            {
                xml.Save(Environment.CurrentDirectory + "\\Config.xml");
            }
        }
        #endregion

        #region 获取SVN的读写配置
        /// <summary>
        /// Appends, never clears: the values are added after whatever the four lists already hold.
        /// All four lists must be non-null. If the root lacks any of the four group elements,
        /// Element returns null and the Nodes call throws.
        /// </summary>
        public void GetSepecalRecord(String XmlPath,ref List<string> Version,ref List<string> VersionInfo,ref List<string> Datatime,ref List<string> Author)
        {
            
            // XElement.Load without options drops indentation whitespace, so an indented file
            // yields only element children for the casts below.
            XElement DataRecord = XElement.Load(XmlPath);
            XElement VersionValue = DataRecord.Element("Version");
            XElement VersioninfoValue=DataRecord.Element("VersionInfo");
            XElement DatatimeValue=DataRecord.Element("DataTime");
            XElement AuthorValue=DataRecord.Element("Author");
            List<XNode> VersionList = VersionValue.Nodes().ToList();
            for (int i = 0; i <= VersionList.Count()-1; i++)
            {
                // Each child element gives its text as stored, so "<v1>a&amp;b</v1>" yields "a&b".
                // A child that is not an element (a bare text node) throws InvalidCast, and a
                // self-closing child "<v1 />" yields an empty string.
                Version.Add(((XElement)VersionList[i]).Value);
            }
            // The lists are filled separately, so they line up index by index only when every
            // group has the same number of children, as AddChirlInfo keeps them.
            List<XNode> VersionInfoList = VersioninfoValue.Nodes().ToList();
            for (int i = 0; i <= VersionInfoList.Count() - 1; i++)
            {
                VersionInfo.Add(((XElement)VersionInfoList[i]).Value);
            }
            List<XNode> DatatimeList = DatatimeValue.Nodes().ToList();
            for (int i = 0; i <= DatatimeList.Count() - 1; i++)
            {
                Datatime.Add(((XElement)DatatimeList[i]).Value);
            }
            List<XNode> AuthorList = AuthorValue.Nodes().ToList();
            for (int i = 0; i <= AuthorList.Count() - 1; i++)
            {
                Author.Add(((XElement)AuthorList[i]).Value);
            }
        }
        /// <summary>
        /// Appends one element named RootName, holding a fixed placeholder text, under the document
        /// element, then saves over the same file. A name that is not a valid XML name makes
        /// CreateElement throw, and repeated calls add duplicates.
        /// </summary>
        public void AddRootRecord(String XmlPath,String RootName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(XmlPath);
            XmlElement xmlElement = doc.DocumentElement;

            XmlElement NewRoot = doc.CreateElement(RootName);
            NewRoot.InnerText = "文本";
            xmlElement.AppendChild(NewRoot);
            doc.Save(XmlPath);
        }
        /// <summary>
        /// Builds a new document with a utf-8 declaration, a root named RootName1 and the four
        /// empty group elements, and overwrites any existing file at XmlPath.
        /// </summary>
        public void CreateXMLRecord(String XmlPath,String RootName1)
        {
            
            XmlDocument myxmldoc = new XmlDocument();

            XmlDeclaration dec = myxmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
            myxmldoc.AppendChild(dec);

            XmlElement root = myxmldoc.CreateElement(RootName1);
            myxmldoc.AppendChild(root);

            XmlElement childElement = myxmldoc.CreateElement("Version");
            // The XPath lookup finds the root element just appended, so each group lands under it,
            // in the order Version, VersionInfo, DataTime, Author.
            XmlNode nodedoc = myxmldoc.SelectSingleNode(RootName1);
            if (nodedoc != null)
            {
                nodedoc.AppendChild(childElement);
            }

            childElement = myxmldoc.CreateElement("VersionInfo");
            nodedoc = myxmldoc.SelectSingleNode(RootName1);
            if (nodedoc != null)
            {
                nodedoc.AppendChild(childElement);
            }

            childElement = myxmldoc.CreateElement("DataTime");
            nodedoc = myxmldoc.SelectSingleNode(RootName1);
            if (nodedoc != null)
            {
                nodedoc.AppendChild(childElement);
            }

            childElement = myxmldoc.CreateElement("Author");
            nodedoc = myxmldoc.SelectSingleNode(RootName1);
            if (nodedoc != null)
            {
                nodedoc.AppendChild(childElement);
            }

                myxmldoc.Save(XmlPath);
        }
        //添加节点内容
        public void AddChirlInfo(String XmlPath, String ChirlName1,String ChirlName1Data,String ChirlName2,String ChirlName2Data, String ChirlName3, String ChirlName3Data, String ChirlName4, String ChirlName4Data)
        {
            // Adds one child to each of the four groups in a single load-and-save. For example, a
            // call with ("v3","1.2",...) makes GetSepecalRecord return "1.2" as the last Version
            // entry, with the matching info, time and author at the same index.
            XmlDocument doc = new XmlDocument();
            doc.Load(XmlPath);
            //找到已知的元素的结点
            XmlNode DataRecordXml = doc.SelectSingleNode("DataRecord");
            // This requires the document element to be named DataRecord. With any other root name,
            // DataRecordXml is null and this line throws NullReferenceException. A missing group
            // element throws on its AppendChild in the same way.
            XmlNode VersionXml = DataRecordXml.SelectSingleNode("Version");
            //创建一个新的元素的结点，声明这个结点属于doc这个Document对象
            XmlElement newElement1 = doc.CreateElement(ChirlName1);
            newElement1.InnerText = ChirlName1Data;
            VersionXml.AppendChild(newElement1);
            XmlNode VersionInfoXml = DataRecordXml.SelectSingleNode("VersionInfo");
            XmlElement newElement2 = doc.CreateElement(ChirlName2);
            newElement2.InnerText = ChirlName2Data;
            VersionInfoXml.AppendChild(newElement2);
            XmlNode DataTimeXml = DataRecordXml.SelectSingleNode("DataTime");
            XmlElement newElement3 = doc.CreateElement(ChirlName3);
            newElement3.InnerText = ChirlName3Data;
            DataTimeXml.AppendChild(newElement3);
            XmlNode AuthorXml = DataRecordXml.SelectSingleNode("Author");
            XmlElement newElement4 = doc.CreateElement(ChirlName4);
            newElement4.InnerText = ChirlName4Data;
            AuthorXml.AppendChild(newElement4);
            doc.Save(XmlPath);
        }
        #endregion
    }
}
