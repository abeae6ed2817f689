using System.IO;
using System.Linq;
using System.Windows.Forms;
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
                string target = Path.Combine(folder.Path, "dst");

                new Directory_Deal().DirectoryCopy(source, target, true, "");
                Assert.Equal("a", File.ReadAllText(Path.Combine(target, "a.txt")));
                Assert.Equal("b", File.ReadAllText(Path.Combine(target, "sub", "deep", "b.txt")));

                string flat = Path.Combine(folder.Path, "flat");
                new Directory_Deal().DirectoryCopy(source, flat, false, "");
                Assert.False(Directory.Exists(Path.Combine(flat, "sub")));
                Assert.Throws<DirectoryNotFoundException>(() => new Directory_Deal().DirectoryCopy(Path.Combine(folder.Path, "none"), target, true, ""));
            }
        }

        /// <summary>Answers the folder dialog that FolderSelection opens by pressing the named button.</summary>
        private static bool Answer(string button, ref string path)
        {
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault();
                Button pressed = dialog?.Controls.OfType<Button>().FirstOrDefault(b => b.Text == button);
                if (pressed != null)
                {
                    timer.Stop();
                    pressed.PerformClick();
                }
            };
            timer.Start();
            return new Directory_Deal().FolderSelection(ref path);
        }

        [Fact]
        public void FolderSelectionFollowsTheAnswer()
        {
            string path = "unchanged";
            Assert.False(Answer("Cancel", ref path));
            Assert.Equal("unchanged", path);
            Assert.True(Answer("OK", ref path));
            Assert.NotEqual("unchanged", path);
        }
    }
}
