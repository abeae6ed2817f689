// Stand-in for SharpSvn. The NuGet package is a Windows-only mixed-mode assembly that Mono can't load, so
// these are the types and members SVN_Deal uses, each doing its work with the svn command-line client
// (Debian's subversion): --xml output is parsed, every call is --non-interactive, and the user name and
// password come from the UserNamePasswordHandlers event when one is set. Local paths built with
// backslashes reach svn with forward slashes; paths svn reports come back with backslashes, as SharpSvn
// gives them on Windows. A failing svn call throws SvnException.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SharpSvn.Security;

namespace SharpSvn
{
    public enum SvnDepth
    {
        Unknown = -2,
        Empty = 0,
        Files = 1,
        Children = 2,
        Infinity = 3
    }

    public enum SvnNodeKind
    {
        None = 0,
        File = 1,
        Directory = 2
    }

    public enum SvnAccept
    {
        TheirsFull
    }

    public class SvnException : Exception
    {
        public SvnException(string message) : base(message)
        {
        }
    }

    public class SvnRevision
    {
        public static readonly SvnRevision Head = new SvnRevision("HEAD");

        internal readonly string Text;

        private SvnRevision(string text)
        {
            Text = text;
        }

        public static implicit operator SvnRevision(long revision)
        {
            return new SvnRevision(revision.ToString(CultureInfo.InvariantCulture));
        }
    }

    public class SvnRevisionRange
    {
        internal readonly SvnRevision Start;
        internal readonly SvnRevision End;

        public SvnRevisionRange(SvnRevision start, SvnRevision end)
        {
            Start = start;
            End = end;
        }
    }

    public abstract class SvnTarget
    {
        internal abstract string TargetName { get; }

        /// <summary>A URL gives an SvnUriTarget, anything else a working-copy path.</summary>
        public static SvnTarget FromString(string value)
        {
            if (value.Contains("://"))
                return new SvnUriTarget(value);
            return new SvnPathTarget(value);
        }
    }

    public class SvnUriTarget : SvnTarget
    {
        private readonly string uri;

        public SvnUriTarget(string uri)
        {
            this.uri = uri;
        }

        internal override string TargetName { get { return uri; } }
    }

    public class SvnPathTarget : SvnTarget
    {
        private readonly string path;

        public SvnPathTarget(string path)
        {
            this.path = path;
        }

        internal override string TargetName { get { return SvnClient.LocalPath(path); } }
    }

    public class SvnClientArgs
    {
        public SvnDepth Depth { get; set; } = SvnDepth.Unknown;

        public SvnRevision Revision { get; set; }
    }

    public class SvnClientArgsWithCommit : SvnClientArgs
    {
        public string LogMessage { get; set; } = "";
    }

    public class SvnInfoArgs : SvnClientArgs { }
    public class SvnExportArgs : SvnClientArgs { }
    public class SvnCopyArgs : SvnClientArgs { }
    public class SvnUpdateArgs : SvnClientArgs { }
    public class SvnCheckOutArgs : SvnClientArgs { }
    public class SvnRevertArgs : SvnClientArgs { }
    public class SvnMergeArgs : SvnClientArgs { }
    public class SvnResolveArgs : SvnClientArgs { }
    public class SvnImportArgs : SvnClientArgsWithCommit { }
    public class SvnDeleteArgs : SvnClientArgsWithCommit { }
    public class SvnCreateDirectoryArgs : SvnClientArgsWithCommit { }
    public class SvnMoveArgs : SvnClientArgsWithCommit { }

    public class SvnRepositoryOperationArgs : SvnClientArgsWithCommit
    {
        public long BaseRevision { get; set; } = -1;
    }

    public class SvnInfoEventArgs : EventArgs
    {
        public string Path { get; internal set; }
        public SvnNodeKind NodeKind { get; internal set; }
        public string LastChangeAuthor { get; internal set; }
        public DateTime LastChangeTime { get; internal set; }
        public long LastChangeRevision { get; internal set; }
    }

    public class SvnLogEventArgs : EventArgs
    {
        public long Revision { get; internal set; }
        public string LogMessage { get; internal set; }
    }

    /// <summary>
    /// Empty here. SharpSvn's result reports the revision that was reached.
    /// </summary>
    public class SvnUpdateResult
    {
    }

    public class SvnClient : IDisposable
    {
        public SvnAuthentication Authentication { get; } = new SvnAuthentication();

        public bool GetInfo(SvnTarget target, SvnInfoArgs args, out Collection<SvnInfoEventArgs> info)
        {
            info = new Collection<SvnInfoEventArgs>();
            foreach (XElement entry in XDocument.Parse(Run(args, "info", "--xml", target.TargetName)).Root.Elements("entry"))
            {
                XElement commit = entry.Element("commit");
                info.Add(new SvnInfoEventArgs
                {
                    Path = entry.Attribute("path").Value.Replace('/', '\\'),
                    NodeKind = entry.Attribute("kind").Value == "dir" ? SvnNodeKind.Directory : SvnNodeKind.File,
                    LastChangeAuthor = (string)commit.Element("author"),
                    LastChangeTime = DateTime.Parse((string)commit.Element("date"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                    LastChangeRevision = (long)commit.Attribute("revision")
                });
            }
            return true;
        }

        public bool GetLog(Uri target, out Collection<SvnLogEventArgs> logItems)
        {
            logItems = new Collection<SvnLogEventArgs>();
            foreach (XElement entry in XDocument.Parse(Run(null, "log", "--xml", target.AbsoluteUri)).Root.Elements("logentry"))
            {
                logItems.Add(new SvnLogEventArgs
                {
                    Revision = (long)entry.Attribute("revision"),
                    LogMessage = (string)entry.Element("msg")
                });
            }
            return true;
        }

        public bool Import(string path, Uri target, SvnImportArgs args)
        {
            Run(args, "import", LocalPath(path), target.AbsoluteUri);
            return true;
        }

        public bool Export(SvnTarget from, string toPath)
        {
            return Export(from, toPath, new SvnExportArgs());
        }

        public bool Export(SvnTarget from, string toPath, SvnExportArgs args)
        {
            Run(args, "export", from.TargetName, LocalPath(toPath));
            return true;
        }

        public bool Copy(SvnTarget source, string toPath, SvnCopyArgs args)
        {
            Run(args, "copy", source.TargetName, LocalPath(toPath));
            return true;
        }

        public bool CheckOut(SvnUriTarget url, string path, SvnCheckOutArgs args, out SvnUpdateResult result)
        {
            Run(args, "checkout", url.TargetName, LocalPath(path));
            result = new SvnUpdateResult();
            return true;
        }

        public bool Update(string path, SvnUpdateArgs args, out SvnUpdateResult result)
        {
            Run(args, "update", LocalPath(path));
            result = new SvnUpdateResult();
            return true;
        }

        public bool Revert(ICollection<string> paths, SvnRevertArgs args)
        {
            Run(args, new[] { "revert" }.Concat(paths.Select(LocalPath)).ToArray());
            return true;
        }

        public bool Merge(string targetPath, SvnTarget source, SvnRevisionRange range, SvnMergeArgs args)
        {
            Run(args, "merge", "-r", range.Start.Text + ":" + range.End.Text, source.TargetName, LocalPath(targetPath));
            return true;
        }

        public bool Resolve(string path, SvnAccept choice, SvnResolveArgs args)
        {
            string accept = Regex.Replace(choice.ToString(), "(?<=[a-z])([A-Z])", "-$1").ToLowerInvariant();
            Run(args, "resolve", "--accept", accept, LocalPath(path));
            return true;
        }

        public bool RemoteDelete(Uri target, SvnDeleteArgs args)
        {
            Run(args, "delete", target.AbsoluteUri);
            return true;
        }

        public bool RemoteCreateDirectory(Uri target, SvnCreateDirectoryArgs args)
        {
            Run(args, "mkdir", target.AbsoluteUri);
            return true;
        }

        public bool RemoteMove(Uri source, Uri target, SvnMoveArgs args)
        {
            Run(args, "move", source.AbsoluteUri, target.AbsoluteUri);
            return true;
        }

        /// <summary>
        /// Nothing is held here, as each call starts its own svn process.
        /// </summary>
        public void Dispose()
        {
        }

        internal static string LocalPath(string path)
        {
            return path.Replace('\\', '/');
        }

        /// <summary>Runs svn with the options args carries, then the command's own arguments; returns what it prints.</summary>
        internal string Run(SvnClientArgs args, params string[] command)
        {
            List<string> arguments = new List<string>(command) { "--non-interactive", "--no-auth-cache" };
            if (args != null && args.Depth != SvnDepth.Unknown)
                arguments.AddRange(new[] { "--depth", new[] { "empty", "files", "immediates", "infinity" }[(int)args.Depth] });
            if (args != null && args.Revision != null)
                arguments.AddRange(new[] { "-r", args.Revision.Text });
            if (args is SvnClientArgsWithCommit commit)
                arguments.AddRange(new[] { "-m", commit.LogMessage ?? "" });
            // The handler is raised before every svn call here, whether or not the server asks.
            // SharpSvn raises it only when the server requests credentials.
            SvnUserNamePasswordEventArgs credentials = Authentication.Credentials();
            if (credentials != null && !string.IsNullOrEmpty(credentials.UserName))
                arguments.AddRange(new[] { "--username", credentials.UserName, "--password", credentials.Password ?? "" });

            ProcessStartInfo start = new ProcessStartInfo("svn", string.Join(" ", arguments.Select(Quote)))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8
            };
            start.EnvironmentVariables["LC_ALL"] = "C.UTF-8";
            using (Process svn = Process.Start(start))
            {
                var error = svn.StandardError.ReadToEndAsync();
                string output = svn.StandardOutput.ReadToEnd();
                svn.WaitForExit();
                if (svn.ExitCode != 0)
                    throw new SvnException(error.Result.Trim());
                return output;
            }
        }

        private static string Quote(string argument)
        {
            return "\"" + argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }

    /// <summary>Only GetNodeKind, answered by svn info.</summary>
    public class SvnMultiCommandClient
    {
        public bool GetNodeKind(string path, out SvnNodeKind kind)
        {
            using (SvnClient client = new SvnClient())
            {
                client.GetInfo(SvnTarget.FromString(path), new SvnInfoArgs(), out Collection<SvnInfoEventArgs> info);
                kind = info[0].NodeKind;
            }
            return true;
        }
    }
}

namespace SharpSvn.Security
{
    [Flags]
    public enum SvnCertificateTrustFailures
    {
        None = 0,
        UnknownCertificateAuthority = 8
    }

    public class SvnUserNamePasswordEventArgs : EventArgs
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class SvnSslServerTrustEventArgs : EventArgs
    {
        public SvnCertificateTrustFailures Failures { get; internal set; }
        public SvnCertificateTrustFailures AcceptedFailures { get; set; }
        public bool Save { get; set; }
    }

    public class SvnAuthentication
    {
        public event EventHandler<SvnUserNamePasswordEventArgs> UserNamePasswordHandlers;

        /// <summary>Kept for the callers that set it; svn:// and file:// have no certificate to trust.</summary>
        public event EventHandler<SvnSslServerTrustEventArgs> SslServerTrustHandlers;

        internal SvnUserNamePasswordEventArgs Credentials()
        {
            if (UserNamePasswordHandlers == null)
                return null;
            SvnUserNamePasswordEventArgs credentials = new SvnUserNamePasswordEventArgs();
            UserNamePasswordHandlers(this, credentials);
            return credentials;
        }
    }
}

namespace SharpSvn.Delta
{
    /// <summary>Only named by a cast in SVN_Deal; no delta editing is done here.</summary>
    public class SvnDeltaEditor
    {
    }

    public class SvnDeltaOpenEventArgs : EventArgs
    {
    }
}
