/*
 * Wraps UnityEngine.Debug so that logging stays silent unless the static EnableLog flag is set,
 * and the flag starts off. Every method forwards to the matching Debug call only while the flag is
 * on. The Log, LogError and LogWarning overloads without a context delegate to their context
 * versions with a null context. Errors sent through LogError and LogErrorFormat are also appended
 * with a timestamp to Log.txt in the persistent data path.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Valmevia
{
    /// <summary>
    /// Debug信息处理器
    /// </summary>
    public class Debuger
    {
        /// <summary>
        /// 日记文件名
        /// </summary>
        public const string kFileName = "Log.txt";

        /// <summary>
        /// 是否启用日志输出
        /// </summary>
        public static bool EnableLog = false;


        #region Debug.Log
        public static void Log(object message)
        {
            Debuger.Log(message, null);
        }

        public static void Log(object message, UnityEngine.Object context)
        {
            if (Debuger.EnableLog)
                UnityEngine.Debug.Log(message, context);
        }
        

        public static void LogFormat(string message, params object[] args)
        {
            if (Debuger.EnableLog)
                UnityEngine.Debug.LogFormat(message, args);
        }
        #endregion
    

        public static void LogException(Exception ex)
        {
            if (Debuger.EnableLog)
                UnityEngine.Debug.LogException(ex);
        }
        

        public static void LogErrorFormat(string message, params object[] args)
        {
            if (Debuger.EnableLog)
            {
                UnityEngine.Debug.LogErrorFormat(message, args);
                // WriteLogFormat runs string.Format on the same message and args, so args must
                // match the placeholders in message or it throws a FormatException.
                WriteLogFormat(message, args);//拷贝备份
            }
        }

        public static void LogWarningFormat(string message, params object[] args)
        {
            if (Debuger.EnableLog)
                UnityEngine.Debug.LogWarningFormat(message, args);
        }

        #region Debug.LogError
        public static void LogError(object message)
        {
            Debuger.LogError(message, null);
        }

        public static void LogError(object message, UnityEngine.Object context)
        {
            if (Debuger.EnableLog)
            {
                UnityEngine.Debug.LogError(message, context);
                WriteLog(message);//拷贝备份
            }
        }
        #endregion

        #region Debug.LogWarning

        public static void LogWarning(object message)
        {
            Debuger.LogWarning(message, null);
        }

        public static void LogWarning(object message, UnityEngine.Object context)
        {
            if (Debuger.EnableLog)
                UnityEngine.Debug.LogWarning(message, context);
        }
        #endregion

        static void WriteLogFormat(string message, params object[] args)
        {
            WriteLog(string.Format(message, args));
        }

        static void WriteLog(object message)
        {
            // A null message writes nothing to the file, although LogError has already passed it
            // to the console.
            if (message == null)
                return;
            string absolutePath = ResourcesProperties.GetPersistentDataPath(kFileName);
            //如果文件存在，追加写入;不存在，创建后再写入
            FileStream fileStream;
            // Append mode keeps earlier lines across calls. On first use the persistent folder is
            // created before the file.
            if (File.Exists(absolutePath))
            {
                fileStream = new FileStream(absolutePath, FileMode.Append);
            }
            else
            {
                ResourcesProperties.CreatePersistentPath();
                fileStream = new FileStream(absolutePath, FileMode.Create);
            }
            StreamWriter streamWriter = new StreamWriter(fileStream, System.Text.Encoding.UTF8);
            // Each line starts with the local 24-hour time, e.g. "14:05:09:  message". The file is
            // opened and closed again on every call.
            streamWriter.WriteLine(DateTime.Now.ToString("HH:mm:ss") + ":  " + message.ToString());
            streamWriter.Close();
            fileStream.Close();
        }
    }
}
