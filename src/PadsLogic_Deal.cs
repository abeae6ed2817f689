/*
 * Drives a running PADS Logic instance through its PowerLogic automation objects and through Win32
 * window calls. ConnectPowerLogicProcesses must succeed first. It counts powerlogic processes,
 * attaches to the running application object and records the active document's name. Every
 * document method after that reads pcbAppCurrent.ActiveDocument. The component methods place parts
 * with generated designators, select or deselect them, copy their attributes into ComponentTable,
 * and read, add, replace or delete attributes by designator. MoveToComponent instead finds the
 * schematic window by its title, brings it to the front and types a command with simulated
 * keystrokes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using _01_DAL;
using Microsoft.VisualBasic;
using PowerLogic;
using System.Data;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using _00_Model;

namespace _02_BLL
{
    /// <summary>
    /// Connection state lives in public fields that all methods share. sModel_SCHData carries the
    /// process count, the names and the part to place. The two DataTables collect the schematic's
    /// components.
    /// </summary>
    public class PadsLogic_Deal
    {
        #region 成员变量以及初始化启动
        //查找窗体的参数
        private const int GW_HWNDFIRST = 0; //窗口
        /// <summary>
        /// These are the GetWindow commands and the style index used to walk windows in Z order and
        /// read each window's style bits.
        /// </summary>
        private const int GW_HWNDNEXT = 2; //下一个
        private const int GWL_STYLE = (-16); //窗体属性  
        /// <summary>
        /// Both bits must be set before the title searches look at a window, so hidden or
        /// borderless windows are skipped.
        /// </summary>
        private const int WS_VISIBLE = 0x10000000;
        private const int WS_BORDER = 0x00800000;

        //查找窗口
        [DllImport("user32.dll")]
        private static extern int GetWindow(int hWnd, int wCmd);

        //根据句柄设置匹配的属性
        [DllImport("user32.dll")]
        private static extern int GetWindowLongA(int hWnd, int Indx);

        // 查找Window给出文本长度
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        // 此API函数通过运行程序的句柄得出其标题，或得到一个窗口句柄从特定控件的标题中匹配
        [DllImport("user32.dll")]
        private static extern bool GetWindowText(int hWnd, StringBuilder title, int maxBufSize);



        //第一个声明是找到窗体的主句柄。
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

        //第二个声明是找到具体的某个子窗体的句柄。
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr child, String className, String captionName);


        /// <summary>
        /// In this class, SetForegroundWindow and keybd_event serve MoveToComponent, which needs
        /// the schematic window focused before simulated keys can reach it.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern void SetForegroundWindow(IntPtr hwnd);

        [DllImport("USER32.DLL")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        /////////////// 变量定义结构体实体类 ///////////////////////////
        public _00_Model.SCHStruct sModel_SCHData = new SCHStruct();
        //当前打开的应用程序
        public PowerLogic.Application pcbApp = null;
        /// <summary>
        /// ConnectPowerLogicProcesses sets this to the same object as pcbApp, and every document
        /// method goes through it. A method called before a successful connect throws
        /// NullReferenceException. Each connect attempt that finds a process resets it to null
        /// first.
        /// </summary>
        public PowerLogic.Application pcbAppCurrent = null;

        //用于存储原理图元件数据
        public DataTable ComponentTable = new DataTable();
        //用于存储合并后数据
        public DataTable ComponentCombineTable = new DataTable();
        #endregion

        #region 与原理图交互的接口

        //获取所有PADS Logic进程
        public void GetPowerLogicProcesses()
        {
            // Matches the process name exactly and case-sensitively, so "PowerLogic" would not be
            // counted. Each match adds one entry to SCHPath and one to SCHnub; SCHnub starts from 0
            // on every call.
            sModel_SCHData.SCHnub = 0;
            // "." names the local machine, so only processes on this computer are listed.
            Process[] processes = Process.GetProcesses(".");
            for (int i = 0; i < processes.Length; i++)
            {
                // A process that has ended before its name is read is passed over.
                string name;
                try { name = processes[i].ProcessName; }
                catch (InvalidOperationException) { continue; }
                if (name == "powerlogic")
                {
                    // Titles are appended to SCHPath without clearing it first.
                    // ConnectPowerLogicProcesses clears SCHPath right after calling this, so these
                    // titles do not survive a connect.
                    sModel_SCHData.SCHPath.Add(processes[i].MainWindowTitle);

                    sModel_SCHData.SCHnub++;
                }
            }
            // The count is capped at 4. For example, six running instances leave SCHnub at 4 while
            // SCHPath still holds six titles.
            if (sModel_SCHData.SCHnub >= 4)
            {
                sModel_SCHData.SCHnub = 4;
            }
        }

        //连接PADS Logic进程
        public bool ConnectPowerLogicProcesses()
        {

            GetPowerLogicProcesses();
            // When no powerlogic process is found, the method returns false at once and keeps
            // whatever pcbApp and pcbAppCurrent held before.
            if (sModel_SCHData.SCHnub == 0)
                return false;

            pcbApp = null;
            pcbAppCurrent = null;

            // Clearing here drops the window titles just gathered. After a successful connect,
            // SCHPath and SCHName each hold one entry, for the active document.
            sModel_SCHData.SCHPath.Clear();
            sModel_SCHData.SCHName.Clear();
            try
            {
                //获取进程对象
                object psxApplication;
                // GetObject with no path attaches to a running instance registered under this
                // class name. That instance is not picked from the process list gathered above.
                psxApplication = Interaction.GetObject(null, "PowerLogic.Application");
                // If the returned object is not a PowerLogic.Application, the as-cast yields null
                // and the next member access throws, which the catch turns into false.
                pcbApp = psxApplication as PowerLogic.Application;
                pcbAppCurrent = pcbApp;

                PowerLogic.Document pcbDoc = pcbApp.ActiveDocument;
                // Splitting on '\' keeps the last segment as the file name. For
                // "D:\work\board.sch", SCHName gets "board.sch" and SCHPath gets the full path.
                string[] str = pcbDoc.FullName.Split('\\');
                sModel_SCHData.SCHName.Add(str[str.Length - 1]);
                sModel_SCHData.SCHPath.Add(pcbDoc.FullName);

                sModel_SCHData.CurrentSCHName = str[str.Length - 1];//只获取文件名不用加.tp的后缀  
            }
            catch
            {
                // Any failure here, including the lack of an active document, returns false,
                // although pcbApp and pcbAppCurrent may already point at the application object.
                return false;
            }



            return true;
        }

        /// <summary>
        /// Returns the title of the first visible, bordered window in the Z-order walk whose title
        /// matches SCHName, or an empty string when none matches. MoveToComponent repeats the same
        /// search inline.
        /// </summary>
        public string GetPowerLogicHandle(string SCHName, int HandleID)
        {
            string SCHTitle = "";
            try
            {

                int parent = HandleID;
                // GW_HWNDFIRST yields the topmost window of the same kind as HandleID, and
                // GW_HWNDNEXT steps down from there, so the loop visits the windows at HandleID's
                // level. GetWindow returns 0 after the last one, which ends the loop.
                int child = GetWindow(parent, GW_HWNDFIRST);
                while (child > 0)
                {
                    int Mask = WS_VISIBLE | WS_BORDER;
                    int style = GetWindowLongA(child, GWL_STYLE);
                    bool IsValid = ((style & Mask) == Mask);
                    if (IsValid)
                    {
                        int ctlLength = GetWindowTextLength(new IntPtr(child));
                        // The buffer is twice the reported length plus one, so the text and its
                        // terminating null fit. Its capacity is passed as the maximum size to
                        // copy.
                        StringBuilder title = new StringBuilder(2 * ctlLength + 1);
                        GetWindowText(child, title, title.Capacity);
                        string strTitle = title.ToString();
                        if (!string.IsNullOrEmpty(strTitle))
                        {
                            // The name must start the title or follow a '\', so "a.sch" does not
                            // match the window of "ba.sch".
                            if (Regex.IsMatch(strTitle, @"(^|\\)" + Regex.Escape(SCHName) + @"\*? - PADS Logic"))
                            {
                                // For example, SCHName "a.sch" matches "D:\x\a.sch* - PADS Logic",
                                // because the optional '*' allows for the mark of a document with
                                // unsaved changes.
                                SCHTitle = strTitle;
                                break;
                            }
                        }
                    }
                    child = GetWindow(child, GW_HWNDNEXT);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return SCHTitle;
        }

        //原理图中放置元件(内部设置放置坐标均为400,400,这样不会看不到)
        public void AddComponent(ref string refDes)
        {
            // The part type comes from sModel_SCHData.SCHComponentType and the part name from
            // SCHComponentName, both set before this call. The final designator is passed back to
            // the caller through refDes.
            PowerLogic.Document pcbDoc = pcbAppCurrent.ActiveDocument;
            PowerLogic.Sheet pcbSheet = pcbDoc.ActiveSheet;

            // The designator number starts at the current part count plus one. For example, with
            // 12 parts a resistor becomes "R13"; if that name is already in use, the number goes up
            // until the name is free.
            int Nub = pcbDoc.Components.Count + 1;
            // The tests run in this order and the first substring hit wins, so a type containing
            // several keywords gets the earlier prefix. The "IC" test is case-sensitive, and a
            // type that matches none gets "X".
            if (sModel_SCHData.SCHComponentType.Contains("电阻"))
            {
                refDes = "R" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("电容"))
            {
                refDes = "C" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("二极管"))
            {
                refDes = "D" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("三极管"))
            {
                refDes = "Q" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("MOS管"))
            {
                refDes = "Q" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("IGBT管"))
            {
                refDes = "Q" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("整流桥"))
            {
                refDes = "U" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("IC"))
            {
                refDes = "U" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("磁"))
            {
                refDes = "L" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("变压"))
            {
                refDes = "T" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("晶振"))
            {
                refDes = "Y" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("风扇"))
            {
                refDes = "F" + Nub.ToString();
            }
            else if (sModel_SCHData.SCHComponentType.Contains("接"))
            {
                refDes = "J" + Nub.ToString();
            }
            else
            {
                refDes = "X" + Nub.ToString();
            }

            //位号已被使用时编号顺延
            HashSet<string> usedNames = new HashSet<string>();
            // Components are indexed from 1 to Count, so the loop includes the last one.
            for (int i = 1; i <= pcbDoc.Components.Count; i++)
                usedNames.Add(pcbDoc.Components[i].Name.ToString());
            while (usedNames.Contains(refDes))
                refDes = refDes.Substring(0, 1) + (++Nub).ToString();

            PowerLogic.PlogUnit Punit = PowerLogic.PlogUnit.plogUnitCurrent;
            // Every part lands at 400,400 in the current unit, so repeated calls put parts on the
            // same point.
            double X = 400;
            double Y = 400;
            //放置元器件的起始坐标
            double StartX = 0;
            double StartY = 0;

            // pcbSheet is the sheet that was active when the method started, so the part goes onto
            // that sheet.
            pcbSheet.AddComponent(sModel_SCHData.SCHComponentName, refDes, X, Y, StartX, StartY, Punit);
        }

        //选中原理图的元件
        public void SelectionComponent(string refDes)
        {
            // This shares its view setup with NoSelectionComponent. The two differ only in the
            // last argument to SelectObjects, which is true here to select.
            PowerLogic.Document pcbDoc = pcbAppCurrent.ActiveDocument;

            //===========放在窗体中间=========
            double X = 400;
            double Y = 400;

            PowerLogic.View view = pcbDoc.ActiveView;
            PlogUnit Punit = PowerLogic.PlogUnit.plogUnitCurrent;

            // Both corners of the extent are the same point, 400,400, which is where AddComponent
            // places new parts.
            view.SetExtents(X, Y, X, Y, Punit);

            // The type filter is plogObjectTypeAll, so the name in refDes is passed with no object
            // type restriction.
            PowerLogic.PlogObjectType objectType =
                PowerLogic.PlogObjectType.plogObjectTypeAll;
            //=================================
            pcbDoc.SelectObjects(objectType, refDes, true);
        }

        //取消选中原理图的元件
        public void NoSelectionComponent(string refDes)
        {
            PowerLogic.Document pcbDoc = pcbAppCurrent.ActiveDocument;

            //===========放在窗体中间=========
            double X = 400;
            double Y = 400;

            PowerLogic.View view = pcbDoc.ActiveView;
            PlogUnit Punit = PowerLogic.PlogUnit.plogUnitCurrent;
            view.SetExtents(X, Y, X, Y, Punit);

            PowerLogic.PlogObjectType objectType =
                PowerLogic.PlogObjectType.plogObjectTypeAll;

            // false clears the selection of the objects named by refDes.
            pcbDoc.SelectObjects(objectType, refDes, false);
        }

        //获取原理图中的元件
        public void GetComponent()
        {
            // The outer catch swallows every failure, for example a null pcbAppCurrent, so callers
            // get no signal. Rows added before the failure stay in the table.
            try
            {
                #region 初始化datatable
                // The columns are built only while ComponentTable has none, so repeated calls keep
                // one schema. All eleven columns hold strings.
                if (ComponentTable.Columns.Count <= 0)
                {
                    DataColumn newColmun = new DataColumn();
                    newColmun.DataType = System.Type.GetType("System.String");
                    newColmun.ColumnName = "位号";

                    DataColumn newColmun2 = new DataColumn();
                    newColmun2.DataType = System.Type.GetType("System.String");
                    newColmun2.ColumnName = "编码";

                    DataColumn newColmun3 = new DataColumn();
                    newColmun3.DataType = System.Type.GetType("System.String");
                    newColmun3.ColumnName = "描述";


                    DataColumn newColmun4 = new DataColumn();
                    newColmun4.DataType = System.Type.GetType("System.String");
                    newColmun4.ColumnName = "数值";

                    DataColumn newColmun5 = new DataColumn();
                    newColmun5.DataType = System.Type.GetType("System.String");
                    newColmun5.ColumnName = "厂家型号1";

                    DataColumn newColmun6 = new DataColumn();
                    newColmun6.DataType = System.Type.GetType("System.String");
                    newColmun6.ColumnName = "厂家型号2";

                    DataColumn newColmun7 = new DataColumn();
                    newColmun7.DataType = System.Type.GetType("System.String");
                    newColmun7.ColumnName = "模块电路名称";

                    DataColumn newColmun8 = new DataColumn();
                    newColmun8.DataType = System.Type.GetType("System.String");
                    newColmun8.ColumnName = "成本";

                    DataColumn newColmun9 = new DataColumn();
                    newColmun9.DataType = System.Type.GetType("System.String");
                    newColmun9.ColumnName = "优先级别";

                    DataColumn newColmun10 = new DataColumn();
                    newColmun10.DataType = System.Type.GetType("System.String");
                    newColmun10.ColumnName = "CBB编码";

                    DataColumn newColmun11 = new DataColumn();
                    newColmun11.DataType = System.Type.GetType("System.String");
                    newColmun11.ColumnName = "CBB名称";

                    ComponentTable.Columns.Add(newColmun);
                    ComponentTable.Columns.Add(newColmun2);
                    ComponentTable.Columns.Add(newColmun3);
                    ComponentTable.Columns.Add(newColmun4);
                    ComponentTable.Columns.Add(newColmun5);
                    ComponentTable.Columns.Add(newColmun6);
                    ComponentTable.Columns.Add(newColmun7);
                    ComponentTable.Columns.Add(newColmun8);
                    ComponentTable.Columns.Add(newColmun9);
                    ComponentTable.Columns.Add(newColmun10);
                    ComponentTable.Columns.Add(newColmun11);

                    // The copy is taken while ComponentTable still has no rows, so
                    // ComponentCombineTable starts with the same columns and no data.
                    ComponentCombineTable = ComponentTable.Copy();//复制list结构作为合并
                }




                #endregion
                #region 读取原理图
                //读取原理图
                PowerLogic.Document PCAdocument = pcbAppCurrent.ActiveDocument;
                int PartTypenub = PCAdocument.PartTypes.Count;

                int ComponentNub = PCAdocument.Components.Count;
                // Rows are appended to ComponentTable and nothing here removes earlier ones, so
                // each call adds every listed component again.
                for (int i = 1; i <= ComponentNub; i++)
                {
                    // The next test compares designators whole against the skip list, so names
                    // such as TP1 or MARK2 still become rows.
                    string refDes = PCAdocument.Components[i].Name.ToString();
                    //过滤掉MARK点 莫单孔，三角孔,测试点
                    if(refDes!="TP60" && refDes!= "MARK" && refDes != "M3_138_240" && refDes != "M3_138_NP" && refDes != "M4_178_280" && refDes != "M3_178_NP" && refDes != "M5_218_340" && refDes != "M5_218_NP" && refDes != "TP")
                    {
                        DataRow newRow = ComponentTable.NewRow();
                        PowerLogic.Attributes Attributes = PCAdocument.Components[i].Attributes;
                        newRow["位号"] = refDes;
                        //获取器件编号
                        try
                        {
                            // Each attribute is read in its own try. A missing attribute leaves
                            // only that column as DBNull, and the row is still added.
                            newRow["编码"] = Attributes["Parts Number"].Value.ToString();
                        }
                        catch { }
                        //获取描述
                        try
                        {
                            newRow["描述"] = Attributes["Parts DES"].Value.ToString();
                        }
                        catch { }
                        //获取数值
                        try
                        {
                            newRow["数值"] = Attributes["Value"].Value.ToString();
                        }
                        catch { }

                        //获取厂家型号1
                        try
                        {
                            newRow["厂家型号1"] = Attributes["Value"].Value.ToString();
                        }
                        catch { }
                        //获取厂家型号2
                        try
                        {
                            newRow["厂家型号2"] = Attributes["Value2"].Value.ToString();
                        }
                        catch { }
                        //获模块电路名称
                        try
                        {
                            newRow["模块电路名称"] = Attributes["模块电路名称"].Value.ToString();
                        }
                        catch { }
                        //获CBB编码
                        try
                        {
                            newRow["CBB编码"] = Attributes["CBB编码"].Value.ToString();
                        }
                        catch { }
                        //获CBB名称
                        try
                        {
                            newRow["CBB名称"] = Attributes["CBB名称"].Value.ToString();
                        }
                        catch { }

                        ComponentTable.Rows.Add(newRow);

                    }


                }
                #endregion
            }
            catch
            {

            }
        }

        /// <summary>
        /// Looks up the schematic window the same way GetPowerLogicHandle does, then focuses it and
        /// types "s" followed by Componentname and Enter. Nothing happens when no window title
        /// matches.
        /// </summary>
        public void MoveToComponent(string SCHname, string Componentname, int HandleNub)
        {
            ///////////////////防丢失/////////////////////////
            string SCHnames = SCHname;
            string SCHTitle = "";



            // An empty, single-space or null name skips the search. SCHTitle then stays empty, so
            // no window is looked up or focused.
            if (SCHnames != "" && SCHnames != " " && SCHnames != null)
            {
                try
                {

                    int parent = HandleNub;
                    int child = GetWindow(parent, GW_HWNDFIRST);


                    // Walks the child windows in order and stops at the first visible, bordered
                    // one whose title holds the schematic name, at its start or after a '\',
                    // followed by " - PADS Logic". The "* - PADS Logic" form also matches a
                    // document with unsaved changes.
                    while (child > 0)
                    {
                        int Mask = WS_VISIBLE | WS_BORDER;
                        int style = GetWindowLongA(child, GWL_STYLE);
                        bool IsValid = ((style & Mask) == Mask);
                        if (IsValid)
                        {
                            int ctlLength = GetWindowTextLength(new IntPtr(child));
                            StringBuilder title = new StringBuilder(2 * ctlLength + 1);
                            GetWindowText(child, title, title.Capacity);
                            string strTitle = title.ToString();
                            if (!string.IsNullOrEmpty(strTitle))
                            {
                                if (Regex.IsMatch(strTitle, @"(^|\\)" + Regex.Escape(SCHnames) + @"\*? - PADS Logic"))
                                {
                                    SCHTitle = strTitle;
                                    break;
                                }
                            }
                        }
                        child = GetWindow(child, GW_HWNDNEXT);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            ///////////////////////////////////////////////


            //声明一个IntPtr类型的变量，用来接收"主窗口"的句柄。
            IntPtr mainWindow = new IntPtr();
            //利用找窗体的函数来查找主窗体的句柄。第一个参数是类名参数，第二个是窗体标题。
            //类名是窗体类拥有的一个可以标识自己的字符串属性。但我们这里只需要用到窗体的标题就可以。

            if (SCHTitle != "")
                mainWindow = FindWindow(null, SCHTitle);



            //找到原理图窗口时为"真"，否则为"假"
            if (mainWindow != System.IntPtr.Zero)
            {
                //把主窗口推到前台。



                SetForegroundWindow(mainWindow);
                System.Threading.Thread.Sleep(100);//等100ms运行，因为pcbdoc有时候没激活会出错

                // SendKeys gives +, ^, %, ~, braces and parentheses a special meaning, so a
                // component name that holds these characters is not typed literally.
                string str = "s" + Componentname;//++使用的双加号方式，脚本是单加号

                // SendWait returns only after the keys have been processed, which comes before the
                // Enter press below.
                SendKeys.SendWait(str);


                // Flag 0 presses Enter and flag 2 releases it. Both
                // calls are needed, or the key stays held down.
                keybd_event((byte)Keys.Enter, 0, 0, 0);
                keybd_event((byte)Keys.Enter, 0, 2, 0);
            }
        }


        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="Componentname">指定元件</param>
        /// <param name="cbox">绑定ComboBox</param>
        public void GetComponentAttributes(string Componentname, ref ComboBox cbox)
        {
            // Attribute names are appended without clearing cbox, so repeated calls add
            // duplicates. Setting SelectedIndex to 0 throws ArgumentOutOfRangeException when the
            // box ends up empty.
            PowerLogic.Document PCAdocument = pcbAppCurrent.ActiveDocument;
            // Here the Components collection is indexed by designator string instead of by number,
            // as in the other attribute methods below.
            PowerLogic.Attributes Attributes = PCAdocument.Components[Componentname].Attributes;
            for (int i = 1; i <= Attributes.Count; i++)
            {
                cbox.Items.Add(Attributes[i].Name.ToString());
            }
            cbox.SelectedIndex = 0;
        }


        /// <summary>
        /// 获取属性,这些都作为备用的方法
        /// </summary>
        /// <param name="Componentname">选择查询的位号</param>
        /// <param name="AttributesName">选择查询的属性名</param>
        /// <param name="tx">传出查询结果</param>
        public void SetComponentAttributes(string Componentname, string AttributesName, ref TextBox tx)
        {
            PowerLogic.Document PCAdocument = pcbAppCurrent.ActiveDocument;
            PowerLogic.Attributes Attributes = PCAdocument.Components[Componentname].Attributes;
            // Every attribute is checked, and the last one with a matching name wins. When none
            // matches, tx.Text is left unchanged.
            for (int i = 1; i <= Attributes.Count; i++)
            {
                if (Attributes[i].Name.ToString() == AttributesName)
                    tx.Text = Attributes[i].Value.ToString();
            }
        }

        /// <summary>
        /// 添加原理图属性
        /// </summary>
        /// <param name="Componentname">选择元件</param>
        /// <param name="AddName">添加属性名</param>
        /// <param name="AddContent">添加属性内容</param>
        public void AddComponentAttributes(string Componentname, string AddName, string AddContent)
        {
            PowerLogic.Document PCAdocument = pcbAppCurrent.ActiveDocument;
            PowerLogic.Attributes Attributes = PCAdocument.Components[Componentname].Attributes;

            // The new attribute goes onto the component found by designator, with the given name
            // and content.
            Attributes.Add(AddName, AddContent);
        }



        /// <summary>
        /// 替换原理图属性
        /// </summary>
        /// <param name="Componentname">选择位号</param>
        /// <param name="RelaceName">选择被替换的属性</param>
        /// <param name="RelaceContent">替换内容</param>
        public void ReplaceComponentAttributes(string Componentname, string RelaceName, string RelaceContent)
        {
            PowerLogic.Document PCAdocument = pcbAppCurrent.ActiveDocument;
            PowerLogic.Attributes Attributes = PCAdocument.Components[Componentname].Attributes;

            // Only the Value of the named attribute changes; its name stays the same.
            Attributes[RelaceName].Value = RelaceContent;
        }

        /// <summary>
        /// 删除原理图属性
        /// </summary>
        /// <param name="Componentname">选择元件</param>
        /// <param name="DeleteName">选择被删除的属性</param>
        public void DeleteComponentAttributes(string Componentname, string DeleteName)
        {
            PowerLogic.Document PCAdocument = pcbAppCurrent.ActiveDocument;
            PowerLogic.Attributes Attributes = PCAdocument.Components[Componentname].Attributes;

            // The attribute is removed by name from the component's attribute collection.
            Attributes.Delete(DeleteName);
        }

        public void ReplaceComponentFootprint(string Componentname, string FootprintName)
        {
            PowerLogic.Document PCAdocument = pcbAppCurrent.ActiveDocument;
            PowerLogic.Component Component = PCAdocument.Components[Componentname];
            // FootprintName is written through the component's two-flag indexer, with both flags
            // true.
            Component[true, true] = FootprintName;
        }
        #endregion
    }
}
