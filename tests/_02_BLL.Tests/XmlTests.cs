/*
 * Tests Xml_Deal in a WorkFolder that holds a copy of the shipped Config.xml. Settings load into
 * gFormConfigure, and saved changes are read back by a new instance. A Config.xml in the 物料查询工具
 * subfolder takes precedence for both reading and saving. Version records are created, appended
 * and read back as four parallel lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using _02_BLL;
using Xunit;

namespace _02_BLL.Tests
{
    public class XmlTests
    {
        [Fact]
        public void SettingsLoadChangeSaveReload()
        {
            using (WorkFolder folder = new WorkFolder("Config.xml"))
            {
                Xml_Deal settings = new Xml_Deal();
                settings.GetRecord();
                // These expectations match the shipped Config.xml, so editing that file means
                // editing them too.
                Assert.Equal("127.0.0.1,14330", settings.gFormConfigure.UserIP);
                Assert.Equal("C:\\", settings.gFormConfigure.WebPath[3]);
                Assert.True(settings.gFormConfigure.Visible_AuxWin);

                settings.gFormConfigure.UserName = "0042";
                settings.gFormConfigure.Visible_DBToDB = false;
                settings.SaveRecord();

                Xml_Deal reloaded = new Xml_Deal();
                reloaded.GetRecord();
                Assert.Equal("0042", reloaded.gFormConfigure.UserName);
                Assert.False(reloaded.gFormConfigure.Visible_DBToDB);
                // WebPath[0] is expected to be C:\ as well, just as WebPath[3] was before the
                // save.
                Assert.Equal("C:\\", reloaded.gFormConfigure.WebPath[0]);
            }
        }

        [Fact]
        public void SettingsInToolSubfolderComeFirst()
        {
            using (WorkFolder folder = new WorkFolder("Config.xml"))
            {
                string sub = Path.Combine(folder.Path, "物料查询工具");
                Directory.CreateDirectory(sub);
                XDocument copy = XDocument.Load("Config.xml");
                // Only the subfolder copy gets a different UserIP, so the value that loads shows
                // which file was read.
                copy.Root.Element("Database").Element("UserIP").Value = "10.0.0.9";
                // "maybe" cannot be read as a boolean, and Visible_MainTb is expected to come out
                // true.
                copy.Root.Element("Layout").Element("Visible_MainTb").Value = "maybe";
                copy.Save(Path.Combine(sub, "Config.xml"));

                Xml_Deal settings = new Xml_Deal();
                settings.GetRecord();
                Assert.Equal("10.0.0.9", settings.gFormConfigure.UserIP);
                Assert.True(settings.gFormConfigure.Visible_MainTb);

                settings.gFormConfigure.UserPsw = "changed";
                settings.SaveRecord();
                // Saving goes to the subfolder copy, while the root Config.xml keeps its empty
                // UserPsw.
                Assert.Equal("changed", XDocument.Load(Path.Combine(sub, "Config.xml")).Root.Element("Database").Element("UserPsw").Value);
                Assert.Equal("", XDocument.Load("Config.xml").Root.Element("Database").Element("UserPsw").Value);
            }
        }

        [Fact]
        public void VersionRecordCreateAddReadBack()
        {
            using (WorkFolder folder = new WorkFolder())
            {
                string path = Path.Combine(folder.Path, "Record.xml");
                Xml_Deal record = new Xml_Deal();
                // CreateXMLRecord makes a new file with DataRecord as its root; each AddChirlInfo
                // call appends one entry built from four name and value pairs.
                record.CreateXMLRecord(path, "DataRecord");
                record.AddChirlInfo(path, "V1", "1.0", "I1", "first", "D1", "2026-01-01", "A1", "li");
                record.AddChirlInfo(path, "V2", "1.1", "I2", "second", "D2", "2026-02-01", "A2", "wang");

                List<string> versions = new List<string>(), infos = new List<string>(), dates = new List<string>(), authors = new List<string>();
                // The four lists come back in the order the entries were added, one item per entry
                // in each list.
                record.GetSepecalRecord(path, ref versions, ref infos, ref dates, ref authors);
                Assert.Equal(new[] { "1.0", "1.1" }, versions);
                Assert.Equal(new[] { "first", "second" }, infos);
                Assert.Equal(new[] { "2026-01-01", "2026-02-01" }, dates);
                Assert.Equal(new[] { "li", "wang" }, authors);

                // AddRootRecord adds a Remark element directly under the root, and its text is
                // expected to be 文本.
                record.AddRootRecord(path, "Remark");
                Assert.Equal("文本", XDocument.Load(path).Root.Element("Remark").Value);
            }
        }
    }
}
