/*
 * Drives Database_Deal against the SqlServerFixture's server through a single connection. It opens
 * and reads ApplicationUserForm, adds two users and changes one, reads back and checks the rows,
 * then tries a duplicate, deletes one user, and closes. Each step depends on the rows the earlier
 * steps left, so their order matters.
 */
using System.Data;
using System.Linq;
using _00_Model;
using _02_BLL;
using Xunit;

namespace _02_BLL.Tests
{
    [Collection("SqlServer")]
    public class DatabaseTests
    {
        private readonly SqlServerFixture server;

        public DatabaseTests(SqlServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void SqlServerTableReadAddModifyDelete()
        {
            Database_Deal deal = new Database_Deal();
            DatabaseParameter parameter = new DatabaseParameter();
            deal.SetDataBaseParameter("ApplicationFlowDataBase", server.Address, "sa", "any", ref parameter);
            DataTable table = new DataTable();
            deal.gDBOpenAndRTable(ref parameter, "ApplicationUserForm", ref table, "工号 DESC", false);
            Assert.Equal(ConnectionState.Open, parameter.SQLDataBase_cnt.State);

            // The insert text starts at the column list after its opening parenthesis, which is
            // the form SQLServe_Add is given here.
            deal.SQLServe_Add(parameter.SQLDataBase_cnt, "工号, 密码, 用户名, 职位) values ('t1', 'p1', '李四', '工程师')", "ApplicationUserForm", false);
            deal.SQLServe_Add(parameter.SQLDataBase_cnt, "工号, 密码, 用户名, 职位) values ('t2', 'p2', '王五', '主管')", "ApplicationUserForm", false);
            deal.SQLServe_Modify(parameter.SQLDataBase_cnt, " where 工号='t1'", "职位='经理'", "ApplicationUserForm", false);
            deal.gRDBTable(parameter, "ApplicationUserForm", ref table, "工号 DESC");
            // Only ids starting with t are compared, and the "工号 DESC" order puts t2 before t1.
            Assert.Equal(new[] { "t2", "t1" }, table.Rows.Cast<DataRow>().Select(r => r["工号"].ToString()).Where(id => id.StartsWith("t")));
            Assert.True(deal.ContentCheck("工号", "职位", "t1", "经理", table));
            Assert.False(deal.ContentCheck("工号", "职位", "t1", "工程师", table));

            ModalAnswer refused = new ModalAnswer("OK");
            // A second t1 is inserted. The test expects no exception, and expects refused.Caption
            // to hold the title 数据提交提醒 of the prompt shown for it.
            deal.SQLServe_Add(parameter.SQLDataBase_cnt, "工号, 密码, 用户名) values ('t1', 'p', '重复')", "ApplicationUserForm", false);
            Assert.Equal("数据提交提醒", refused.Caption);

            deal.SQLServe_Delete(parameter.SQLDataBase_cnt, " where 工号='t2'", "ApplicationUserForm", false);
            deal.gRDBTable(parameter, "ApplicationUserForm", ref table, "");
            Assert.False(deal.ContentCheck("工号", "密码", "t2", "p2", table));

            deal.CloseDB(ref parameter);
            Assert.Equal(ConnectionState.Closed, parameter.SQLDataBase_cnt.State);
        }
    }
}
