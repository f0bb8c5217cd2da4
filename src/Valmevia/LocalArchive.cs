/*
 * Saves and loads whole text files by name under ResourcesProperties.PersistentDataPathRoot, with
 * JSON helpers built on LitJson. Errors are logged and swallowed: a failed write gives the caller
 * no signal, and a missing or failed read returns an empty string, which ReadJson turns into null.
 */
using System;
using System.IO;
using LitJson;

namespace Valmevia
{
    public class LocalArchive
    {
        public static void Write(string fileName, string content)
        {
            string path = ResourcesProperties.GetPersistentDataPath(fileName);
            try
            {
                // A null content still creates or overwrites the file, leaving it empty.
                if (content == null)
                    content = string.Empty;
                File.WriteAllText(path, content);
            }
            catch (Exception ex)
            {
                Debuger.LogException(ex);
            }
        }

        public static string Read(string fileName)
        {
            string path = ResourcesProperties.GetPersistentDataPath(fileName);
            try
            {
                if (File.Exists(path))
                    return File.ReadAllText(path);
            }
            catch (Exception ex)
            {
                Debuger.LogException(ex);
            }

            return string.Empty;
        }

        public static void WriteJson(string fileName, JsonData json)
        {
            Write(fileName, json.ToJson());
        }

        public static JsonData ReadJson(string fileName)
        {
            string text = Read(fileName);
            if (string.IsNullOrEmpty(text))
                return null;
            // Malformed text makes JsonMapper.ToObject throw, and nothing here catches it.
            return JsonMapper.ToObject(text);
        }
    }
}
