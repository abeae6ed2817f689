/*
 * Business-layer wrapper over two database back ends. One is a SQL Server connection described by
 * a DatabaseParameter the caller passes in; the other is a local Access file whose settings live
 * in the sModel_DataBase field. Opening and querying are delegated to SQLData_Deal and
 * AccessData_Deal. This class builds connection strings and the leading part of DELETE, INSERT and
 * UPDATE statements, and reports the outcome in message boxes. ReadPathTable reads through
 * sModel_DataBase.AccDataBase_cnt, so OpenAccessDatabase or OPen_ReadPathTable must run first.
 * CloseDB releases both connections held in a parameter object.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;

using _00_Model;
using _01_DAL;

namespace _02_BLL
{
    /// <summary>
    ///  处理数据库连接
    /// </summary>
    public class Database_Deal
    {
        /// <summary>
        /// ACCESS数据库参数
        /// </summary>
        public DatabaseParameter sModel_DataBase = new DatabaseParameter();
        /// <summary>
        /// Receives the value returned by AccessConnectionTable on each Access table read.
        /// </summary>
        public AccessDBData gModel_AccessData = new AccessDBData();     //数据库表
        public SQLData_Deal dModel_SQLDatabase = new SQLData_Deal();    //连接SQL数据库
        public AccessData_Deal dModel_AccessDatabase = new AccessData_Deal(); //连接ACCESS表


        /// <summary>
        /// 设定数据库信息
        /// </summary>
        public void SetDataBaseParameter(string DBname, string WlanIP, string DBuser, string DBpwd, ref DatabaseParameter DBParameter)
        {
            DBParameter.ServerIp = WlanIP;
            DBParameter.DBname = DBname;
            DBParameter.DBuser = DBuser;
            DBParameter.DBpwd = DBpwd;
            // The values are concatenated as given. ("Db","srv","u","p") gives "Data
            // Source=srv;Initial Catalog=Db;Persist Security Info = True; User ID = u;Password=p".
            // A ';' inside any value therefore changes how the string is split into settings.
            DBParameter.ConnectString = "Data Source=" + DBParameter.ServerIp + ";Initial Catalog=" + DBParameter.DBname + ";Persist Security Info = True; User ID = " + DBParameter.DBuser + ";Password=" + DBParameter.DBpwd;
        }
        /// <summary>
        /// 打开数据库，读取指定表
        /// </summary>
        public void gDBOpenAndRTable(ref DatabaseParameter DBParameter, string TableName, ref DataTable reTable, string sort, bool CloseFlag)
        {
            // On a failed connection only a message appears, and reTable keeps what the caller
            // passed in.
            if (!dModel_SQLDatabase.SQLServerConnection(ref DBParameter.SQLDataBase_cnt, ref DBParameter))
            {
            
                MessageBox.Show("数据库连接失败,请检查网络连接", "登入失败提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
              

            }
            else
            {
                string strTable = TableName; //读取指定表
                DataSet ds = null;
                reTable = dModel_SQLDatabase.UpdataTable(DBParameter.SQLDataBase_cnt, strTable, ds, reTable, sort);
                // With CloseFlag false the connection stays open in DBParameter.SQLDataBase_cnt.
                // gRDBTable can then keep reading through it, and CloseDB can release it later.
                if (CloseFlag)       //默认关闭数据库
                {
                    // Errors while closing are swallowed; the table already read is kept.
                    try
                    {
                        if (ds != null)
                            ds.Dispose();
                        DBParameter.SQLDataBase_cnt.Close();
                        DBParameter.SQLDataBase_cnt.Dispose();
                       
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// 读取已经打开的数据库中的指定表
        /// </summary>
        public void gRDBTable(DatabaseParameter DBParameter, string TableName, ref DataTable reTable, string sort)
        {
                // Expects SQLDataBase_cnt to be open already, for example left open by
                // gDBOpenAndRTable with CloseFlag false. No connection check is made here.
                string strTable = TableName; //读取指定表
                DataSet ds = null;
               reTable = dModel_SQLDatabase.UpdataTable(DBParameter.SQLDataBase_cnt, strTable, ds, reTable, sort);

        }
        /// <summary>
        ///  SQL  Grid数据删除
        /// </summary>
        /// <param name="DatabaseNameCnt">"连接点"</param>
        /// <param name="DisFlag">"是否提示"</param>
        public void SQLServe_Delete(System.Data.SqlClient.SqlConnection DatabaseNameCnt, string TableRow, string TableName, bool DisFlag)
        {
           
            // TableRow is appended right after the table name, so it must begin with its own
            // space. " where Id=3" gives "Delete  From  T where Id=3", while an empty TableRow
            // deletes every row.
            string sSQLCmd = "Delete  From  " + TableName;

            if (dModel_SQLDatabase.SQLServerDatabaseUpdate(sSQLCmd + TableRow, DatabaseNameCnt))
            {
                // The success message shows only when DisFlag is true; the failure message always
                // shows.
                if (DisFlag == true)
                {
                    MessageBox.Show("数据更新成功", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
               
            }
            else
            {
                MessageBox.Show("数据更新失败", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// SQL数据库添加数据   使用 tableName一个内容
        /// </summary>
        /// <param name="DatabaseNameCnt">"连接点"</param>
        /// <param name="DisFlag">"是否提示"</param>
        public void SQLServe_Add(System.Data.SqlClient.SqlConnection DatabaseNameCnt, string Content, string TableName, bool DisFlag)
        {
            // Content must finish the statement after the opening parenthesis. "A,B) values
            // ('1','2')" yields "insert into T (A,B) values ('1','2')".
            string sSQLCmd = "insert into "+TableName +" (";

            if (dModel_SQLDatabase.SQLServerDatabaseUpdate(sSQLCmd + Content, DatabaseNameCnt))
            {
                if (DisFlag == true)
                {
                    MessageBox.Show("数据更新成功", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
               
            }
            else
            {
                MessageBox.Show("数据更新失败", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        public void SQLServe_Modify(System.Data.SqlClient.SqlConnection DatabaseNameCnt, string TableRow, string Content, string TableName, bool DisFlag)
        {
            // Content is the assignment list and TableRow the condition. "A='1'" with " where
            // Id=3" gives "update  T set A='1' where Id=3"; an empty TableRow updates every row.
            string sSQLCmd = "update  " + TableName + " set ";

            if (dModel_SQLDatabase.SQLServerDatabaseUpdate(sSQLCmd+ Content + TableRow, DatabaseNameCnt))
            {
                if (DisFlag == true)
                {
                    MessageBox.Show("数据更新成功", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
               
            }
            else
            {
                MessageBox.Show("数据更新失败", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        ///access 数据库信息
        /// </summary>
        public void SetAccessDataBaseParameter()
        {
            sModel_DataBase.DBpwd = "<ACCESS_DB_PASSWORD>";
            // The file path is rebuilt on every open from the current working directory rather
            // than the executable's folder, so a changed working directory opens a different file.
            sModel_DataBase.DBPath = System.Environment.CurrentDirectory+ @"\RecordNotes.accdb";
            sModel_DataBase.ConnectString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + sModel_DataBase.DBPath + "; Persist Security Info=True;Jet OLEDB:Database Password=" + sModel_DataBase.DBpwd + ";User Id=admin";

        }
        /// <summary>
        /// 打开access数据库
        /// </summary>
        /// <returns></returns>
        public bool OpenAccessDatabase(bool DisPlayFlag)
        {
            SetAccessDataBaseParameter();
            // On success the opened connection is kept in sModel_DataBase.AccDataBase_cnt for
            // later reads.
            if (dModel_AccessDatabase.AccessConnection(ref sModel_DataBase.AccDataBase_cnt, sModel_DataBase.ConnectString))
            {
               
                if (DisPlayFlag)
                {
                    MessageBox.Show("数据库打开成功", "数据库打开提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return true;
            }
            else
            {
                // The failure message shows whatever DisPlayFlag is.
                MessageBox.Show("数据库打开失败", "数据库打开提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
        }
        /// <summary>
        /// access 读取表
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="Dt"></param>
        /// <param name="Sort"></param>
        /// <returns></returns>
        public bool OPen_ReadPathTable(string TableName, ref DataTable Dt, string Sort)
        {
            // Opens again on every call. Returns true once the open succeeds, whatever the read
            // returned. The table itself goes into Dt.
            if (OpenAccessDatabase(false))//不启用打开数据提示
            {
                gModel_AccessData.DataTableDetail = dModel_AccessDatabase.AccessConnectionTable(sModel_DataBase.AccDataBase_cnt, TableName, ref Dt, Sort);
                return true; 
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// access 读取表
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="Dt"></param>
        /// <param name="Sort"></param>
        public void ReadPathTable(string TableName, ref DataTable Dt, string Sort)
        {
            // Uses whatever connection an earlier OpenAccessDatabase left in sModel_DataBase.
            gModel_AccessData.DataTableDetail = dModel_AccessDatabase.AccessConnectionTable(sModel_DataBase.AccDataBase_cnt, TableName, ref Dt, Sort);
        }
        /// <summary>
        ///  access数据库删除
        /// </summary>
        /// <param name="DatabaseNameCnt">"连接点"</param>
        /// <param name="DisFlag">"是否提示"</param>
        public void Access_Delete(System.Data.OleDb.OleDbConnection DatabaseNameCnt, string TableRow, string TableName, bool DisFlag)
        {

            // Same statement building as SQLServe_Delete, run through the Access connection passed
            // in. An empty TableRow empties the table.
            string sSQLCmd = "Delete  From  " + TableName;

            if (dModel_AccessDatabase.AccessDatabaseUpdate(sSQLCmd + TableRow, DatabaseNameCnt))
            {
                if (DisFlag == true)
                {
                    MessageBox.Show("数据更新成功", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                
            }
            else
            {
                MessageBox.Show("数据更新失败", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// access数据库添加数据   使用 tableName一个内容
        /// </summary>
        /// <param name="DatabaseNameCnt">"连接点"</param>
        /// <param name="DisFlag">"是否提示"</param>
        public void Access_Add(System.Data.OleDb.OleDbConnection DatabaseNameCnt, string Content, string TableName, bool DisFlag)
        {

            // Content completes the column list and values exactly as in SQLServe_Add.
            string sSQLCmd = "insert into " + TableName + " (";

            if (dModel_AccessDatabase.AccessDatabaseUpdate(sSQLCmd + Content, DatabaseNameCnt))
            {
               
                if (DisFlag == true)
                {
                    MessageBox.Show("数据更新成功", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                
            }
            else
            {
                MessageBox.Show("数据更新失败", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// access数据库修改数据
        /// </summary>
        /// <param name="DatabaseNameCnt">"连接点"</param>
        /// <param name="DisFlag">"是否提示"</param>
        public void Access_Modify(System.Data.OleDb.OleDbConnection DatabaseNameCnt, string TableRow, string Content, string TableName, bool DisFlag)
        {

            // Content and TableRow combine as in SQLServe_Modify.
            string sSQLCmd = "update  " + TableName + " set ";

            if (dModel_AccessDatabase.AccessDatabaseUpdate(sSQLCmd +Content + TableRow , DatabaseNameCnt))
            {
                if (DisFlag == true)
                {
                    MessageBox.Show("数据更新成功", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
               
            }
            else
            {
                MessageBox.Show("数据更新失败", "数据提交提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// 表内容匹配
        /// </summary>
        /// <param name="Item1Name">"列名"</param>
        /// <param name="Item2Name">"列名"</param>
        /// <param name="Item1">"并列"</param>
        /// <param name="Item2">"并列"</param>
        /// <param name="Dt">"表"</param>
        public bool ContentCheck( string Item1Name, string Item2Name,string Item1,string Item2,  DataTable Dt)
        {

            // Single quotes are doubled, so O'Neil becomes 'O''Neil' inside the filter, and null
            // values compare as "". Column names go in as given. ("Name","Code","a","b") gives
            // "Name='a' and Code='b'".
            string SQL = Item1Name + "='" + (Item1 ?? "").Replace("'", "''") + "' and " + Item2Name + "='" + (Item2 ?? "").Replace("'", "''") + "'";
            // An invalid filter, such as an unknown column, throws here, outside the try below.
            DataTable NotesTable2 = new DataView(Dt, SQL, "", DataViewRowState.CurrentRows).ToTable();
            try
            {
                // true means at least one current row matches both values.
                if (NotesTable2.Rows.Count < 1)
                {
                    return false;
                }

            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 关闭数据库
        /// </summary>
        /// <param name="DBParameter"></param>
        public void CloseDB(ref DatabaseParameter DBParameter)
        {
            // Each connection is closed in its own try, so a missing or already closed SQL
            // connection does not stop the Access one from being closed.
            try
            {
                DBParameter.SQLDataBase_cnt.Close();
                DBParameter.SQLDataBase_cnt.Dispose();
            }
            catch
            {
            }

            try
            {
                DBParameter.AccDataBase_cnt.Close();
                DBParameter.AccDataBase_cnt.Dispose();
            }
            catch
            {
            }
        }

    }
}
