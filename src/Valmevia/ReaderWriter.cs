/*
 * Loads text or bytes from Unity Resources TextAssets and from files on disk. Failures are logged
 * through Debuger and return null instead of throwing. Resources paths are relative to a Resources
 * folder and omit the extension; disk paths are full paths. ReadLinesFromStreamingAssets first
 * joins a relative path onto Application.streamingAssetsPath. ReadLinesFromResources splits on
 * PathHelper.NewLine and drops empty lines, while ReadAllLines keeps blank lines exactly as
 * File.ReadAllLines returns them.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Valmevia
{
	public static class ReaderWriter
	{
        /// <summary>
        /// 读取文本文件
        /// </summary>
        /// <param name="file">文件</param>
        public static string ReadTextFromResources(string file)
        {
            TextAsset asset = Resources.Load<TextAsset>(file);
            if (asset == null)
            {
                Debuger.LogErrorFormat("Can't find this file : {0}", file);
                return null;
            }

            return asset.text;
        }

        /// <summary>
        /// Gives the TextAsset's raw bytes, without any text decoding.
        /// </summary>
        public static byte[] ReadBytesFromResources(string file)
        {
            TextAsset asset = Resources.Load<TextAsset>(file);
            if (asset == null)
            {
                Debuger.LogErrorFormat("Can't find this file : {0}", file);
                return null;
            }
            return asset.bytes;
        }

        /// <summary>
        /// 读取文本行并拆分,空行将忽略
        /// </summary>
        /// <param name="file">文件路径</param>
        public static string[] ReadLinesFromResources(string file)
        {
            TextAsset asset = Resources.Load<TextAsset>(file);
            if (asset == null)
            {
                Debuger.LogErrorFormat("Can't find this file : {0}", file);
                return null;
            }

            // Only the exact PathHelper.NewLine sequence splits lines, so text using other line
            // breaks comes back as fewer, longer lines.
            return asset.text.Split(new string[] { PathHelper.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string[] ReadLinesFromStreamingAssets(string path)
        {
            string file = Path.Combine(Application.streamingAssetsPath, path);
            return ReadAllLines(file);
        }

        /// <summary>
        /// 读取所有文本行
        /// </summary>
        /// <param name="path">文件全路径</param>
        public static string[] ReadAllLines(string path)
        {
            try
            {
                // Checking existence first turns a missing file into a logged message with the
                // path. Other IO errors are caught below and also give null.
                if (!File.Exists(path))
                {
                    Debuger.LogErrorFormat("Can't find this file : {0}", path);
                    return null;
                }

                return File.ReadAllLines(path);
            }
            catch (Exception ex)
            {
                Debuger.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Decodes with the given encoding instead of the default detection used by the overload
        /// above.
        /// </summary>
        public static string[] ReadAllLines(string path, Encoding encoding)
        {
            try
            {
                if (!File.Exists(path))
                {
                    Debuger.LogErrorFormat("Can't find this file : {0}", path);
                    return null;
                }

                return File.ReadAllLines(path, encoding);
            }
            catch (Exception ex)
            {
                Debuger.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// 读取整个文本行
        /// </summary>
        /// <param name="path">文件全路径</param>
        public static string ReadAllText(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    Debuger.LogErrorFormat("Can't find this file : {0}", path);
                    return null;
                }

                return File.ReadAllText(path);
            }
            catch (Exception ex)
            {
                Debuger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Same null-on-failure behaviour as ReadAllText, but decoding with the given encoding.
        /// </summary>
        public static string ReadAllText(string path, Encoding encoding)
        {
            try
            {
                if (!File.Exists(path))
                {
                    Debuger.LogErrorFormat("Can't find this file : {0}", path);
                    return null;
                }

                return File.ReadAllText(path, encoding);
            }
            catch (Exception ex)
            {
                Debuger.LogException(ex);
            }
            return null;
        }
    }
}
