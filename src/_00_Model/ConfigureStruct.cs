/*
 * Holds the settings kept in Config.xml: window sizes, orientations and visibility flags, paths,
 * login details and SVN details. Text starts empty and the flags start true. Program reads
 * UserName, UserPsw and UserIP after Xml_Deal.GetRecord and hands them to User_Load.UserCheck.
 */
namespace _00_Model
{
    /// <summary>
    /// Config.xml 配置内容
    /// </summary>
    public class ConfigureStruct
    {
        public string Size_DBToWeb = "";
        public string Size_DBToDB = "";
        public string Size_Web1To2 = "";
        public string Size_Web3To4 = "";
        public string Orientation_Web1To2 = "";
        public string Orientation_Web3To4 = "";
        public bool Visible_MainTb = true;
        public bool Visible_DBToWeb = true;
        public bool Visible_DBToDB = true;
        public bool Visible_Web34 = true;
        public bool Visible_AuxWin = true;

        /// <summary>
        /// Four slots, indexes 0 to 3, each null until assigned.
        /// </summary>
        public string[] WebPath = new string[4];
        public string SVNPath = "";
        public string FTPPath = "";
        public string LocalPath = "";
        public string DatabasePath = "";
        public string TemplatePatnName = "";
        public string NASPatnName = "";

        public string UserName = "";
        public string UserPsw = "";
        public string UserIP = "";
        public string UserDatabase = "";

        public string SVNExportPath = "";
        public string SVNUserName = "";
        public string SVNUserPsw = "";
        public string SVNUserConnectString = "";
    }
}
