/*
 * Wraps SharpSvn operations on a remote repository for a WinForms browser. It lists folders into a
 * TreeView and lists or searches entries into a ListView with per-extension shell icons. It also
 * exports, opens, imports, deletes, moves, creates folders and recovers revisions. Nearly every
 * operation creates a fresh SvnClient and passes it to gSVNLoad, which supplies credentials from
 * sUserData. Listing paths start from sUserData.ConnectString. GetExtsIconAndDescription leaves
 * native icon handles in GlargeIcon and GsmallIcon, and ReleaseIcons destroys them after each row.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SharpSvn;
using SharpSvn.Security;
using System.Collections.ObjectModel;
using _00_Model;
using System.Runtime.InteropServices;
using System.Drawing;

namespace _02_BLL
{
    /*****************************
     * 
     * SVN數據處理 V2.0(SharpSVN)(Revision:251(Standard))
     * 
    *****************************/
    public class SVN_Deal
    {

        /// <summary>
        /// Settings shared by all operations: ConnectString is the repository URL base, and DBuser
        /// and DBpwd feed the credential handler in gSVNLoad.
        /// </summary>
        public SVNStruct sUserData = new SVNStruct();

        /// <summary>
        /// Rebuilt by gURLData as the sorted subfolder paths and by gSVNFileInfo as the entries of
        /// one folder; each call clears it first.
        /// </summary>
        public List<string> files = new List<string>();//存储库文件夹

        /******图片显示控件*****/
        public ImageList imgList = new ImageList();//treeView控件

        public ImageList imgList2 = new ImageList();

        /// <summary>
        /// Icon cache keyed by extension, filled by gSVNFileSearch; gSVNFileInfo fills whatever
        /// list its caller passes in instead.
        /// </summary>
        public ImageList LstimgList = new ImageList();//listView控件

        public ImageList LstimgList2 = new ImageList();//控件

        /// <summary>
        /// Extracts up to nIcons large and small icons from a file's icon resources; the handles it
        /// returns must later be freed with DestroyIcon.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern uint ExtractIconExW
            ([In, MarshalAs(UnmanagedType.LPWStr)] string lpszFile,
             int nIconIndex, ref IntPtr phiconLarge, ref IntPtr phiconSmall, uint nIcons);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Icons last produced by GetExtsIconAndDescription; they wrap native handles that
        /// ReleaseIcons destroys after each list row.
        /// </summary>
        private Icon GlargeIcon;
        private Icon GsmallIcon;
        /*
         * URL中所含文件項檢索
        */
        public bool gURLData(ref TreeView TreeV, ref ListView Lst)
        {
            // An empty repository URL returns false before any control is cleared.
            if (sUserData.ConnectString.Length == 0)
                return false;

            int nCount = 0;
            string parentpath = "";

            files.Clear();
            Lst.Items.Clear();
            TreeV.Nodes.Clear();

            SvnInfoArgs args = new SvnInfoArgs();
            SvnTarget target = SvnTarget.FromString(sUserData.ConnectString);
            // Children depth returns the target itself first, followed by its immediate children.
            args.Depth = SvnDepth.Children;

            using (SvnClient client = new SvnClient())
            {
                try
                {
                    gSVNLoad(client);
                    client.GetInfo(target, args, out Collection<SvnInfoEventArgs> info);
                    foreach (SvnInfoEventArgs ev in info)
                    {                      
                        // The first entry is the target folder itself and becomes the root label;
                        // later entries become child nodes only if they are directories, and files
                        // are dropped.
                        if (nCount == 0)
                        {
                            parentpath = ev.Path;
                        }
                        else
                        {
                            if (ev.NodeKind == SvnNodeKind.Directory)
                                files.Add(ev.Path);
                        }
                        nCount++;
                    }
                }
                catch (SvnException)
                { 
                    // On a repository error the controls stay cleared and the caller gets false.
                    return false;
                }
            }

            // Sorted with the default string comparer before the nodes are added, so the tree
            // order is alphabetical.
            string[] names = files.OrderBy(n => n).ToArray();
            files = new List<string>(names);

            // Every node uses image 0 of the TreeView's image list.
            TreeNode rootNode = TreeV.Nodes.Add(parentpath); rootNode.ImageIndex = 0;

            for (int i = 0; i <= files.Count - 1; i++)
            {
                TreeNode Node = new TreeNode(files[i]);
                Node.ImageIndex = 0;
                rootNode.Nodes.Add(Node);
            }
            TreeV.Nodes[0].Expand();
            TreeV.Select();
            return true;
        }
        /*
         * 提取檔名、作者、時間載入到List控件
        */
        public bool gSVNFileInfo(ref ListView lvProps, string PathName, ref ImageList img)
        {
            SvnInfoArgs info = new SvnInfoArgs();
            int nCount = 0;
            SvnTarget target = SvnTarget.FromString(sUserData.ConnectString + "//" + PathName); //Root SvnUriTarget
            info.Depth = SvnDepth.Children;

            lvProps.Items.Clear();
            files.Clear();

            using (SvnClient client = new SvnClient())
            {
                try
                {                  
                    gSVNLoad(client);
                    client.GetInfo(target, info, out Collection<SvnInfoEventArgs> SaveInfo);

                    foreach (SvnInfoEventArgs item in SaveInfo)
                    {
                        // Skips the first entry, which is the folder itself, so only its children
                        // are listed.
                        if (nCount > 0)
                        {
                            // The extension is whatever follows the last dot, e.g. "lib/a.b.txt"
                            // gives ".txt"; a name without a dot gives "." plus the whole path,
                            // and directories end up with an empty extension.
                            string[] imgname = item.Path.Split('.');
                            string imglastname = "";
                            try
                            {
                                imglastname = "." + imgname[imgname.Length - 1];
                                if (item.NodeKind == SvnNodeKind.Directory)
                                {
                                    imglastname = "";
                                }
                            }
                            catch
                            { }
                            // Looks up the registry icon for this extension; for an unknown
                            // extension both icons stay null.
                            GetExtsIconAndDescription(imglastname, out GlargeIcon, out GsmallIcon, out string description);
                            files.Add(item.Path);
                            ListViewItem LitemInfo = new ListViewItem(item.Path);
                            // Tag keeps the whole SvnInfoEventArgs so that whoever handles the row
                            // can reach its URL and revision data.
                            LitemInfo.Tag = item;
                            LitemInfo.SubItems.Add(item.LastChangeAuthor.ToString());
                            LitemInfo.SubItems.Add(item.LastChangeTime.ToShortDateString());
                            LitemInfo.SubItems.Add(item.LastChangeRevision.ToString());

                            try
                            {
                                if (item.NodeKind == SvnNodeKind.Directory)
                                {
                                    LitemInfo.ImageIndex = 0;
                                }
                                else
                                {
                                    // The image key is the extension, so each file type is added
                                    // once and reused; a null GsmallIcon makes Add throw and the
                                    // catch falls back to index 1. Indexes 0 and 1 rely on images
                                    // already present in the passed list.
                                    if (!img.Images.ContainsKey(imglastname))
                                        img.Images.Add(imglastname, GsmallIcon);//每種檔案類型只加一次
                                    LitemInfo.ImageIndex = img.Images.IndexOfKey(imglastname);
                                }
                            }
                            catch
                            {
                                LitemInfo.ImageIndex = 1;
                            }
                            // Frees the extracted handles after every row, whether or not a new
                            // image was added to the list.
                            ReleaseIcons();
                            lvProps.Items.Add(LitemInfo);
                        }
                        nCount++;
                    }

                }

                catch (SvnException)
                { 
                    return false;
                }
            }

            // A width of -2 sizes each of the first three columns to fit the wider of header and
            // content, so the ListView must already have at least three columns.
            for (int i = 0; i < 3; i++)
                lvProps.Columns[i].Width = -2;

            return true;
        }
        /**
         * 獲取svn對檔案的修改記錄
        **/
        public void gSVNFileLog(ref Collection<SvnLogEventArgs> glogItems, Uri target)
        {
            using (SvnClient client = new SvnClient())
            {
                gSVNLoad(client);
                try
                {
                    // Exceptions from the log fetch are swallowed, so the method returns normally
                    // either way.
                    client.GetLog(target, out glogItems);
                }
                catch
                { }
            }
        }

        /*
         * 模糊匹配Text
        */
        public bool gSVNFileSearch(ref ListView lvProps, string PathName, string SearchText)
        {
            int nCount = 0;
            SvnInfoArgs info = new SvnInfoArgs();
            SvnTarget target = SvnTarget.FromString(sUserData.ConnectString + "//" + PathName);
            // Infinity depth walks the whole subtree below the folder in one request, so a large
            // folder returns many entries.
            info.Depth = SvnDepth.Infinity;

            lvProps.Items.Clear();

            using (SvnClient client = new SvnClient())//建立客户端
            {
                try
                {
                    gSVNLoad(client);
                    client.GetInfo(target, info, out Collection<SvnInfoEventArgs> SaveInfo);

                    nCount = 0;

                    foreach (SvnInfoEventArgs item in SaveInfo)
                    {
                        // Matching uses only the last backslash-separated segment, and Contains is
                        // case-sensitive, so "Log" does not match "changelog.txt".
                        string[] SearchName = item.Path.Split('\\');
                        // nCount > 0 skips the searched folder itself, and the NodeKind test lets
                        // only files through.
                        if (nCount > 0 && SearchName[SearchName.Length - 1].Contains(SearchText) && item.NodeKind == SvnNodeKind.File)
                        {
                            string[] imgname = item.Path.Split('.');
                            string imglastname = "";
                            try
                            {
                                imglastname = "." + imgname[imgname.Length - 1];
                                if (item.NodeKind == SvnNodeKind.Directory)
                                {
                                    imglastname = "";
                                }
                            }
                            catch
                            { }
                            GetExtsIconAndDescription(imglastname, out GlargeIcon, out GsmallIcon, out string description);

                            // Rows show just the file name, so files with the same name in
                            // different folders appear as identical rows, told apart only by Tag.
                            ListViewItem LitemInfo = new ListViewItem(SearchName[SearchName.Length - 1]);
                            LitemInfo.Tag = item;

                            try
                            {
                                if (item.NodeKind == SvnNodeKind.Directory)
                                {
                                    LitemInfo.ImageIndex = 0;
                                }
                                else
                                {
                                    // These indexes refer to LstimgList, so they match the icons
                                    // only if lvProps displays that list.
                                    if (!LstimgList.Images.ContainsKey(imglastname))
                                        LstimgList.Images.Add(imglastname, GsmallIcon);
                                    LitemInfo.ImageIndex = LstimgList.Images.IndexOfKey(imglastname);
                                }
                            }
                            catch
                            {
                                LitemInfo.ImageIndex = 1;
                            }
                            ReleaseIcons();
                            lvProps.Items.Add(LitemInfo);
                        }

                        nCount++;
                    }
                }

                catch (SvnException)
                {
                    return false;
                }
            }

            for (int i = 0; i < 3; i++)
                lvProps.Columns[i].Width = -2;

            return true;
        }
        /*
         *上傳檔案到SVN 
        */
        public void gSVNFileImprort(string FileFullPathName, Uri DstPath, string FileName, string Info)
        {
            string FullDestName = "";
            int nLength = DstPath.ToString().Length;
            // Joins DstPath and FileName with exactly one slash: ".../dir" + "a.txt" and
            // ".../dir/" + "a.txt" both give ".../dir/a.txt".
            if (nLength > 0)
            {
                string ch = DstPath.ToString().Substring(nLength - 1);
                if (ch == "/")
                    FullDestName = DstPath.ToString() + FileName;
                else
                    FullDestName = DstPath.ToString() + "/" + FileName;

            }

            DstPath = new Uri(FullDestName);
            SvnImportArgs a = new SvnImportArgs();
            a.LogMessage = Info;

            using (SvnClient client = new SvnClient())//建立客户端   
            {
                gSVNLoad(client);
                // Import commits the local file straight to the repository URL with Info as the
                // log message, without any working copy.
                client.Import(FileFullPathName, DstPath, a);
            }
        }

        /*
           * 下載檔案到本地
           * exe 不可同名，因為執行中，.Export不能覆蓋
          */
        public void gSVNFileExprort(string FileFullPathName, string FileName, string SavePath)
        {
            SvnTarget FullFilename = SvnTarget.FromString(FileFullPathName);

            using (SvnClient client = new SvnClient())//建立客户端   
            {
                gSVNLoad(client);

                string SaveDir = SavePath;
                string SaveFile = SaveDir + "\\" + FileName;
                try
                {
                    // Export without an overwrite option refuses an existing target, so the old
                    // copy is removed first.
                    File.Delete(SaveFile);
                }
                catch { }//exe執行中會出錯，把錯誤繞過。

                // The folder is created after the delete attempt; a delete inside a missing folder
                // just throws into the empty catch.
                if (!Directory.Exists(SaveDir))
                    Directory.CreateDirectory(SaveDir);

                client.Export(FullFilename, SaveFile);
            }
        }
        /*
         * 回復 教訓所有ev2-2-0-0的做法。
        */
        public void gSVNFileExprortVer2(string FileFullPathName, string FileName, string SavePath)
        {
            SvnTarget FullFilename = SvnTarget.FromString(FileFullPathName);
            SvnExportArgs ea = new SvnExportArgs();
            // Same steps as gSVNFileExprort, but with explicit Infinity depth, so a folder URL is
            // exported with its whole subtree.
            ea.Depth = SvnDepth.Infinity;

            using (SvnClient client = new SvnClient())//建立客户端
            {
                gSVNLoad(client);

                string SaveDir = SavePath;
                string SaveFile = SaveDir + "\\" + FileName;
                try
                {
                    File.Delete(SaveFile);
                }
                catch { }//exe執行中會出錯，把錯誤繞過。

                if (!Directory.Exists(SaveDir))
                    Directory.CreateDirectory(SaveDir);

                client.Export(FullFilename, SaveFile, ea);
            }
        }
        /*
        * 遍歷svn倉庫
        */
        void SvnReplayOpen(object sender, SharpSvn.Delta.SvnDeltaOpenEventArgs e)
        {

            SharpSvn.Delta.SvnDeltaEditor editor = (SharpSvn.Delta.SvnDeltaEditor)sender;

        }
        public void MultNum(SvnMultiCommandClient client1)//列举出目录下的文件,从指定的版本开始检出。
        {
            SvnRepositoryOperationArgs rapa = new SvnRepositoryOperationArgs();
            rapa.BaseRevision = 286;
            SvnNodeKind path = SvnNodeKind.None;
            client1.GetNodeKind(@"https://203.0.113.28:8443/svn/PE_Lab/Test", out path);

        }


        /*
        * 檔案回復
        * 特徵: 資料回復使用了 .CheckOut及Update，但.CheckOut只有Infinity及HeadRevision參數
        * 所以檔案先放本地端，再更新到指定版本
        */
        public bool gSVNFileRecover(string SVNFileFullName, string SVNFileName, long Revision)
        {
            // An empty URL returns false before any temp folder is touched.
            if (SVNFileFullName.Length == 0)
            {
                return false;
            }

            string RecoverFileFullName = "";

            SvnUpdateResult ud;//当 SvnCheckOut 或 <c>SvnUpdateResult</c>来检查从该版本。

            SvnCheckOutArgs checkArgs = new SvnCheckOutArgs();//得到的检查和出口的修改。
            // Empty depth checks out only the parent folder without its contents; the wanted file
            // is brought in by the update below.
            checkArgs.Depth = SvnDepth.Empty;
            checkArgs.Revision = SvnRevision.Head;

            string[] names = SVNFileName.Split('.');

            // Strips the file name to get the parent folder URL. ".../dir/a.txt" with "a.txt"
            // gives ".../dir/", keeping the slash. A name without a dot drops one more character,
            // so ".../dir/Makefile" with "Makefile" gives ".../dir".
            if (names.Length < 2)
            {
                RecoverFileFullName = SVNFileFullName.Substring(0, SVNFileFullName.Length - SVNFileName.Length - 1);
            }
            else
            {
                RecoverFileFullName = SVNFileFullName.Substring(0, SVNFileFullName.Length - SVNFileName.Length);
            }

            SvnUriTarget uriTarget = new SvnUriTarget(RecoverFileFullName);
            // Recovertemp under the temp folder is wiped and recreated on every call, so only the
            // last recovered file remains there.
            string SaveFilePath = Path.GetTempPath() + "\\Recovertemp\\";

            if (Directory.Exists(SaveFilePath))
                Directory.Delete(SaveFilePath, true);//删除

            Directory.CreateDirectory(SaveFilePath);

            SvnUpdateArgs ud2 = new SvnUpdateArgs();
            ud2.Revision = Revision;

            using (SvnClient client = new SvnClient())//建立客户端
            {
                gSVNLoad(client);

                try
                {
                    client.CheckOut(uriTarget, SaveFilePath, checkArgs, out ud);
                }
                catch
                {
                    return false;
                }
                SaveFilePath = SaveFilePath + SVNFileName;
                try
                {
                    // Updating the not-yet-present file path inside the empty checkout to the
                    // requested revision fetches that version; any failure returns false.
                    client.Update(SaveFilePath, ud2, out ud);
                }
                catch
                {
                    return false;
                }
            }

            // On success the recovered file stays in the temp working copy, and nothing is copied
            // elsewhere.
            return true;
        }

        /*
        * 文件打開
        */
        public void gSVNFileOpen(string FileFullPathName, string FileName)
        {
            SvnTarget FullFilename = SvnTarget.FromString(FileFullPathName);
            using (SvnClient client = new SvnClient())//建立客户端   
            {
                gSVNLoad(client);

                // Files are exported into a fixed temp subfolder, so opening a file replaces any
                // earlier copy of the same name.
                string tempDir = Path.GetTempPath() + "\\temp\\";
                string temPath = tempDir + FileName;

                if (!Directory.Exists(tempDir))
                    Directory.CreateDirectory(tempDir);
                else
                {
                    try
                    {
                        File.Delete(temPath);//只換掉同名檔，資料夾內其他檔案保留
                    }
                    catch { }//開啟中的檔案會出錯，把錯誤繞過。
                }

                client.Export(FullFilename, temPath);
                // Starts the file only if the export produced it; Process.Start on a file path
                // opens it with the program registered for its type.
                if (File.Exists(temPath))
                {
                    System.Diagnostics.Process.Start(temPath);
                }
            }
        }
        /**************************************

         * 删除文件
        ***************************************/
        public void gSVNFileDelete(Uri DstPath, string FileName, string LogMessage)
        {
            string FullDestName = "";//目标文件全路径名

            #region 拼接目标文件全路径名

            // Same one-slash join as in gSVNFileImprort.
            int nLength = DstPath.ToString().Length;
            if (nLength > 0)
            {
                string ch = DstPath.ToString().Substring(nLength - 1);
                if (ch == "/")
                    FullDestName = DstPath.ToString() + FileName;
                else
                    FullDestName = DstPath.ToString() + "/" + FileName;

            }
            #endregion

            #region  转换类型

            DstPath = new Uri(FullDestName);
            #endregion

            #region 创建 SVN 删除参数

            SvnDeleteArgs a = new SvnDeleteArgs();
            a.LogMessage = LogMessage;
            #endregion

            #region 创建 SVN 客户端   ,并且调用删除方法

            using (SvnClient client = new SvnClient())
            {
                gSVNLoad(client);
                // RemoteDelete commits the removal directly in the repository with LogMessage, and
                // no working copy is needed.
                client.RemoteDelete(new Uri(FullDestName), a);
            }

            #endregion
        }
        /*
         *删除文件-目录版
        */
        public void gSVNUriFileDelete(Uri DstPath, string LogMessage)
        {
            SvnDeleteArgs sa = new SvnDeleteArgs();
            sa.LogMessage = LogMessage;

            using (SvnClient client = new SvnClient())
            {
                gSVNLoad(client);

                // Deletes whatever DstPath names, file or folder, in a single commit.
                client.RemoteDelete(DstPath, sa);
            }
        }


        /**************************************

       * svn远程文件夹创建
      ***************************************/
        public void gSVNCreateDirectory(string DstPath, string Info)
        {
            #region 创建 SVN 建立目录参数

            SvnCreateDirectoryArgs a = new SvnCreateDirectoryArgs();
            a.LogMessage = Info;
            #endregion

            #region 创建 SVN 客户端   ,并且调用建立目录方法

            using (SvnClient client = new SvnClient())
            {
                gSVNLoad(client);
                // DstPath must be an absolute URL string; new Uri throws on a relative or
                // malformed one before any repository call.
                client.RemoteCreateDirectory(new Uri(DstPath), a);
            }

            #endregion
        }
        /**************************************

       *移动/重命名 svn远程文件
      ***************************************/
        public void gSVNMoveFile(Uri DstPath, Uri SourcePath, string Info)
        {
            #region 创建 SVN 

            SvnMoveArgs a = new SvnMoveArgs();
            a.LogMessage = Info;
            #endregion

            #region 创建 SVN 客户端   ,并且调用移动方法

            using (SvnClient client = new SvnClient())
            {
                gSVNLoad(client);
                // SharpSvn takes source first and destination second, the reverse of this method's
                // parameter order.
                client.RemoteMove(SourcePath, DstPath, a);
            }

            #endregion
        }
        /* svn目录还原
        * */
        public void gSVNRevertFile(System.Collections.Generic.ICollection<string> fileNamesWithPath, long revision = -1)
        {
            SvnRevertArgs ra = new SvnRevertArgs();
            // Revert works on local working-copy paths rather than URLs, and Infinity depth
            // reverts whole folders.
            ra.Depth = SvnDepth.Infinity;
            using (SvnClient client = new SvnClient())
            {
                gSVNLoad(client);
                var success = client.Revert(fileNamesWithPath, ra);
                // Only when the revert succeeded and a revision was given (the default -1 means
                // none) is each path reverse-merged from HEAD back to that revision, with
                // conflicts resolved by taking the incoming side in full.
                if (success && revision > -1)
                {
                    foreach (var file in fileNamesWithPath)
                    {
                        var ma = new SvnMergeArgs();
                        ma.Depth = SvnDepth.Infinity; 
                        var sourceVersion = new SvnRevisionRange(SvnRevision.Head, revision);
                        // The && short-circuit skips every later merge and resolve once one step
                        // has failed.
                        success = success && client.Merge(file, SvnTarget.FromString( file), sourceVersion, ma);

                        var rea = new SvnResolveArgs();
                        rea.Depth = SvnDepth.Infinity;

                        success = success && client.Resolve(file, SvnAccept.TheirsFull, rea);
                    }
                }
            }
        }

        public void gSVNLoad(SvnClient client)
        {
            // Handlers are added to the given client; the callers here create a new client each
            // time, so handlers do not pile up.
            client.Authentication.UserNamePasswordHandlers += delegate (object s, SvnUserNamePasswordEventArgs ee)
            {
                ee.UserName = sUserData.DBuser;
                ee.Password = sUserData.DBpwd;
            };
            client.Authentication.SslServerTrustHandlers += delegate (object ssender, SvnSslServerTrustEventArgs se)
            {
                se.AcceptedFailures = SvnCertificateTrustFailures.None;//不接受有問題的伺服器證書
                // Save false keeps the trust decision from being stored for later sessions.
                se.Save = false;
            };
        }

        /*
         * 釋放ExtractIconExW取得的圖示句柄，ImageList已存有其複本
        */
        private void ReleaseIcons()
        {
            if (GlargeIcon != null)
                DestroyIcon(GlargeIcon.Handle);
            if (GsmallIcon != null)
                DestroyIcon(GsmallIcon.Handle);
        }

        public static void GetExtsIconAndDescription(string ext, out Icon largeIcon, out Icon smallIcon, out string description)
        {
            // Outputs start as null and empty so that every early exit leaves them defined.
            largeIcon = smallIcon = null;
            description = "";
            // An extension key under HKEY_CLASSES_ROOT holds the file type name as its default
            // value; that type's key holds the description and a DefaultIcon subkey.
            var extKey = Registry.ClassesRoot.OpenSubKey(ext);

            if (extKey != null)
            {
                var fileType = extKey.GetValue(null) as string;
                if (fileType == null)
                {
                    // An extension key without a default value falls back to the generic shell
                    // icon; an unknown extension leaves both icons null.
                    GetDefaultIcon(out largeIcon, out smallIcon);
                }
                else
                {
                    var fileTypeKey = Registry.ClassesRoot.OpenSubKey(fileType);
                    if (fileTypeKey != null)
                    {
                        description = fileTypeKey.GetValue(null) as string;
                        var defaultIconKey = fileTypeKey.OpenSubKey("DefaultIcon");
                        if (defaultIconKey != null && defaultIconKey.GetValue(null) is string iconString)
                        {
                            // DefaultIcon holds "path,index", e.g. "app.exe,3" gives file app.exe
                            // and index 3. Without a comma, or with an unparsable index, index 0
                            // is used. Quotes around the path are trimmed.
                            var iconStrings = iconString.Split(',');
                            int iconInt = 0;
                            if (iconStrings.Length > 1)
                                int.TryParse(iconStrings[1], out iconInt);
                            IntPtr large = IntPtr.Zero;
                            IntPtr small = IntPtr.Zero;
                            ExtractIconExW(iconStrings[0].Trim('"'), iconInt, ref large, ref small, 1);
                            // Only a positive handle is wrapped; Icon.FromHandle does not take
                            // ownership, which is why ReleaseIcons destroys the handle itself.
                            if (large.ToInt32() > 0)
                                largeIcon = Icon.FromHandle(large);
                            if (small.ToInt32() > 0)
                                smallIcon = Icon.FromHandle(small);
                        }

                    }
                }
            }
        }

        public static void GetDefaultIcon(out Icon largeIcon, out Icon smallIcon)
        {
            largeIcon = smallIcon = null;
            IntPtr large = IntPtr.Zero;
            IntPtr small = IntPtr.Zero;
            // Icon 0 of shell32.dll in the system folder serves as the generic icon.
            ExtractIconExW(Path.Combine(Environment.SystemDirectory, "shell32.dll"), 0, ref large, ref small, 1);
            if (large.ToInt32() > 0)
                largeIcon = Icon.FromHandle(large);
            if (small.ToInt32() > 0)
                smallIcon = Icon.FromHandle(small);
        }
    }

}
