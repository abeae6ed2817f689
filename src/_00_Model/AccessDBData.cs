/*
 * A single DataTable for Access data, created empty rather than null.
 */
using System.Data;

namespace _00_Model
{
    /// <summary>
    /// ACCESS数据库表
    /// </summary>
    public class AccessDBData
    {
        public DataTable DataTableDetail = new DataTable();
    }
}
