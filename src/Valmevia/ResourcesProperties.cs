/*
 * Static path settings. PersistentDataPathRoot is set once, in the static constructor, from
 * PathHelper and Utilities.UniqueApplicationPath. GetPersistentDataPath builds file paths on that
 * root by plain concatenation. The server address and version setters ignore null or empty input,
 * append PathHelper.AltDirectorySeparatorChar when missing, and reset resourcesServerBundleAddr to
 * null.
 */
using System.IO;
using UnityEngine;

namespace Valmevia
{
    public static class ResourcesProperties
    {
        public static readonly string ManifestFileName;
        public static readonly string VersionFileName;
        public static readonly string PersistentDataPathRoot;
        public static readonly string ManifestPath;
        public static readonly string ManifestDownloadedPathName;
        public static readonly string ManifestVersionPath;

        static ResourcesProperties()
        {
            PersistentDataPathRoot = PathHelper.GetPathFromPersistentPath(Utilities.UniqueApplicationPath);
        }

        private static string resourcesServerAddr = string.Empty;
        public static string ResourcesServerAddr
        {
            get { return resourcesServerAddr; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                resourcesServerBundleAddr = null;
                resourcesServerAddr = value;
                // A value that already ends with the separator is stored as is, so the separator
                // is never doubled.
                if (resourcesServerAddr[resourcesServerAddr.Length - 1] != PathHelper.AltDirectorySeparatorChar)
                {
                    resourcesServerAddr += PathHelper.AltDirectorySeparatorChar;
                }
            }
        }

        private static string resourcesServerVersion = string.Empty;
        public static string ResourcesVersion
        {
            get { return resourcesServerVersion; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                resourcesServerBundleAddr = null;
                resourcesServerVersion = value;
                if (resourcesServerVersion[resourcesServerVersion.Length - 1] != PathHelper.AltDirectorySeparatorChar)
                {
                    resourcesServerVersion += PathHelper.AltDirectorySeparatorChar;
                }
            }
        }

        private static string resourcesServerBundleAddr = string.Empty;

        #region Paths
        public static string GetPersistentDataPath(string path)
        {
            // No separator is inserted, so the name is appended directly after whatever the root
            // ends with.
            return PersistentDataPathRoot + path;
        }

        /// <summary>
        /// Directory.CreateDirectory also creates missing parent folders.
        /// ResourcesManager.Initialize calls this, and it must run before LocalArchive.Write
        /// targets a new folder, or the write fails and is only logged.
        /// </summary>
        public static void CreatePersistentPath()
        {
            if (!Directory.Exists(PersistentDataPathRoot))
            {
                Directory.CreateDirectory(PersistentDataPathRoot);
            }
        }
        #endregion
    }
}
