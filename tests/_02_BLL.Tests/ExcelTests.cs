/*
 * Tests Excel_Deal's two exports. One writes a DataGridView as an XML Spreadsheet 2003 workbook;
 * the other writes a BOM report as a CSV and then as an .xls beside it. Cells reads any written
 * workbook back into string arrays in the spreadsheet namespace, marking numeric and styled cells,
 * so the assertions compare plain arrays. Both tests work in a WorkFolder.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using _02_BLL;
using Xunit;

namespace _02_BLL.Tests
{
    public class ExcelTests
    {
        private static readonly XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";

        private static DataGridView Grid()
        {
            // With AllowUserToAddRows off, the grid holds only the added rows and no blank new-row
            // line. Code cells are typed string, and "0012" is expected to stay text in every
            // export.
            DataGridView grid = new DataGridView { AllowUserToAddRows = false };
            grid.Columns.Add("id", "序号");
            grid.Columns.Add("code", "编码");
            grid.Columns.Add("name", "名称");
            grid.Rows.Add("1", "0012", "电阻");
            grid.Rows.Add("2", "0034", "电容");
            foreach (DataGridViewRow row in grid.Rows)
                row.Cells[1].ValueType = typeof(string);
            return grid;
        }

        /// <summary>The written workbook's cells, row by row, each "text" or "text|Number"; bold cells end in "*".</summary>
        private static List<string[]> Cells(string path)
        {
            // Each cell becomes its text, with "|Number" added when its Data Type is Number and
            // "*" added when it carries any StyleID.
            return XDocument.Load(path).Descendants(ss + "Row").Select(row => row.Elements(ss + "Cell").Select(cell =>
                cell.Value + ((string)cell.Element(ss + "Data").Attribute(ss + "Type") == "Number" ? "|Number" : "")
                + (cell.Attribute(ss + "StyleID") != null ? "*" : "")).ToArray()).ToList();
        }

        [Fact]
        public void GridToExcelFile()
        {
            using (WorkFolder folder = new WorkFolder())
            {
                string path = Path.Combine(folder.Path, "out.xls");
                Excel_Deal excel = new Excel_Deal();
                DataGridView grid = Grid();
                grid.Rows.Add("3", null, "电感");
                grid.Rows[2].Cells[1].ValueType = typeof(string);
                // With 1 as the last argument, the 序号 column is expected to be left out. Rows then
                // hold only 编码 and 名称, with a bold header. The first cell gets Index 2, placing it
                // in the second column. The null code of the third row becomes an empty cell.
                Assert.True(excel.SavetoExcel(grid, path, 1));

                List<string[]> cells = Cells(path);
                Assert.Equal(new[] { "编码*", "名称*" }, cells[0]);
                Assert.Equal(new[] { "0012", "电阻" }, cells[1]);
                Assert.Equal(new[] { "0034", "电容" }, cells[2]);
                Assert.Equal(new[] { "", "电感" }, cells[3]);
                Assert.Equal("2", XDocument.Load(path).Descendants(ss + "Cell").First().Attribute(ss + "Index").Value);

                // A blank path and a grid with no rows are both expected to give false.
                Assert.False(excel.SavetoExcel(Grid(), " ", 0));
                DataGridView empty = Grid();
                empty.Rows.Clear();
                Assert.False(excel.SavetoExcel(empty, path, 0));
            }
        }

        [Fact]
        public void BomReportToCsvThenXls()
        {
            using (WorkFolder folder = new WorkFolder())
            {
                // A spreadsheet program the user has open is left running.
                string program = Path.Combine(folder.Path, "EXCEL");
                // A copy of /bin/sleep named EXCEL gives a running process of that name that waits
                // 30 seconds. The test checks that it has not exited after the export, then ends
                // it itself.
                File.Copy("/bin/sleep", program);
                SvnServerFixture.Run("chmod", "+x", program);
                using (Process userExcel = Process.Start(new ProcessStartInfo(program, "30") { UseShellExecute = false }))
                {
                    Excel_Deal excel = new Excel_Deal();
                    DataGridView grid = Grid();
                    // A failed export (a cost list shorter than its names) leaves its lines behind; the next report holds none of them.
                    Assert.False(excel.SaveCVStoExcel(folder.Path, Grid(), new List<string> { "电源", "运放" }, new List<string> { "3.5" },
                        new List<string>(), new List<string>(), new List<string>(), new List<string>()));
                    // A name with a comma and quotes checks CSV quoting. The field is expected
                    // wrapped in quotes with inner quotes doubled, and the code gets a leading
                    // apostrophe.
                    grid[2, 0].Value = "电阻 10k,\"1%\"";
                    Assert.True(excel.SaveCVStoExcel(folder.Path, grid, new List<string> { "电源" }, new List<string> { "3.5" },
                        new List<string> { "CBB1" }, new List<string> { "40%" }, new List<string> { "A" }, new List<string> { "75" }));
                    Assert.False(userExcel.HasExited);
                    userExcel.Kill();
                    userExcel.WaitForExit();
                }

                // The report file carries a prefix before _导出数据结果.csv, and exactly one such file
                // must exist, with no unprefixed one.
                Assert.False(File.Exists(Path.Combine(folder.Path, "导出数据结果.csv")));
                string csv = Directory.GetFiles(folder.Path, "*_导出数据结果.csv").Single();
                string[] lines = File.ReadAllLines(csv);
                Assert.Equal("序号,编码,名称", lines[0]);
                Assert.Equal("1,'0012,\"电阻 10k,\"\"1%\"\"\"", lines[1]);
                // Nine lines: the header, the two grid rows, and six more from the lists passed to
                // the successful call.
                Assert.Equal(9, lines.Length);

                List<string[]> cells = Cells(Path.ChangeExtension(csv, ".xls"));
                // In the .xls, the 序号 values come back as numbers, while the code stays text with
                // its leading zeros and the name is unquoted.
                Assert.Equal(new[] { "1|Number", "0012", "电阻 10k,\"1%\"" }, cells[1]);
                Assert.Equal(new[] { "2|Number", "0034", "电容" }, cells[2]);
                Assert.Equal(new[] { "模块电路名称", "模块电路成本" }, cells[3]);
                Assert.Equal(new[] { "电源", "3.5" }, cells[4]);
                Assert.Equal(new[] { "A", "75" }, cells[8]);
            }
        }
    }
}
