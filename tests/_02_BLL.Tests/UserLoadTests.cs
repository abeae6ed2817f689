/*
 * Checks User_Load.UserCheck against the database server from the shared SqlServer fixture. The
 * first test inserts two users into ApplicationUserForm through Database_Deal, one of them with a
 * quote in the password. A correct login must then load only that user's row, and a wrong password
 * must return false. Every failed login shows a modal message box, so each failing call is
 * preceded by a ModalAnswer that clicks OK and records the caption.
 */
using System.Linq;
using _02_BLL;
using Xunit;

namespace _02_BLL.Tests
{
    [Collection("SqlServer")]
    public class UserLoadTests
    {
        private readonly SqlServerFixture server;

        public UserLoadTests(SqlServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void LoginChecksIdAndPassword()
        {
            Database_Deal deal = new Database_Deal();
            _00_Model.DatabaseParameter parameter = new _00_Model.DatabaseParameter();
            deal.SetDataBaseParameter("ApplicationFlowDataBase", server.Address, "sa", "any", ref parameter);
            System.Data.DataTable table = new System.Data.DataTable();
            deal.gDBOpenAndRTable(ref parameter, "ApplicationUserForm", ref table, "", false);
            // The password is written as 'o''k', SQL's doubled-quote escape, so the stored value
            // is o'k, which is the text UserCheck receives below.
            deal.SQLServe_Add(parameter.SQLDataBase_cnt, "工号, 密码, 用户名, 职位) values ('u7', 'o''k', '赵六', '工程师')", "ApplicationUserForm", false);
            deal.SQLServe_Add(parameter.SQLDataBase_cnt, "工号, 密码, 用户名, 职位) values ('u8', 'p8', '钱七', '经理')", "ApplicationUserForm", false);
            deal.CloseDB(ref parameter);

            User_Load login = new User_Load();
            Assert.True(login.UserCheck("u7", "o'k", server.Address));
            Assert.Equal("赵六", login.gModel_UserData.UserName);
            // The server compares id and password; no other user's row reaches the client.
            Assert.Equal(new object[] { "u7" }, login.gModel_UserData.UserDataTableDetail.Rows.Cast<System.Data.DataRow>().Select(r => r["工号"]));

            // Created before the call so that its timer is already running when the message box
            // blocks this thread.
            ModalAnswer refused = new ModalAnswer("OK");
            Assert.False(new User_Load().UserCheck("u7", "wrong", server.Address));
            Assert.Equal("登入失败提示", refused.Caption);
        }

        [Fact]
        public void LoginFailsWithoutServer()
        {
            ModalAnswer refused = new ModalAnswer("OK");
            // Nothing is expected to listen on loopback port 1, so the connection fails and the
            // same message box appears.
            Assert.False(new User_Load().UserCheck("u7", "o'k", "127.0.0.1,1"));
            Assert.Equal("登入失败提示", refused.Caption);
        }
    }
}
