// Stand-in for Microsoft.Office.Interop.Excel. Excel is a host program reached through COM, which Mono
// lacks, so this keeps the cells in memory: Workbooks.Open reads a CSV file's cells, Workbook.SaveAs
// writes them as a SpreadsheetML 2003 XML workbook, whatever format is asked for. Only what Excel_Deal calls.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.VisualBasic.FileIO;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat
    {
        xlExcel8 = 56,
        xlOpenXMLWorkbook = 51
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
        xlShared = 2
    }

    /// <summary>Holds Application.Application: C# lets no class declare a member of its own name.</summary>
    public class _Application
    {
        public Application Application { get { return (Application)this; } }
    }

    public class Application : _Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        /// <summary>
        /// Setting Visible shows nothing here, whereas Excel shows or hides its window.
        /// </summary>
        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; } = true;

        public Workbooks Workbooks { get; }

        internal Workbook ActiveWorkbook { get; set; }

        /// <summary>The cells of the active workbook's first sheet.</summary>
        public Range Cells { get { return ActiveWorkbook.Sheet.Cells; } }

        /// <summary>
        /// Only the active workbook is dropped here. Excel itself ends its process and closes its
        /// workbooks.
        /// </summary>
        public void Quit()
        {
            ActiveWorkbook = null;
        }
    }

    public class Workbooks
    {
        private readonly Application application;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// Template is ignored here, and the workbook always gets one sheet named Sheet1.
        /// </summary>
        public Workbook Add(object Template)
        {
            return application.ActiveWorkbook = new Workbook("Sheet1");
        }

        /// <summary>Opens a CSV file: each line a row, each comma-separated field a cell.</summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            Workbook workbook = new Workbook(Path.GetFileNameWithoutExtension(Filename));
            using (TextFieldParser parser = new TextFieldParser(Filename, Encoding.Default))
            {
                parser.SetDelimiters(",");
                parser.HasFieldsEnclosedInQuotes = true;
                for (int row = 1; !parser.EndOfData; row++)
                {
                    string[] fields = parser.ReadFields();
                    for (int col = 1; col <= fields.Length; col++)
                    {
                        if (fields[col - 1] != "")
                            workbook.Sheet.Cells[row, col] = fields[col - 1];
                    }
                }
            }
            return application.ActiveWorkbook = workbook;
        }
    }

    public class Workbook
    {
        private static readonly XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";

        internal readonly Worksheet Sheet;

        internal Workbook(string sheetName)
        {
            Sheet = new Worksheet(sheetName);
            Worksheets = new Sheets(Sheet);
        }

        public Sheets Worksheets { get; }

        /// <summary>Writes the cells to Filename as SpreadsheetML 2003 XML.</summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
            XElement table = new XElement(ss + "Table");
            foreach (var row in Sheet.Values.GroupBy(c => c.Key.Key).OrderBy(r => r.Key))
            {
                XElement rowElement = new XElement(ss + "Row", new XAttribute(ss + "Index", row.Key));
                foreach (var cell in row.OrderBy(c => c.Key.Value))
                {
                    bool number = cell.Value.Value is double;
                    XElement cellElement = new XElement(ss + "Cell", new XAttribute(ss + "Index", cell.Key.Value),
                        new XElement(ss + "Data", new XAttribute(ss + "Type", number ? "Number" : "String"),
                            number ? ((double)cell.Value.Value).ToString(CultureInfo.InvariantCulture) : System.Convert.ToString(cell.Value.Value)));
                    if (cell.Value.Font.Bold)
                        cellElement.Add(new XAttribute(ss + "StyleID", "Bold"));
                    rowElement.Add(cellElement);
                }
                table.Add(rowElement);
            }
            XDocument document = new XDocument(
                new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""),
                new XElement(ss + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", ss),
                    new XElement(ss + "Styles", new XElement(ss + "Style", new XAttribute(ss + "ID", "Bold"),
                        new XElement(ss + "Font", new XAttribute(ss + "Bold", "1")))),
                    new XElement(ss + "Worksheet", new XAttribute(ss + "Name", Sheet.Name), table)));
            document.Save((string)Filename);
        }

        /// <summary>
        /// Does nothing here, so SaveChanges saves nothing and the workbook stays active. Excel's
        /// Close saves when asked and closes the workbook.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
        }
    }

    public class Sheets
    {
        private readonly Worksheet[] sheets;

        internal Sheets(params Worksheet[] sheets)
        {
            this.sheets = sheets;
        }

        /// <summary>Index is 1-based.</summary>
        public object this[object Index]
        {
            // Only a number works here; a sheet name throws FormatException. Excel also takes a
            // sheet name.
            get { return sheets[System.Convert.ToInt32(Index) - 1]; }
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<KeyValuePair<int, int>, Range> Values = new Dictionary<KeyValuePair<int, int>, Range>();

        internal Worksheet(string name)
        {
            Name = name;
            Cells = new Range(this, 1, 1);
        }

        public string Name { get; }

        public Range Cells { get; }
    }

    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int row;
        private readonly int column;

        internal Range(Worksheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        public object Value { get; set; }

        public Font Font { get; } = new Font();

        /// <summary>
        /// The cell at RowIndex, ColumnIndex counted from this range's top left, 1-based. As in Excel, a
        /// text that starts with an apostrophe is kept as text without it, and other numeric text becomes a number.
        /// </summary>
        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get { return Cell(RowIndex, ColumnIndex); }
            set
            {
                string text = value as string;
                Range cell = Cell(RowIndex, ColumnIndex);
                if (text != null && text.StartsWith("'"))
                    cell.Value = text.Substring(1);
                else if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                    cell.Value = number;
                else
                    cell.Value = value;
            }
        }

        private Range Cell(object RowIndex, object ColumnIndex)
        {
            var key = new KeyValuePair<int, int>(row + System.Convert.ToInt32(RowIndex) - 1, column + System.Convert.ToInt32(ColumnIndex) - 1);
            // Reading a cell also creates it here, so SaveAs writes it as an empty String cell. In
            // Excel, a read leaves the cell blank.
            if (!sheet.Values.TryGetValue(key, out Range cell))
                sheet.Values[key] = cell = new Range(sheet, key.Key, key.Value);
            return cell;
        }
    }

    public class Font
    {
        public bool Bold { get; set; }
    }
}
