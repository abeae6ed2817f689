/*
 * Connection settings for SQL Server or Access, along with the connection objects themselves. Both
 * connections are null until assigned.
 */
using System.Data.OleDb;
using System.Data.SqlClient;

namespace _00_Model
{
    /// <summary>
    /// 数据库连接参数
    /// </summary>
    public class DatabaseParameter
    {
        public string ServerIp = "";
        public string WlanIP = "";
        public string DBname = "";
        public string DBuser = "";
        public string DBpwd = "";
        public string DBPath = "";
        public string ConnectString = "";
        public SqlConnection SQLDataBase_cnt;
        public OleDbConnection AccDataBase_cnt;
    }
}
