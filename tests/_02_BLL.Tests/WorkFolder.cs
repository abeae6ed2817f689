/*
 * Gives a test its own temp folder as the process's current directory and copies the named files
 * into it from the test binaries' folder, so code that reads relative paths finds those copies.
 * Dispose restores the earlier directory and deletes the folder.
 */
using System;
using System.IO;

namespace _02_BLL.Tests
{
    /// <summary>A new temp folder made the current directory, holding copies of the named shipped files.</summary>
    public sealed class WorkFolder : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the directory
        /// before the constructor changes it.
        /// </summary>
        private readonly string previous = Environment.CurrentDirectory;

        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bll-" + Guid.NewGuid().ToString("N"));

        public WorkFolder(params string[] shippedFiles)
        {
            Directory.CreateDirectory(Path);
            foreach (string file in shippedFiles)
                File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), System.IO.Path.Combine(Path, file));
            Environment.CurrentDirectory = Path;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            Directory.Delete(Path, true);
        }
    }
}
