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
            string sql = "select * from " + TableName;
            if (!string.IsNullOrEmpty(sort))
                sql += " order by " + sort;
            dt = new DataTable(TableName);
            using (SqlDataAdapter adapter = new SqlDataAdapter(sql, DatabaseCnt))
            {
                adapter.Fill(dt);
            }
            return dt;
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
