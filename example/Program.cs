using System;
using _02_BLL;

namespace Example
{
    /// <summary>
    /// Loads Config.xml from the working folder, logs in with the user, password and server address
    /// stored there, and prints the user's name.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            Xml_Deal settings = new Xml_Deal();
            settings.GetRecord();
            User_Load login = new User_Load();
            if (!login.UserCheck(settings.gFormConfigure.UserName, settings.gFormConfigure.UserPsw, settings.gFormConfigure.UserIP))
                return 1;
            Console.WriteLine(login.gModel_UserData.UserName);
            return 0;
        }
    }
}
