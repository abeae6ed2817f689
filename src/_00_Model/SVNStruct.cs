/*
 * SVN connection string and login, each empty until set.
 */
namespace _00_Model
{
    /// <summary>
    /// SVN连接参数
    /// </summary>
    public class SVNStruct
    {
        public string ConnectString = "";
        public string DBuser = "";
        public string DBpwd = "";
    }
}
