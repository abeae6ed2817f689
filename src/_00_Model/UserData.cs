/*
 * The logged-in user's id, password, name and table name, with an empty DataSet and DataTable for
 * their data.
 */
using System.Data;

namespace _00_Model
{
    /// <summary>
    /// 登入用户数据
    /// </summary>
    public class UserData
    {
        public string UserID = "";
        public string UserPsw = "";
        public string UserName = "";
        public string UserTableName = "";
        public DataSet UserDataTableSet = new DataSet();
        public DataTable UserDataTableDetail = new DataTable();
    }
}
