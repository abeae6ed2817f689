/*
 * Exercises SVN_Deal against the repository from SvnServerFixture, which xUnit creates once and
 * shares across this class, so commits made by one test stay visible to the others. The listing
 * methods fill a ListView made by List; each item carries an SvnInfoEventArgs in Tag and the
 * revision in its fourth subitem, and Entries reads these back in sorted form. Tests that commit
 * add only new paths under bin and zeta. That leaves r1 and r2 intact for the listing, search,
 * history, recover and revert checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SharpSvn;
using Xunit;

namespace _02_BLL.Tests
{
    public class SvnTests : IClassFixture<SvnServerFixture>
    {
        private readonly SvnServerFixture repo;

        public SvnTests(SvnServerFixture repo)
        {
            this.repo = repo;
        }

        private static ListView List()
        {
            // Only three columns are added, but the listing methods are expected to give each item
            // a fourth subitem holding the revision, which Entries reads.
            ListView list = new ListView();
            list.Columns.Add("名称");
            list.Columns.Add("作者");
            list.Columns.Add("日期");
            return list;
        }

        /// <summary>Each listed entry as "name author revision", with a check that its date is today's.</summary>
        private static string[] Entries(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(item =>
            {
                // Column 2 must hold Tag's LastChangeTime in the current culture's short date
                // format.
                Assert.Equal(((SvnInfoEventArgs)item.Tag).LastChangeTime.ToShortDateString(), item.SubItems[2].Text);
                return item.Text + " " + item.SubItems[1].Text + " " + item.SubItems[3].Text;
            }).OrderBy(e => e).ToArray();
        }

        [Fact]
        public void TreeHoldsRootAndSortedFolders()
        {
            TreeView tree = new TreeView();
            ListView list = List();
            SVN_Deal deal = repo.Deal();
            // The root node is named after the last segment of the URL and holds the top-level
            // folders in name order; files such as readme.txt do not appear as nodes.
            Assert.True(deal.gURLData(ref tree, ref list));
            Assert.Equal("repo", tree.Nodes[0].Text);
            Assert.Equal(new[] { "bin", "docs", "zeta" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

            // An empty URL makes gURLData return false instead of throwing.
            deal.sUserData.ConnectString = "";
            Assert.False(deal.gURLData(ref tree, ref list));
        }

        [Fact]
        public void FolderListingAndHistory()
        {
            ListView list = List();
            ImageList images = new ImageList();
            Assert.True(repo.Deal().gSVNFileInfo(ref list, "docs/sub", ref images));
            Assert.Equal(new[] { "a.txt alice 2", "b.txt alice 1" }, Entries(list));
            // A path that does not exist in the repository gives false.
            Assert.False(repo.Deal().gSVNFileInfo(ref list, "missing", ref images));

            Collection<SvnLogEventArgs> log = null;
            // History comes newest first: r2 with "second", then r1 with "init".
            repo.Deal().gSVNFileLog(ref log, new Uri(repo.Url + "/docs/sub/a.txt"));
            Assert.Equal(new[] { "second", "init" }, log.Select(e => e.LogMessage));
            Assert.Equal(new long[] { 2, 1 }, log.Select(e => e.Revision));

            // A file type whose icon key holds no default value is still listed.
            using (RegistryKey type = Registry.ClassesRoot.CreateSubKey(".zzq"))
                type.SetValue("", "zzqfile");
            // The .zzq type points to a DefaultIcon key with no default value, which is the case
            // under test; finally removes both keys even if the listing fails.
            Registry.ClassesRoot.CreateSubKey("zzqfile\\DefaultIcon").Close();
            try
            {
                SVN_Deal deal = repo.Deal();
                // The third argument is the name the file gets in the repository, as the export of
                // bin/上传.txt in UploadDownloadAndOpen shows.
                deal.gSVNFileImprort(repo.Write("x.zzq", "x\n"), new Uri(repo.Url + "/zeta"), "x.zzq", "add");
                Assert.True(deal.gSVNFileInfo(ref list, "zeta", ref images));
                Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.Text == "x.zzq");
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree(".zzq");
                Registry.ClassesRoot.DeleteSubKeyTree("zzqfile");
            }
        }

        [Fact]
        public void SearchFindsFilesByPartOfName()
        {
            ListView list = List();
            // Matching uses part of the file name, anywhere below docs, including docs/sub.
            Assert.True(repo.Deal().gSVNFileSearch(ref list, "docs", "a.t"));
            Assert.Equal(new[] { "a.txt" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            // "sub" matches only a folder, and folders are not listed, so the call succeeds with
            // an empty list; the a.txt item from the previous search is expected to be cleared.
            Assert.True(repo.Deal().gSVNFileSearch(ref list, "docs", "sub"));
            Assert.Empty(list.Items);
        }

        [Fact]
        public void UploadDownloadAndOpen()
        {
            SVN_Deal deal = repo.Deal();
            deal.gSVNFileImprort(repo.Write("local.txt", "uploaded\n"), new Uri(repo.Url + "/bin"), "上传.txt", "upload");
            // The folder down/new does not exist yet, so gSVNFileExprort has to create it.
            string target = Path.Combine(repo.Root, "down", "new");
            deal.gSVNFileExprort(repo.Url + "/bin/上传.txt", "上传.txt", target);
            Assert.Equal("uploaded\n", File.ReadAllText(Path.Combine(target, "上传.txt")));
            // Deleting the file first means the second export is seen writing it anew.
            File.Delete(Path.Combine(target, "上传.txt"));
            deal.gSVNFileExprortVer2(repo.Url + "/bin/上传.txt", "上传.txt", target);
            Assert.Equal("uploaded\n", File.ReadAllText(Path.Combine(target, "上传.txt")));

            // An executable file is run by the opener; a marker file shows that it ran.
            string marker = Path.Combine(repo.Root, "opened");
            string script = repo.Write("open.sh", "#!/bin/sh\ntouch '" + marker + "'\n");
            SvnServerFixture.Run("chmod", "+x", script);
            deal.gSVNFileImprort(script, new Uri(repo.Url + "/bin"), "open.sh", "script");
            // An unrelated file already in temp/temp must still exist after gSVNFileOpen downloads
            // into that same folder.
            string other = Path.Combine(Path.GetTempPath(), "temp", "other-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.GetDirectoryName(other));
            File.WriteAllText(other, "not ours");
            deal.gSVNFileOpen(repo.Url + "/bin/open.sh", "open.sh");
            Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), "temp", "open.sh")));
            Assert.True(File.Exists(other));
            // The marker can appear after gSVNFileOpen returns, so the test polls for up to 5
            // seconds (50 tries of 100 ms).
            for (int i = 0; i < 50 && !File.Exists(marker); i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(marker));
            File.Delete(other);
            File.Delete(Path.Combine(Path.GetTempPath(), "temp", "open.sh"));
        }

        [Fact]
        public void RecoverBringsBackAnEarlierRevision()
        {
            // Revision 1 of a.txt is written to Recovertemp under the temp path with r1's text
            // "one"; an empty URL and name give false, and the folder is removed afterwards so the
            // next run starts clean.
            Assert.True(repo.Deal().gSVNFileRecover(repo.Url + "/docs/sub/a.txt", "a.txt", 1));
            Assert.Equal("one\n", File.ReadAllText(Path.Combine(Path.GetTempPath(), "Recovertemp", "a.txt")));
            Assert.False(repo.Deal().gSVNFileRecover("", "", 1));
            Directory.Delete(Path.Combine(Path.GetTempPath(), "Recovertemp"), true);
        }

        [Fact]
        public void RevertUndoesLocalChangeOrGoesBackToRevision()
        {
            string wc = Path.Combine(repo.Root, "wc");
            // Checking out docs/sub alone puts a.txt directly in wc.
            SvnServerFixture.Run("svn", "checkout", "-q", "--username", "alice", "--password", "secret", repo.Url + "/docs/sub", wc);
            string file = Path.Combine(wc, "a.txt");
            File.WriteAllText(file, "local edit\n");
            // Without a revision, the local edit is undone back to the base text "two" from r2;
            // with revision 1 passed, the file returns to r1's "one".
            repo.Deal().gSVNRevertFile(new List<string> { file });
            Assert.Equal("two\n", File.ReadAllText(file));

            repo.Deal().gSVNRevertFile(new List<string> { file }, 1);
            Assert.Equal("one\n", File.ReadAllText(file));
        }

        [Fact]
        public void RemoteCreateMoveDelete()
        {
            SVN_Deal deal = repo.Deal();
            deal.gSVNCreateDirectory(repo.Url + "/zeta/made", "create");
            deal.gSVNCreateDirectory(repo.Url + "/zeta/gone", "create");
            deal.gSVNFileImprort(repo.Write("x.txt", "x\n"), new Uri(repo.Url + "/zeta/made"), "x.txt", "add");
            // The first Uri is the new name and the second is the existing file, so x.txt becomes
            // y.txt.
            deal.gSVNMoveFile(new Uri(repo.Url + "/zeta/made/y.txt"), new Uri(repo.Url + "/zeta/made/x.txt"), "rename");
            ListView list = List();
            ImageList images = new ImageList();
            deal.gSVNFileInfo(ref list, "zeta/made", ref images);
            Assert.Equal(new[] { "y.txt" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            // Subitem 1 holds the author, the fixture's user who made the commit.
            Assert.Equal("alice", list.Items[0].SubItems[1].Text);

            deal.gSVNFileDelete(new Uri(repo.Url + "/zeta/made"), "y.txt", "delete");
            deal.gSVNUriFileDelete(new Uri(repo.Url + "/zeta/gone"), "delete folder");
            // Deleting the only file leaves zeta/made listed as empty, with true returned, while
            // the deleted folder zeta/gone gives false like any missing path.
            Assert.True(deal.gSVNFileInfo(ref list, "zeta/made", ref images));
            Assert.Empty(list.Items);
            Assert.False(deal.gSVNFileInfo(ref list, "zeta/gone", ref images));
        }
    }
}
