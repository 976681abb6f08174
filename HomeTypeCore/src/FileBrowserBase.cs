/*
 * Browses the real file system: the drive list at the top, then folders and the files that match
 * the pattern. CurrentDirectory is "" at the drive list, where Directories and Files are null.
 * Directories and Files hold names only; Drives hold full root paths. Going into a file path hands
 * that file to the finished callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace HomeTypeCore
{
    /// <summary>
    /// Every change of position goes through Refresh, which rebuilds the Drives, Directories and
    /// Files arrays. Callers should read those arrays again after IntoDirectory, ReturnUpLevel or a
    /// Pattern change.
    /// </summary>
    public class FileBrowserBase
    {
        /// <summary>
        /// Receives the normalized path of an existing file, never a directory.
        /// </summary>
        public delegate void FBBFinishedCallback(string path);

        //图标下标（界面按 int 取图标数组）
        public enum Icon
        {
            Driver = 0,
            Directory = 1,
            File = 2
        }

        FBBFinishedCallback callback;

        /// <summary>
        /// "*.*" lets every file through Match; the Pattern setter falls back to it on null or
        /// empty input.
        /// </summary>
        string pattern = "*.*";
        string currentDirectory = string.Empty;
        string[] drives;
        string[] directories;
        string[] files;

        public FileBrowserBase(FBBFinishedCallback cb)
        {
            callback = cb;
            // Refreshing here fills Drives at once; because currentDirectory starts empty, the
            // browser opens at the drive list.
            Refresh();
        }

        //rect 与 title 不保存：没有读取它们的地方
        public FileBrowserBase(Rect rect, string title, FBBFinishedCallback cb)
            : this(cb)
        {
        }

        /// <summary>
        /// 文件过滤，多个用 '|' 分隔，如 "*.jpg|*.png"（不分大小写）。
        /// </summary>
        public string Pattern
        {
            get { return pattern; }
            set
            {
                pattern = string.IsNullOrEmpty(value) ? "*.*" : value;
                // Refreshing immediately means Files shows the new filter without another
                // navigation step.
                Refresh();
            }
        }

        public string CurrentDirectory
        {
            get { return currentDirectory; }
        }

        public string[] Drives
        {
            get { return drives; }
        }

        public string[] Directories
        {
            get { return directories; }
        }

        public string[] Files
        {
            get { return files; }
        }

        /// <summary>
        /// 进入目录；给的是文件时交给回调。路径中的 '\' 按本机分隔符处理。不存在的路径不动。
        /// </summary>
        public void IntoDirectory(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;

            // On systems whose separator is '/', a path like \\home\me becomes //home/me and then
            // /home/me. On Windows the path is left unchanged.
            string p = NormalizePath(path);
            // Directories are tested before files. A path that is neither changes no state and
            // fires no callback.
            if (Directory.Exists(p))
            {
                currentDirectory = p;
                Refresh();
            }
            else if (File.Exists(p))
            {
                if (callback != null)
                    callback(p);
            }
        }

        /// <summary>
        /// 返回上一级；在根目录时回到驱动器列表。已在驱动器列表时返回 false。
        /// </summary>
        public bool ReturnUpLevel()
        {
            // Already at the drive list: the drive list is still re-read, but the return value
            // reports that the browser could not go up.
            if (currentDirectory == string.Empty)
            {
                Refresh();
                return false;
            }

            // Trailing separators are removed first, because Directory.GetParent on "C:\Games\"
            // would return "C:\Games" itself rather than "C:\".
            string trimmed = currentDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // The Unix root "/" trims to empty and a drive root such as "C:\" is caught by IsRoot.
            // Both lead back to the drive list.
            if (trimmed.Length == 0 || IsRoot(currentDirectory))
            {
                currentDirectory = string.Empty;
            }
            else
            {
                DirectoryInfo parent = Directory.GetParent(trimmed);
                currentDirectory = parent == null ? string.Empty : parent.FullName;
            }
            Refresh();
            return true;
        }

        /// <summary>
        /// Same behaviour and result as ReturnUpLevel.
        /// </summary>
        public bool ReturnDirectory()
        {
            return ReturnUpLevel();
        }

        static bool IsRoot(string path)
        {
            string root = Path.GetPathRoot(path);
            // Example: "C:\" and its root both trim to "C:", so the result is true; "C:\Games"
            // does not equal "C:", so it is false.
            return !string.IsNullOrEmpty(root) && Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) == root.TrimEnd(Path.DirectorySeparatorChar);
        }

        static string NormalizePath(string path)
        {
            string p = path;
            if (Path.DirectorySeparatorChar != '\\')
            {
                p = p.Replace('\\', Path.DirectorySeparatorChar);
                //"\\home" 之类的前导分隔符合并
                while (p.StartsWith(new string(Path.DirectorySeparatorChar, 2)))
                    p = p.Substring(1);
            }
            return p;
        }

        //重新读取当前位置的内容
        void Refresh()
        {
            // Drives are re-read on every refresh, so newly attached drives show up.
            drives = GetDrives();
            if (currentDirectory == string.Empty)
            {
                directories = null;
                files = null;
                return;
            }

            List<string> dirs = new List<string>();
            List<string> fs = new List<string>();
            try
            {
                foreach (string d in Directory.GetDirectories(currentDirectory))
                {
                    // Only the last path segment is stored; IntoDirectory needs a full path built
                    // from CurrentDirectory and this name.
                    dirs.Add(Path.GetFileName(d));
                }
                foreach (string f in Directory.GetFiles(currentDirectory))
                {
                    if (Match(Path.GetFileName(f)))
                        fs.Add(Path.GetFileName(f));
                }
            }
            catch (Exception e)
            {
                //无权限等：当作空目录
                Debug.LogWarning(e.Message);
            }
            // Sorting ignores case, so "b.txt" comes before "C.txt".
            dirs.Sort(StringComparer.OrdinalIgnoreCase);
            fs.Sort(StringComparer.OrdinalIgnoreCase);
            directories = dirs.ToArray();
            files = fs.ToArray();
        }

        static string[] GetDrives()
        {
            try
            {
                return Directory.GetLogicalDrives();
            }
            catch (Exception)
            {
                // If the drive list cannot be read, only the root of the process's working
                // directory is offered.
                return new string[] { Path.GetPathRoot(Environment.CurrentDirectory) };
            }
        }

        //按 Pattern 匹配文件名：支持 "*.ext"、"*.*" 和完整文件名
        bool Match(string name)
        {
            // The name matches if any '|'-separated part fits. "*.jpg" compares the suffix
            // regardless of case, so "A.JPG" matches. A part without a leading '*' must equal the
            // whole name.
            foreach (string part in pattern.Split('|'))
            {
                string pt = part.Trim();
                if (pt.Length == 0)
                    continue;
                if (pt == "*" || pt == "*.*")
                    return true;
                if (pt.StartsWith("*"))
                {
                    if (name.EndsWith(pt.Substring(1), StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                else if (string.Equals(name, pt, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
