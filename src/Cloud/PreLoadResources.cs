/*
 * Walks the Assets/Resources folder on disk and calls Resources.Load on every file it finds,
 * asking for a GameObject. Subfolders are handled by recursion. ListFiles returns without doing
 * anything if the path does not exist or is not a directory. The loaded objects are not stored.
 */
using UnityEngine;

namespace Cloud
{
    public class PreLoadResources
    {
        // 加载所有预设资源
        static string fullPath = "Assets/Resources";

        public PreLoadResources()
        {
        }

        public static void LoadAllResources()
        {
            // fullPath is relative, so it resolves against the process working directory.
            ListFiles(new System.IO.DirectoryInfo(fullPath));
        }

        /// <summary>
        /// 遍历文件夹内所有文件
        /// </summary>
        /// <param name="info"></param>
        public static void ListFiles(System.IO.FileSystemInfo info)
        {
            if (!info.Exists) return;
            System.IO.DirectoryInfo dir = info as System.IO.DirectoryInfo;
            //不是目录 
            if (dir == null) return;
            System.IO.FileSystemInfo[] files = dir.GetFileSystemInfos();
            for (int i = 0; i < files.Length; i++)
            {
                //不是目录就转换成file
                System.IO.FileInfo file = files[i] as System.IO.FileInfo;
                //是文件 
                if (file != null)
                {
                    // Resources.Load takes the path under Assets/Resources without its extension.
                    string path = file.FullName.Substring(new System.IO.DirectoryInfo(fullPath).FullName.Length + 1);
                    // For example, Assets/Resources/Art/a.prefab loads as Art/a. Entries that name
                    // no GameObject load as null and are ignored.
                    Resources.Load(System.IO.Path.ChangeExtension(path, null).Replace('\\', '/'), typeof(GameObject));
                }
                else
                {
                    //对于子目录，进行递归调用 
                    ListFiles(files[i]);
                }
            }
        }
    }
}
