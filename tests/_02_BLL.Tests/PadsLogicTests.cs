/*
 * Drives PadsLogic_Deal against an in-memory schematic that the constructor builds before each
 * test: R1 with seven attributes, a MARK part and C2 with only a Value attribute. The schematic's
 * application object is then handed to the deal. xUnit makes a new instance for every test, so
 * each test starts from these three parts. The tests cover the process count kept in
 * sModel_SCHData, how parts turn into ComponentTable rows, how designators are chosen when parts
 * are placed, selection with its view extents, and edits to attributes and footprints.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _02_BLL;
using PowerLogicStandIn;
using Xunit;

namespace _02_BLL.Tests
{
    public class PadsLogicTests
    {
        private readonly SchematicApplication schematic = new SchematicApplication("D:\\prj\\board.sch");
        private readonly PadsLogic_Deal deal = new PadsLogic_Deal();

        public PadsLogicTests()
        {
            // Each of R1's attributes is valued as its own name plus "-R1", so ReadsPartsIntoTable
            // can tell which attribute filled which column; for example, "Value" gives "Value-R1".
            Part r1 = schematic.Document.Place("RES0603", "R1");
            foreach (var attribute in new[] { "Parts Number", "Parts DES", "Value", "Value2", "模块电路名称", "CBB编码", "CBB名称" })
                r1.AttributeList.Add(new System.Collections.Generic.KeyValuePair<string, string>(attribute, attribute + "-R1"));
            // MARK carries no attributes, and ReadsPartsIntoTable expects it to be left out of
            // ComponentTable.
            schematic.Document.Place("MARK", "MARK");
            // C2 has only Value, so its other table columns stay DBNull and the edit test starts
            // from a one-entry attribute list.
            schematic.Document.Place("CAP0402", "C2").AttributeList.Add(new System.Collections.Generic.KeyValuePair<string, string>("Value", "100nF"));
            // Connects the deal to this schematic, whose state the tests then inspect directly
            // through schematic.Document.
            deal.pcbAppCurrent = schematic.AsApplication();
        }

        [Fact]
        public void CountsEditorProcessesOncePerCall()
        {
            // Copies the sleep program into a fresh temp folder under the name powerlogic and
            // makes it executable, so a process with that name runs for 30 seconds while the count
            // is taken.
            string folder = Path.Combine(Path.GetTempPath(), "plog-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string editor = Path.Combine(folder, "powerlogic");
            File.Copy("/bin/sleep", editor);
            SvnServerFixture.Run("chmod", "+x", editor);
            using (Process running = Process.Start(new ProcessStartInfo(editor, "30") { UseShellExecute = false }))
            {
                // Two calls in a row must still leave SCHnub at 1, so each call sets the count
                // afresh instead of adding to it.
                deal.GetPowerLogicProcesses();
                deal.GetPowerLogicProcesses();
                Assert.Equal(1, deal.sModel_SCHData.SCHnub);
                // Killing and awaiting the process means it is gone before
                // ConnectPowerLogicProcesses looks for it.
                running.Kill();
                running.WaitForExit();
            }
            Directory.Delete(folder, true);
            // With no such process left, connecting returns false and the count falls back to 0.
            Assert.False(deal.ConnectPowerLogicProcesses());
            Assert.Equal(0, deal.sModel_SCHData.SCHnub);
        }

        [Fact]
        public void ReadsPartsIntoTable()
        {
            // Rows follow placement order, R1 then C2, and MARK gets no row.
            deal.GetComponent();
            Assert.Equal(new[] { "R1", "C2" }, deal.ComponentTable.Rows.Cast<DataRow>().Select(r => r["位号"]));
            DataRow r1 = deal.ComponentTable.Rows[0];
            // R1's attributes map to columns as checked here: Parts Number goes to 编码, Value goes
            // to 厂家型号1, and CBB名称 keeps its own name.
            Assert.Equal("Parts Number-R1", r1["编码"]);
            Assert.Equal("Value-R1", r1["厂家型号1"]);
            Assert.Equal("CBB名称-R1", r1["CBB名称"]);
            // C2's Value is expected in 数值, whereas R1's Value went to 厂家型号1; a column with no
            // matching attribute holds DBNull.
            Assert.Equal("100nF", deal.ComponentTable.Rows[1]["数值"]);
            Assert.Equal(DBNull.Value, deal.ComponentTable.Rows[1]["编码"]);
        }

        [Fact]
        public void PlacesPartWithDesignatorFromType()
        {
            // The expected designators run on from the three parts already placed: R4, then X5
            // once the type is 其他. After C7 is placed by hand, the next capacitor gets C8 instead
            // of C7.
            string refDes = "";
            deal.sModel_SCHData.SCHComponentName = "RES0805";
            deal.sModel_SCHData.SCHComponentType = "贴片电阻";
            deal.AddComponent(ref refDes);
            Assert.Equal("R4", refDes);
            deal.sModel_SCHData.SCHComponentType = "其他";
            deal.AddComponent(ref refDes);
            Assert.Equal("X5", refDes);
            // A designator already in use is passed over.
            schematic.Document.Place("CAP0402", "C7");
            deal.sModel_SCHData.SCHComponentType = "电容";
            deal.AddComponent(ref refDes);
            Assert.Equal("C8", refDes);

            // Parts[3] is the first part added here, R4, and it is expected at (400, 400) with its
            // part type registered in Types.
            Part placed = schematic.Document.Parts[3];
            Assert.Equal(new object[] { "R4", "RES0805", 400.0, 400.0 }, new object[] { placed.Name, placed.PartType, placed.X, placed.Y });
            Assert.Contains(schematic.Document.Types, t => t.Name == "RES0805");
        }

        [Fact]
        public void SelectsAndDeselectsPart()
        {
            deal.SelectionComponent("C2");
            Assert.Equal(new[] { "C2" }, schematic.Document.Selected);
            // Selecting C2 is also expected to set the view so that all four extents equal 400.
            Assert.Equal(new[] { 400.0, 400.0, 400.0, 400.0 }, schematic.Document.View.Extents);
            deal.NoSelectionComponent("C2");
            Assert.Empty(schematic.Document.Selected);
        }

        [Fact]
        public void EditsPartAttributesAndFootprint()
        {
            ComboBox names = new ComboBox();
            // The combo box gets all seven of R1's attribute names, and the first one is selected.
            deal.GetComponentAttributes("R1", ref names);
            Assert.Equal(7, names.Items.Count);
            Assert.Equal("Parts Number", names.SelectedItem);

            TextBox value = new TextBox { Text = "old" };
            // The text box takes the attribute's value when the attribute exists; for an unknown
            // name its text stays as it was, still 100nF from the line before.
            deal.SetComponentAttributes("C2", "Value", ref value);
            Assert.Equal("100nF", value.Text);
            deal.SetComponentAttributes("C2", "Missing", ref value);
            Assert.Equal("100nF", value.Text);

            // Add appends and Replace changes in place, throwing ArgumentException for an unknown
            // name, so C2's list ends as Value then Parts Number.
            deal.AddComponentAttributes("C2", "Parts Number", "C-001");
            deal.ReplaceComponentAttributes("C2", "Value", "1uF");
            Assert.Throws<ArgumentException>(() => deal.ReplaceComponentAttributes("C2", "Missing", "x"));
            // Deleting from R1 rather than C2 keeps C2's list at exactly the two entries checked
            // below.
            deal.DeleteComponentAttributes("R1", "Value2");
            deal.ReplaceComponentFootprint("C2", "C0603");

            Part c2 = schematic.Document.Parts[2];
            Assert.Equal(new[] { "Value=1uF", "Parts Number=C-001" }, c2.AttributeList.Select(a => a.Key + "=" + a.Value));
            Assert.DoesNotContain(schematic.Document.Parts[0].AttributeList, a => a.Key == "Value2");
            Assert.Equal("C0603", c2.Footprint);
        }
    }
}
