/*
 * Builds a disposable Subversion repository under a unique temp Root and configures svnserve to
 * refuse anonymous access and check the passwd file. It then starts svnserve on a free loopback
 * port, waits for it, and commits two revisions with svnmucc. Deal returns an SVN_Deal pointed at
 * Url with the fixture's credentials. Write puts helper files in Root, and Run executes a program,
 * throwing on a nonzero exit. Dispose stops the server and deletes Root together with the
 * repository.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace _02_BLL.Tests
{
    /// <summary>
    /// A repository served by svnserve on 127.0.0.1: no anonymous access, read and write for alice. r1 holds bin/, docs/sub/a.txt
    /// ("one"), docs/sub/b.txt, zeta/ and readme.txt; r2 changes a.txt to "two".
    /// </summary>
    public sealed class SvnServerFixture : IDisposable
    {
        private readonly Process server;

        public string Root { get; } = Path.Combine(Path.GetTempPath(), "svn-" + Guid.NewGuid().ToString("N"));

        public string Url { get; }

        public SvnServerFixture()
        {
            Directory.CreateDirectory(Root);
            Run("svnadmin", "create", Path.Combine(Root, "repo"));
            // svnserve reads this file from the repository's conf folder, and it resolves
            // password-db relative to that folder, so passwd is written beside it.
            File.WriteAllText(Path.Combine(Root, "repo", "conf", "svnserve.conf"), "[general]\nanon-access = none\nauth-access = write\npassword-db = passwd\n");
            File.WriteAllText(Path.Combine(Root, "repo", "conf", "passwd"), "[users]\nalice = secret\n");

            int port = SqlServerFixture.FreePort();
            Url = "svn://127.0.0.1:" + port + "/repo";
            // -r Root makes repository paths relative to Root, which is why Url ends in /repo;
            // --foreground keeps svnserve as this child process so that Kill stops it.
            server = Process.Start(new ProcessStartInfo("svnserve", "-d --foreground --listen-host 127.0.0.1 --listen-port " + port + " -r " + Root) { UseShellExecute = false });
            SqlServerFixture.WaitUntilListening(port);

            string one = Write("one.txt", "one\n"), two = Write("two.txt", "two\n");
            // This single svnmucc call makes all of r1 in one commit, and the next call makes r2.
            // The files b.txt and readme.txt get the same "one" content as a.txt.
            Run("svnmucc", "--username", "alice", "--password", "secret", "--non-interactive", "-U", Url, "-m", "init",
                "mkdir", "bin", "mkdir", "docs", "mkdir", "docs/sub", "mkdir", "zeta",
                "put", one, "docs/sub/a.txt", "put", one, "docs/sub/b.txt", "put", one, "readme.txt");
            Run("svnmucc", "--username", "alice", "--password", "secret", "--non-interactive", "-U", Url, "-m", "second", "put", two, "docs/sub/a.txt");
        }

        public string Write(string name, string text)
        {
            string path = Path.Combine(Root, name);
            File.WriteAllText(path, text);
            return path;
        }

        public SVN_Deal Deal()
        {
            SVN_Deal deal = new SVN_Deal();
            deal.sUserData.ConnectString = Url;
            deal.sUserData.DBuser = "alice";
            deal.sUserData.DBpwd = "secret";
            return deal;
        }

        public static void Run(string program, params string[] arguments)
        {
            // Each argument is wrapped in double quotes and the arguments are joined with spaces,
            // so paths containing spaces arrive as single arguments.
            using (Process process = Process.Start(new ProcessStartInfo(program, string.Join(" ", Array.ConvertAll(arguments, a => "\"" + a + "\""))) { UseShellExecute = false }))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(program + " failed");
            }
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            Directory.Delete(Root, true);
        }
    }
}
