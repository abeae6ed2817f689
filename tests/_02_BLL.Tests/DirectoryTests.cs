/*
 * Tests Directory_Deal's folder copy on a tree built inside a WorkFolder, and its folder picker,
 * whose result follows the answer a ModalAnswer prepares.
 */
using System.IO;
using _02_BLL;
using Xunit;

namespace _02_BLL.Tests
{
    public class DirectoryTests
    {
        [Fact]
        public void CopiesFolderWithSubfolders()
        {
            using (WorkFolder folder = new WorkFolder())
            {
                string source = Path.Combine(folder.Path, "src");
                Directory.CreateDirectory(Path.Combine(source, "sub", "deep"));
                File.WriteAllText(Path.Combine(source, "a.txt"), "a");
                File.WriteAllText(Path.Combine(source, "sub", "deep", "b.txt"), "b");
                Directory.CreateDirectory(Path.Combine(source, "skip"));
                File.WriteAllText(Path.Combine(source, "skip", "s.txt"), "s");
                string target = Path.Combine(folder.Path, "dst");

                // The last argument names a subfolder to leave out. With recursion on, sub/deep is
                // copied with its file and skip is not.
                new Directory_Deal().DirectoryCopy(source, target, true, "skip");
                Assert.Equal("a", File.ReadAllText(Path.Combine(target, "a.txt")));
                Assert.Equal("b", File.ReadAllText(Path.Combine(target, "sub", "deep", "b.txt")));
                Assert.False(Directory.Exists(Path.Combine(target, "skip")));

                string flat = Path.Combine(folder.Path, "flat");
                // With recursion off, no subfolder is created under flat. A missing source folder
                // is expected to throw DirectoryNotFoundException.
                new Directory_Deal().DirectoryCopy(source, flat, false, "");
                Assert.False(Directory.Exists(Path.Combine(flat, "sub")));
                Assert.Throws<DirectoryNotFoundException>(() => new Directory_Deal().DirectoryCopy(Path.Combine(folder.Path, "none"), target, true, ""));
            }
        }

        [Fact]
        public void FolderSelectionFollowsTheAnswer()
        {
            string path = "unchanged";
            // The answer is prepared before each call. On Cancel the method gives false and leaves
            // path as it was; on OK it gives true and changes it.
            new ModalAnswer("Cancel");
            Assert.False(new Directory_Deal().FolderSelection(ref path));
            Assert.Equal("unchanged", path);
            new ModalAnswer("OK");
            Assert.True(new Directory_Deal().FolderSelection(ref path));
            Assert.NotEqual("unchanged", path);
        }
    }
}
