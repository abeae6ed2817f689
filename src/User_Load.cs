/*
 * Checks a login against a SQL Server user table. It builds connection settings for the server
 * address passed in, opens a connection through the SQL data layer, fetches the rows matching the
 * ID and password, closes the connection, and reports any failure with a message box. On success
 * gModel_UserData holds the ID, password, user name and fetched table. SetDataBaseParameter reads
 * WlanIP, so UserCheck sets it first.
 */
using System;
using System.Linq;
using System.IO;                 //Only For Window Forms Version
using System.Management;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

using _00_Model;
using _01_DAL;

namespace _02_BLL
{
    public class User_Load
    {
        /******************************************************************
         * 
         * 登入界面--获取用户数据
         * 
        ******************************************************************/

        public UserData gModel_UserData = new UserData();

        public DatabaseParameter sModel_UserDataBase = new DatabaseParameter();
        public SQLData_Deal dModel_SQLDatabase = new SQLData_Deal();
        public void SetDataBaseParameter()
        {
            sModel_UserDataBase.ServerIp = sModel_UserDataBase.WlanIP;
            sModel_UserDataBase.DBname = "ApplicationFlowDataBase";
            sModel_UserDataBase.DBuser = "sa";
            sModel_UserDataBase.DBpwd = "<db-password>";
            // The connection string is rebuilt from the fields just set; ServerIp comes from
            // WlanIP, so an empty WlanIP gives an empty Data Source.
            sModel_UserDataBase.ConnectString = "Data Source=" + sModel_UserDataBase.ServerIp + ";Initial Catalog=" + sModel_UserDataBase.DBname
                    + ";Persist Security Info = True; User ID = " + sModel_UserDataBase.DBuser + ";Password=" + sModel_UserDataBase.DBpwd;
        }

        public bool UserCheck(string UserNameID, string PassWord,string WlanIP)
        {
            sModel_UserDataBase.WlanIP = WlanIP;          
            SetDataBaseParameter();
            // The connection field is passed by ref so the data layer can open it in place; a
            // false return shows a warning and stops before any query.
            if (dModel_SQLDatabase.SQLServerConnection(ref sModel_UserDataBase.SQLDataBase_cnt, ref sModel_UserDataBase) == false)
            {
                MessageBox.Show("数据库连接失败,请检查网络连接", "登入失败提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            else
            {

                gModel_UserData.UserTableName = "ApplicationUserForm";
                // 工号及密码由数据库比对，只取回该用户的行
                gModel_UserData.UserDataTableDetail = dModel_SQLDatabase.UpdataTable(sModel_UserDataBase.SQLDataBase_cnt, gModel_UserData.UserTableName, "工号=@UserID and 密码=@UserPsw", "职位 ASC",
                    new SqlParameter("@UserID", UserNameID ?? ""), new SqlParameter("@UserPsw", PassWord ?? ""));

                // Credentials are stored before the row check, so they stay set even when the
                // login fails.
                gModel_UserData.UserID = UserNameID;
                gModel_UserData.UserPsw = PassWord;

                DataTable dtable = gModel_UserData.UserDataTableDetail;

                try
                {
                    // Cleanup runs before the result is inspected, and any error it raises is
                    // swallowed so it cannot change the outcome.
                    gModel_UserData.UserDataTableSet.Dispose();

                    sModel_UserDataBase.SQLDataBase_cnt.Close();
                    sModel_UserDataBase.SQLDataBase_cnt.Dispose();
                }
                catch { }

                try
                {
                    // A null table throws here and lands in the catch, giving the same message as
                    // no matching row; a missing 用户名 column does the same.
                    if (dtable.Rows.Count < 1)
                    {
                        MessageBox.Show("用户或密码不正确", "登入失败提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    gModel_UserData.UserName = dtable.Rows[0]["用户名"].ToString();
                }
                catch
                {
                    MessageBox.Show("用户或密码不正确", "登入失败提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                return true;
            }
         }
    }
}
