/*
 * Static helpers for paths and files that use '/' as the common separator. Many of the path
 * functions first call NormalizePath, which turns each backslash into a forward slash, and then
 * split the string at the last '/' or '.'. Unity's persistentDataPath, streamingAssetsPath and
 * dataPath are the base folders for the standard-location helpers. The five-argument GetFiles does
 * the file listing; the shorter overloads call it, and so does the recursive GetDirectories, each
 * with its own search option. Move and Copy catch exceptions and pass them to Debuger.LogException
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Valmevia
{
    public class PathHelper
    {
        /// <summary>
        /// These separator values are fixed to Windows-style characters on every platform. The '/'
        /// value is the form that NormalizePath produces.
        /// </summary>
        public static readonly char AltDirectorySeparatorChar = '/';
        public static readonly char DirectorySeparatorChar = '\\';
        public static readonly char PathSeparator = ';';
        public static readonly char VolumeSeparatorChar = ':';
        public static readonly char ExtensionSeparatorChar = '.';
        public static readonly string NewLine = Environment.NewLine;

        public PathHelper()
        {
        }

        /// <summary>
        /// Only backslashes change. A null path makes Replace throw, so callers must pass a string.
        /// </summary>
        public static string NormalizePath(string path)
        {
            return path.Replace(DirectorySeparatorChar, AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Returns everything before the last '/'. For example, "a\\b\\c.txt" is normalized to
        /// "a/b/c.txt" and gives "a/b". A name with no separator comes back whole, not as an empty
        /// string.
        /// </summary>
        public static string GetDirectoryFullName(string fileName)
        {
            fileName = PathHelper.NormalizePath(fileName);
            int index = fileName.LastIndexOf(AltDirectorySeparatorChar);
            if (index < 0)
            {
                return fileName;
            }
            return fileName.Substring(0, index);
        }

        public static void CreateDirectory(string path)
        {
            // A null or empty path returns without touching the file system.
            if (string.IsNullOrEmpty(path)) return;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// 拷贝文件夹及文件
        /// </summary>
        public static void CopyDirectory(string srcDir, string tgtDir)
        {
            DirectoryInfo source = new DirectoryInfo(srcDir);
            DirectoryInfo target = new DirectoryInfo(tgtDir);
            if (!source.Exists)
            {
                Debuger.LogError("不存在指定目录源");
                return;
            }

            // Full paths are compared as a case-insensitive prefix. This also rejects copying a
            // directory onto itself, which would otherwise recurse into its own copy without end.
            if (target.FullName.StartsWith(source.FullName, StringComparison.CurrentCultureIgnoreCase))
            {
                Debuger.LogError("父目录不能拷贝到子目录");
                return;
            }

            if (!target.Exists)
            {
                target.Create();
            }

            var files = source.GetFiles();
            for (var i = 0; i < files.Length; i++)
            {
                // Files are joined with the platform's separator and overwrite any existing copy in
                // the target.
                File.Copy(files[i].FullName, Path.Combine(target.FullName, files[i].Name), true);
            }

            // Subdirectories are copied by recursion, so each nested level repeats the existence
            // and prefix checks on the child paths.
            var dirs = source.GetDirectories();
            for (var j = 0; j < dirs.Length; j++)
            {
                CopyDirectory(dirs[j].FullName, Path.Combine(target.FullName, dirs[j].Name));
            }
        }
        /// <summary>
        /// 获取文件名（不包含拓展名）
        /// </summary>
        public static string GetFullNameWithoutExt(string fileName)
        {
            fileName = PathHelper.NormalizePath(fileName);
            // The last '.' anywhere in the path is cut and the directory part is kept. For
            // example, "a\\b\\d.txt" gives "a/b/d".
            int index = fileName.LastIndexOf(ExtensionSeparatorChar);
            if (index < 0)
            {
                return fileName;
            }
            return fileName.Substring(0, index);
        }

        public static string GetTempPath(string fileName)
        {
            string tempPath = Path.GetTempPath();
            // The temp directory and fileName are joined by plain concatenation with '/', not with
            // Path.Combine.
            return tempPath + AltDirectorySeparatorChar + fileName;
        }

        public static void Delete(string path, bool recursive = true)
        {
            if (Directory.Exists(path))
            {
                // Deletion is recursive by default. With recursive set to false, Directory.Delete
                // throws on a directory that is not empty, and nothing here catches that
                // exception.
                Directory.Delete(path, recursive);
            }
        }

        public static string GetExtension(string fileName)
        {
            // This helper uses Path.GetExtension directly, and the result keeps the leading dot,
            // as in ".png".
            return Path.GetExtension(fileName);
        }

        public static string GetFileName(string path)
        {
            path = PathHelper.NormalizePath(path);
            // Returns the text after the last '/'. For example, "x\\y\\z.png" gives "z.png", and a
            // path ending in a separator gives an empty string.
            int index = path.LastIndexOf(AltDirectorySeparatorChar);
            if (index < 0)
            {
                return path;
            }
            return path.Substring(index + 1);
        }

        public static string GetDirectoryName(string path)
        {
            // Because this calls GetFileName, it returns the last path segment. For example,
            // "a/b/c" gives "c".
            return GetFileName(path);
        }

        public static string GetFileNameWithoutExt(string path)
        {
            path = PathHelper.NormalizePath(path);
            string fileName = GetFileName(path);
            // The extension is cut only inside the last segment, and only at its last dot. For
            // example, "a.b/c" gives "c", and "x/y.tar.gz" gives "y.tar".
            int index = fileName.LastIndexOf(ExtensionSeparatorChar);
            if (index < 0)
            {
                return fileName;
            }
            return fileName.Substring(0, index);
        }

        #region 标准路径
        public static string GetPathFromPersistentPath(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
            {
                return Application.persistentDataPath;
            }

            // A trailing separator is added so that the result names a directory. For example,
            // "saves" becomes persistentDataPath joined with "saves/", then normalized.
            if (!relativePath.EndsWith("/") && !relativePath.EndsWith(@"\"))
            {
                relativePath += "/";
            }

            return PathHelper.NormalizePath(System.IO.Path.Combine(Application.persistentDataPath, relativePath));
        }

        public static string GetPathFromStreamingAssets(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
            {
                // An empty or null relative path returns Unity's path as it is, without
                // NormalizePath, unlike the combined branch below.
                return Application.streamingAssetsPath;
            }

            return PathHelper.NormalizePath(System.IO.Path.Combine(Application.streamingAssetsPath, relativePath));
        }

        public static string GetPathFromStdResources(string relativePath)
        {
            // The base always ends in "Resources/". When relativePath is null or empty, that base
            // is returned without NormalizePath.
            string resPath = System.IO.Path.Combine(Application.dataPath, "Resources/");
            if (!string.IsNullOrEmpty(relativePath))
            {
                return PathHelper.NormalizePath(System.IO.Path.Combine(resPath, relativePath));
            }

            return resPath;
        }
        #endregion

        #region File

        public static void Move(string sourceFileName, string destFileName)
        {
            try
            {
                // An existing destination is removed first, because File.Move throws when the
                // target exists. If any step throws, the catch copies the file with overwrite and
                // then logs the error, so the source file is left in place.
                if (File.Exists(destFileName))
                {
                    File.Delete(destFileName);
                }
                File.Move(sourceFileName, destFileName);
            }
            catch (Exception e)
            {
                Copy(sourceFileName, destFileName, true);
                Debuger.LogException(e);
            }
        }

        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            try
            {
                // The destination is deleted first only when overwrite is true; otherwise an
                // existing file makes File.Copy fail and stays as it is.
                if (overwrite && File.Exists(destFileName))
                {
                    File.Delete(destFileName);
                }
                File.Copy(sourceFileName, destFileName, overwrite);
            }
            catch (Exception e)
            {
                // Failures are logged, not rethrown, so the caller cannot tell whether the copy
                // happened.
                Debuger.LogException(e);
            }

        }
        #endregion

        #region Path Manager

        /// <summary>
        /// Returns the first entry that every entry, itself included, starts with, using a
        /// culture-sensitive comparison. For {"a/b", "a", "a/c"}, i=0 fails against "a" and i=1
        /// passes all three, so the result is "a". An empty array, or no such entry, gives
        /// string.Empty.
        /// </summary>
        public static string GetTopLevelPath(string[] paths)
        {
            for (int i = 0; i < paths.Length; ++i)
            {
                for (int j = 0; j < paths.Length; ++j)
                {
                    if (!paths[j].StartsWith(paths[i]))
                    {
                        break;
                    }
                    else if (j == paths.Length - 1)
                    {
                        return paths[i];
                    }
                }
            }

            return string.Empty;
        }

        public static string GetParentDirectory(string path)
        {
            path = PathHelper.NormalizePath(path);
            int index = path.LastIndexOf(AltDirectorySeparatorChar);
            // One trailing '/' is skipped before the search. "a/b/" and "a/b" both give "a". "a/"
            // gives an empty string, as does a path with no separator.
            if (index < 0)
            {
                return string.Empty;
            }
            if (index == path.Length - 1)
            {
                index = path.LastIndexOf(AltDirectorySeparatorChar, path.Length - 2);
                if (index < 0)
                {
                    return string.Empty;
                }
            }
            return path.Substring(0, index);
        }

        public static string GetRelative(string path, string fullPath)
        {
            path = PathHelper.NormalizePath(path);
            fullPath = PathHelper.NormalizePath(fullPath);
            // Replace removes each occurrence of path, and the separator after it stays. For
            // example, "C:/x" and "C:/x/a.txt" give "/a.txt".
            return fullPath.Replace(path, string.Empty);
        }

        public static string GetRelativeFromPathes(string refFullPath, string targetFullPath)
        {
            refFullPath = PathHelper.NormalizePath(refFullPath);
            targetFullPath = PathHelper.NormalizePath(targetFullPath);
            return targetFullPath;
        }

        /// <summary>
        /// 返回相对指定目录下的一组文件路径（相对路径）
        /// </summary>
        public static List<string> GetFilesRelative(string path, string[] filters, bool reverse = false)
        {
            // Runs the same search as GetFiles, but in relative mode, across all subdirectories.
            return GetFiles(path, filters, reverse, true, SearchOption.AllDirectories);
        }

        /// <summary>
        /// 计算相对路径
        /// </summary>
		public static string GetRelativePath(string path, string transPath)
        {
            // When path is not an existing directory, transPath comes back unchanged and without
            // normalization.
            if (!Directory.Exists(path))
            {
                Debuger.LogErrorFormat("无法找到指定路径. {0}", path);
                return transPath;
            }

            DirectoryInfo refDirInfo = new DirectoryInfo(path);
            FileInfo fileInfo = new FileInfo(transPath);
            // DirectoryInfo and FileInfo resolve both sides to full paths before the base is
            // removed, so relative inputs are measured from the current directory. If
            // StringExtension.StartsWith matches either separator, the first character is dropped.
            // For example, base "C:\\x" and file "C:\\x\\sub\\a.txt" give "\\sub\\a.txt", then
            // "sub\\a.txt", then "sub/a.txt".
            string rel = fileInfo.FullName.Replace(refDirInfo.FullName, string.Empty);
            if (StringExtension.StartsWith(rel, new string[] { AltDirectorySeparatorChar.ToString(), DirectorySeparatorChar.ToString() }))
            {
                rel = rel.Remove(0, 1);
            }
            return PathHelper.NormalizePath(rel);
        }

        /// <summary>
        /// 返回指定目录下的一组文件路径
        /// </summary>
        public static List<string> GetFiles(string path, string[] filters, bool reverse = false)
        {
            return GetFiles(path, filters, reverse, false, SearchOption.AllDirectories);
        }

        public static List<string> GetFiles(string path, string[] filters, bool reverse, bool relative, SearchOption option)
        {
            List<string> pathes = new List<string>();
            try
            {
                // If path names a file, that file's directory is searched instead.
                if (File.Exists(path))
                {
                    path = GetDirectoryFullName(path);
                }
                if (!Directory.Exists(path))
                {
                    return pathes;
                }

                List<string> filePathes = new List<string>();
                if (filters == null || filters.Length == 0)
                {
                    filePathes.AddRange(Directory.GetFiles(path, "*", option));
                }
                else
                {
                    // Each filter's matches are merged in filter order. A file matched by several
                    // patterns is kept once, at its first position.
                    for (int i = 0; i < filters.Length; i++)
                    {
                        string[] files = Directory.GetFiles(path, filters[i], option);
                        foreach (string sp in files)
                        {
                            if (!filePathes.Contains(sp))
                            {
                                filePathes.Add(sp);
                            }
                        }
                    }
                    // Reverse flips the selection: the result is every file that matched none of
                    // the filters, taken from the end of the full listing, so the order is
                    // reversed too. For example, filter "*.meta" on a.png, a.png.meta and b.png
                    // gives b.png, then a.png. Reverse has no effect when filters is null or
                    // empty.
                    if (reverse)
                    {
                        List<string> reverseFilePathes = new List<string>();
                        string[] filePathesArray = Directory.GetFiles(path, "*", option);
                        for (int i = filePathesArray.Length - 1; i >= 0; i--)
                        {
                            if (!filePathes.Contains(filePathesArray[i]))
                            {
                                reverseFilePathes.Add(filePathesArray[i]);
                            }
                        }
                        filePathes = reverseFilePathes;
                    }
                }

                foreach (string sp in filePathes)
                {
                    // Relative mode cuts path and the separator after it. For example, path "C:/x"
                    // or "C:/x/" and file "C:/x/a.txt" give "a.txt".
                    pathes.Add(PathHelper.NormalizePath(relative ? sp.Substring(path.Length).TrimStart(AltDirectorySeparatorChar, DirectorySeparatorChar) : sp));
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the method returns whatever was added to the result
                // before the failure.
                Debuger.LogException(ex);
            }
            return pathes;
        }

        /// <summary>
        /// 返回有指定文件的目录和子目录
        /// </summary>
        public static List<string> GetDirectories(string path, string[] filters, bool reverse, bool relative, int maxLayer = 3)
        {
            List<string> directoryPathes = new List<string>();
            try
            {
                if (maxLayer == 0)
                {
                    return directoryPathes;
                }
                if (File.Exists(path))
                {
                    path = GetDirectoryFullName(path);
                }
                if (!Directory.Exists(path))
                {
                    return directoryPathes;
                }
                path = PathHelper.NormalizePath(path);
                // TopDirectoryOnly tests only the files directly in this directory; the recursion
                // below handles deeper levels.
                List<string> files = GetFiles(path, filters, reverse, false, SearchOption.TopDirectoryOnly);
                if (files.Count > 0)
                {
                    directoryPathes.Add(path);
                }
                string[] subDirs = Directory.GetDirectories(path);
                for (int i = 0; i < subDirs.Length; i++)
                {
                    directoryPathes.AddRange(GetDirectories(subDirs[i], filters, reverse, relative, maxLayer - 1));
                }
            }
            catch (Exception ex)
            {
                // Each recursive call has its own catch. A failing subtree adds only what it
                // gathered before the error, and the sibling directories are still visited.
                Debuger.LogException(ex);
            }
            return directoryPathes;
        }
        #endregion
    }
}
