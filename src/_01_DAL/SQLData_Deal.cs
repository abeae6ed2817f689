/*
 * Opens SQL Server connections, reads tables into new DataTables and runs statements. Connecting
 * and executing report failure as false, while reads let exceptions through. SelectAll builds the
 * select queries of this class and of AccessData_Deal by joining table, filter and sort text as
 * given.
 */
using System.Data;
using System.Data.SqlClient;

using _00_Model;

namespace _01_DAL
{
    /// <summary>
    /// SQL Server 数据库访问
    /// </summary>
    public class SQLData_Deal
    {
        /// <summary>
        /// 按 ConnectString 打开连接，返回是否打开
        /// </summary>
        public bool SQLServerConnection(ref SqlConnection DatabaseCnt, ref DatabaseParameter DBParameter)
        {
            try
            {
                // DBParameter is passed by ref but only read. The new connection reaches the
                // caller even if Open then fails.
                DatabaseCnt = new SqlConnection(DBParameter.ConnectString);
                DatabaseCnt.Open();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 读取整张表，sort 不为空时按其排序
        /// </summary>
        public DataTable UpdataTable(SqlConnection DatabaseCnt, string TableName, DataSet ds, DataTable dt, string sort)
        {
            // ds and dt are not used: the result is a new table from the overload below, with no
            // filter.
            return UpdataTable(DatabaseCnt, TableName, "", sort);
        }

        /// <summary>
        /// 按条件读取表（where 为空时整张表），条件中的值以参数传入，sort 不为空时按其排序
        /// </summary>
        public DataTable UpdataTable(SqlConnection DatabaseCnt, string TableName, string where, string sort, params SqlParameter[] values)
        {
            DataTable dt = new DataTable(TableName);
            using (SqlDataAdapter adapter = new SqlDataAdapter(SelectAll(TableName, sort, where), DatabaseCnt))
            {
                // With no values, AddRange adds nothing. Each @name in where needs a matching
                // parameter, or Fill throws.
                adapter.SelectCommand.Parameters.AddRange(values);
                adapter.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 整表查询语句，where 不为空时按其筛选，sort 不为空时按其排序（ACCESS 同用）
        /// </summary>
        internal static string SelectAll(string TableName, string sort, string where = "")
        {
            // SelectAll("Parts", "Id desc", "Kind = @k") gives "select * from Parts where Kind =
            // @k order by Id desc". A null or empty where or sort is left out.
            string sql = "select * from " + TableName;
            if (!string.IsNullOrEmpty(where))
                sql += " where " + where;
            if (string.IsNullOrEmpty(sort))
                return sql;
            return sql + " order by " + sort;
        }

        /// <summary>
        /// 执行语句，返回是否执行成功
        /// </summary>
        public bool SQLServerDatabaseUpdate(string sql, SqlConnection DatabaseCnt)
        {
            try
            {
                using (SqlCommand cmd = new SqlCommand(sql, DatabaseCnt))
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
