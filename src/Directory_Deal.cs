/*
 * Folder helpers for the UI layer: a folder picker that returns the chosen path through a ref
 * argument, and a recursive copy of a directory tree. The copy overwrites existing files and
 * reports a failed file copy in a message box before moving on. If a target folder can't be
 * created, that folder is abandoned. One named subfolder is skipped, but only at the top level,
 * because recursive calls pass an empty name.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;


namespace _02_BLL
{
    /// <summary>
    /// 文档夹操作提供
    /// </summary>
    public class Directory_Deal
    {
        /// <summary>
        /// 文件路径选择
        /// </summary>
        public bool FolderSelection(ref string savePath)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "请选择文件路径";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                // savePath changes only when the user confirms. On cancel it keeps its old value
                // and false is returned.
                savePath = fbd.SelectedPath;
                return true;
            }
            else
                return false;

        }
        /// <summary>
        /// 文件夹复制
        /// </summary>
        public void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, string exceptFolder)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                try
                {
                    Directory.CreateDirectory(destDirName);
                }
                catch
                {
                    MessageBox.Show("无法建立文件夹" + destDirName, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Returning here skips this folder's files and subfolders. A recursive caller
                    // then goes on with the next sibling folder.
                    return;
                }
            }
            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                try
                {
                    // true overwrites a file of the same name that already exists in the
                    // destination.
                    file.CopyTo(temppath, true);
                }
                catch
                {
                    // A failed copy, typically a file held open by another program, shows a
                    // message and the loop continues with the next file.
                    MessageBox.Show("正在运行" + temppath + ",请关闭后在同步", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    // Exact, case-sensitive name match. Recursion passes "", so deeper folders
                    // with the same name are still copied.
                    if (subdir.Name == exceptFolder)
                        continue;
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs, "");
                }
            }
        }
      
    }
}
