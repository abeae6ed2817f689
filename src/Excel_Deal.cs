/*
 * Moves grid data between Excel files and the application. It reads one sheet of an .xls or .xlsx
 * file through OLE DB, or exports a DataGridView either directly through Excel automation or as a
 * CSV report. The CSV export writes the grid and then three two-column summary sections. It
 * renames the file with a time stamp and passes it to CSVSaveasXLS for conversion to .xls.
 * CSVSaveasXLS starts its own Excel instance and afterwards kills the Excel processes that were
 * not running before it began. CsvField quotes values so commas, quotes and line breaks survive in
 * the CSV.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Data.OleDb;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;

namespace _02_BLL
{
    /// <summary>
    /// Excel表处理
    /// </summary>
    public class Excel_Deal
    {
        /// <summary>
        /// NG连接内容
        /// </summary>
        /// <param name="ExcelPathTemp"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        public DataTable TableLink(string ExcelPathTemp, int Index)
        {
            // The extension match is case-sensitive, so ".XLSX" falls to default and an empty
            // table comes back.
            string FileType = System.IO.Path.GetExtension(ExcelPathTemp);
            DataTable CaseTableTemp = new DataTable();
            OleDbConnection connection = null;
            switch (FileType)
            {
                case ".xls":
                    // HDR=YES makes the sheet's first row the column names.
                    connection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ExcelPathTemp + ";Extended Properties=\"Excel 8.0;HDR=YES;IMEX=0;\"");
                    break;

                case ".xlsx":
                    connection = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + ExcelPathTemp + ";Extended Properties=\"Excel 12.0;HDR=YES;IMEX=0;\"");
                    break;

                default:
                    connection = null;
                    break;
            }
            if (connection == null)
            {

                return CaseTableTemp;
            }

            connection.Open();
            DataSet ds = new DataSet();
            string tablename;
            try
            {
                // Index is a position in the list of tables OLE DB reports, which can include
                // named ranges as well as sheets. An out-of-range Index throws, and the connection
                // is still closed by finally.
                DataTable dt1 = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null); //获取指定的表名
                tablename = dt1.Rows[Index]["Table_Name"].ToString();
                string sqlComm = "select * from [" + tablename + "]";
                OleDbDataAdapter oada = new OleDbDataAdapter(sqlComm, connection);
                oada.Fill(ds, tablename);
            }
            finally
            {
                // Closes the connection whether or not the read succeeded; any exception still
                // propagates to the caller.
                connection.Close();
            }
            CaseTableTemp = ds.Tables[tablename];
            return CaseTableTemp;
        }

        /// <summary>
        /// DataGridView导出EXCEL表格
        /// </summary>
        /// <param name="dataGridView">DataGridView控件名称DataGridView</param>
        /// <param name="epath">导出到路径名</param>
        /// <returns></returns>
        public bool SavetoExcel(System.Windows.Forms.DataGridView dataGridView, string epath, int StartColums)
        {
            // Excel starts before the checks, which is why each early return calls Quit.
            Excel.Application excel = new Excel.Application();
            string filepath = epath;
            if (string.IsNullOrEmpty(filepath.Trim()))
            {
                excel.Quit();
                return false;
            }
            if (dataGridView.Rows.Count == 0)
            {
                excel.Quit();
                return false;
            }
            Excel.Workbook excelWorkBook = excel.Application.Workbooks.Add(true);
            excel.Visible = false;
            // Columns before StartColums are skipped, but the rest keep their grid positions. With
            // StartColums 1, grid column 1 lands in sheet column B and column A stays empty.
            // Headers go in row 1 and data starts at row 2.
            for (int j = StartColums; j < dataGridView.ColumnCount; j++)
            {
                excel.Cells[1, j + 1] = dataGridView.Columns[j].HeaderText;
                excel.Cells[1, j + 1].Font.Bold = true;
            }
            for (int i = 0; i <= dataGridView.RowCount - 1; i++)
            {
                for (int j = StartColums; j < dataGridView.ColumnCount; j++)
                {
                    if (dataGridView[j, i].ValueType == typeof(string))
                    {
                        // The leading apostrophe makes Excel keep the value as text, so "00123"
                        // keeps its zeros.
                        excel.Cells[i + 2, j + 1] = "'" + Convert.ToString(dataGridView[j, i].Value);
                    }
                    else
                    {
                        excel.Cells[i + 2, j + 1] = Convert.ToString(dataGridView[j, i].Value);
                    }
                }
            }
            excel.DisplayAlerts = false;
            // Any path not ending in ".xls", including ".xlsx" or no extension at all, is saved as
            // an Open XML workbook.
            Excel.XlFileFormat fileFormat = filepath.EndsWith(".xls") ? Excel.XlFileFormat.xlExcel8 : Excel.XlFileFormat.xlOpenXMLWorkbook;
            excelWorkBook.SaveAs(filepath, fileFormat, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, Excel.XlSaveAsAccessMode.xlShared, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            excel.DisplayAlerts = true;
        
            excel.Quit();
            excel = null;
            return true;
        }
    
        /// <summary>
        /// 保存数据表为Excel表格   规范器件库的删除OverFlow 的模板条件
        /// </summary>
        /// <param name="SelectedPath">"保存文件路径！"</param>
        /// <param name="dataGridView">"表格内容！"</param>
        /// <param name="ModelCurcuitNameLst">"导出EXCEL表格内！"</param>
        /// <param name="ModelCurcuitCostLst">"导出EXCEL表格内！"</param>
        /// <param name="CBBNameLst">"导出EXCEL表格内！"</param>
        /// <param name="CBBDutyLst">"导出EXCEL表格内！"</param>
        /// <param name="PropritNameLst">"导出EXCEL表格内！"</param>
        /// <param name="PropritDutyLst">"导出EXCEL表格内！"</param>
        public bool SaveCVStoExcel(string SelectedPath, DataGridView dataGridView, List<string> ModelCurcuitNameLst, List<string> ModelCurcuitCostLst, List<string> CBBNameLst,
            List<string> CBBDutyLst, List<string> PropritNameLst, List<string> PropritDutyLst)
        {
            StreamWriter sw = null;
            try
            {
            string savePath = SelectedPath; //路径选择对话框路径设定
            string SourceFilePath = Directory.GetCurrentDirectory();
            string sourcePath = SourceFilePath + @"\template.csv"; //当前目录下的模板文件
            // A template under the 物料查找工具 subfolder takes precedence over the one in the working
            // directory.
            if (File.Exists(Environment.CurrentDirectory + @"\物料查找工具\template.csv"))
            {
                sourcePath = SourceFilePath + @"\物料查找工具\template.csv";
            }
            string digtpath = savePath + "\\导出数据结果.csv";
            FileInfo t = new FileInfo(sourcePath);
            if (t.Exists)
            {
                t.CopyTo(digtpath, true);
            }
            // With a template, its copied content stays at the top and the grid follows; without
            // one, a new file is created.
            FileStream fs = new FileStream(digtpath, t.Exists ? FileMode.Append : FileMode.Create, FileAccess.Write); //文件流对象，有模板则接在模板内容之后写入，否则新建文件
            sw = new StreamWriter(fs, Encoding.Default); //写入流对象 
            
            string data = "";//写入流的一行数据
            int rowNum = dataGridView.Rows.Count;
            int columnNum = dataGridView.ColumnCount;    //定义变量，储存网格行数和列数信息
            for (int i = 0; i < columnNum; i++)         
            {
                // Header texts are written without CsvField, so a comma in a header shifts the
                // columns.
                if (i == columnNum - 1)
                { data += dataGridView.Columns[i].HeaderCell.Value.ToString(); }
                else
                { data = data + dataGridView.Columns[i].HeaderCell.Value.ToString() + ","; }
            }
            sw.WriteLine(data); //将一行数据写入文件

            for (int i = 0; i < dataGridView.Rows.Count; i++) //遍历网格行数据，并写入文件
            {
                data = ""; //每次写入文件前，变量值都要重设为“”
                for (int j = 0; j < columnNum; j++) //遍历网格中一行中的所有列
                {
                    //这里要设置编码前面加‘号xxx
                    if (dataGridView.Columns[j].HeaderCell.Value.ToString() == "编码")
                    {
                        data += "'";
                    }
                        
                    // For a 编码 column the apostrophe is added before CsvField, so a value that
                    // needs quoting ends up as '"..." in the line.
                    if (j == columnNum - 1)//如果是网格当前行的最后一列，将数据直接写入文件
                        data += CsvField(Convert.ToString(dataGridView.Rows[i].Cells[j].Value));
                    else//如果不是网格当前行的最后一列，将数据及一个逗号一起写入文件
                        data = data + CsvField(Convert.ToString(dataGridView.Rows[i].Cells[j].Value)) + ",";
                }
                sw.WriteLine(data); //将一行数据写入文件
            }

            data = "模块电路名称,模块电路成本";
            sw.WriteLine(data);

            for (int i = 0; i <= ModelCurcuitNameLst.Count - 1; i++)         
            {
               // ModelCurcuitCostLst needs at least as many items as the name list, or the index
               // throws and the method returns false. Costs get a leading apostrophe and are not
               // quoted. The same holds for the two sections below.
               data = CsvField(ModelCurcuitNameLst[i]) + ",'" + ModelCurcuitCostLst[i];
               sw.WriteLine(data); //将一行数据写入文件
            }
            data = "引用CBB名称,CBB占比";
            sw.WriteLine(data);
            for (int i = 0; i <= CBBNameLst.Count - 1; i++)
            {
                data = CsvField(CBBNameLst[i]) + ",'" + CBBDutyLst[i];
                sw.WriteLine(data); //将一行数据写入文件
            }

            data = "器件优先等级,优选占比/%";
            sw.WriteLine(data);

            for (int i = 0; i <= PropritNameLst.Count - 1; i++)
            {
                data = CsvField(PropritNameLst[i]) + ",'" + PropritDutyLst[i];
                sw.WriteLine(data); //将一行数据写入文件
            }
            sw.Close(); //关闭文件流
            fs.Close();

            // Month, day, hour and minute are joined without padding. January 23 at 04:05 and
            // December 3 at 04:05 both give "12345_导出数据结果.csv", and the later export overwrites
            // the earlier one.
            string newpath1 = savePath + "\\" + DateTime.Now.Month.ToString()+
                DateTime.Now.Day.ToString()+ DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + "_导出数据结果.csv";
            FileInfo t2 = new FileInfo(digtpath);
            if (t2.Exists)
            {
                t2.CopyTo(newpath1, true);
                // The fixed-name file is removed, leaving only the time-stamped CSV and its .xls
                // copy.
                t2.Delete();

                // An exception from the conversion is caught below and becomes false, even though
                // the CSV has already been written.
                CSVSaveasXLS(newpath1);
            }

            return true;
            }
            catch
            {
                // sw is still null if the failure came before the writer was created.
                sw?.Close();
                return false;
            }

        }

        /// <summary>
        /// CSV字段：含逗号、引号或换行时加引号，引号双写
        /// </summary>
        private static string CsvField(string value)
        {
            // A value with none of these characters is returned unchanged, and null passes
            // through. a,"b becomes "a,""b".
            if (value == null || value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
     
        /// <summary>
        /// csv文件另存为xls文件
        /// </summary>
        /// <param name="FilePath">csv文件路径</param>
        public static string CSVSaveasXLS(string FilePath)
        {
            // Process IDs are captured before Excel starts, so QuertExcel can tell apart the
            // instances this conversion started.
            int[] userExcel = System.Diagnostics.Process.GetProcessesByName("EXCEL").Select(p => p.Id).ToArray();//使用者已开启的EXCEL
            string FilePath2 = "";
            Excel.Application excelApplication = null;
            Excel.Workbooks workbooks = null;
            Excel.Workbook workbook = null;
            Excel.Worksheet worksheet = null;

            try
            {
                excelApplication = new Excel.Application();
                workbooks = excelApplication.Workbooks;


                workbook = workbooks.Open(FilePath, Type.Missing, Type.Missing, Type.Missing
                                     , Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing
                                     , Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                worksheet = (Excel.Worksheet)workbook.Worksheets[1];
                excelApplication.Visible = false;  //不生成新的excel 索引
                excelApplication.DisplayAlerts = false;
                // Replace changes every ".csv" in the path, not only the extension.
                FilePath2 = FilePath.Replace(".csv", ".xls");

                workbook.SaveAs(FilePath2, Excel.XlFileFormat.xlExcel8, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                workbook.Close(Type.Missing, Type.Missing, Type.Missing);
               
            
            
            // The conversion's Excel ends by process kill. Any Excel started by anything else
            // between the snapshot and this call is killed too.
            QuertExcel(userExcel);
            GC.Collect(GC.GetGeneration(worksheet));
            GC.Collect(GC.GetGeneration(workbook));
            GC.Collect(GC.GetGeneration(excelApplication));


            }
            catch (Exception ex)
            {
                QuertExcel(userExcel);
                // Only the message is carried over, so callers lose the original exception type
                // and stack trace.
                throw new Exception(ex.Message);
            }
            finally
            {
                GC.Collect();  //清理内存

            }
            return (FilePath2);
        }
        /// <summary>
        /// 结束本次转换启动的EXCEL，使用者已开启的保留
        /// </summary>
        private static void QuertExcel(int[] userExcel)
        {
            System.Diagnostics.Process[] excelProc = System.Diagnostics.Process.GetProcessesByName("EXCEL");
            foreach (System.Diagnostics.Process p in excelProc)
            {
                // Processes are matched by ID against the snapshot taken before the conversion
                // started.
                if (!userExcel.Contains(p.Id))
                    p.Kill();
            }
        }
      
    }
}
