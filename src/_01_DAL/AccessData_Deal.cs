/*
 * Opens Access (OLE DB) connections, reads whole tables and runs statements. Opening and executing
 * report failure as false, while reading lets exceptions through. The read query comes from
 * SQLData_Deal.SelectAll, so table and sort text go into the SQL as written.
 */
using System.Data;
using System.Data.OleDb;

namespace _01_DAL
{
    /// <summary>
    /// ACCESS 数据库访问
    /// </summary>
    public class AccessData_Deal
    {
        /// <summary>
        /// 按连接字符串打开连接，返回是否打开
        /// </summary>
        public bool AccessConnection(ref OleDbConnection DatabaseCnt, string ConnectString)
        {
            try
            {
                // The new connection is stored in the caller's variable before Open, so after a
                // failed open the caller still holds it, unopened.
                DatabaseCnt = new OleDbConnection(ConnectString);
                DatabaseCnt.Open();
                return true;
            }
            catch
            {
                // Any failure, such as bad connection text or a missing file, gives false and the
                // exception is dropped.
                return false;
            }
        }

        /// <summary>
        /// 读取整张表到 dt，sort 不为空时按其排序
        /// </summary>
        public DataTable AccessConnectionTable(OleDbConnection DatabaseCnt, string TableName, ref DataTable dt, string sort)
        {
            // The caller's dt is replaced rather than filled in place, and the same table is
            // returned.
            dt = new DataTable(TableName);
            using (OleDbDataAdapter adapter = new OleDbDataAdapter(SQLData_Deal.SelectAll(TableName, sort), DatabaseCnt))
            {
                // Fill opens a closed connection and closes it again afterwards.
                adapter.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 执行语句，返回是否执行成功
        /// </summary>
        public bool AccessDatabaseUpdate(string sql, OleDbConnection DatabaseCnt)
        {
            try
            {
                using (OleDbCommand cmd = new OleDbCommand(sql, DatabaseCnt))
                {
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
