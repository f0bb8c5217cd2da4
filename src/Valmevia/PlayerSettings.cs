/*
 * Static wrappers over Unity PlayerPrefs. Array and key-value overloads apply the single-key call
 * to each item in order. Reads return the given default for absent keys. Setters change
 * PlayerPrefs in memory, and Save writes them to disk; Unity also saves on a normal quit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
    public sealed class PlayerSettings
    {
        #region 删除
        /// <summary>
        /// Removes every PlayerPrefs key of the application, not only keys set through this class.
        /// </summary>
        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static void DeleteKey(string[] keys)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                DeleteKey(keys[i]);
            }
        }
        #endregion

        #region 读取
        public static float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }
        /// <summary>
        /// One default serves every key, and the result array is parallel to keys.
        /// </summary>
        public static float[] GetFloat(string[] keys, float defaultValue)
        {
            float[] results = new float[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                results[i] = GetFloat(keys[i], defaultValue);
            }
            return results;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static int[] GetInt(string[] keys, int defaultValue)
        {
            int[] results = new int[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                results[i] = GetInt(keys[i], defaultValue);
            }
            return results;
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static string[] GetString(string[] keys, string defaultValue)
        {
            string[] results = new string[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                results[i] = GetString(keys[i], defaultValue);
            }
            return results;
        }

        public static bool Contains(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        /// <summary>
        /// Returns true if any key exists, not only when all do; an empty array gives false.
        /// </summary>
        public static bool Contains(string[] keys)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (Contains(keys[i]))
                    return true;
            }
            return false;
        }
        #endregion

        #region 保存
        public static void Save()
        {
            PlayerPrefs.Save();
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        /// <summary>
        /// Keys are written in sequence order, so when a key repeats, its last value wins.
        /// </summary>
        public static void SetFloat(IEnumerable<KeyValuePair<string, float>> array)
        {
            foreach (var item in array)
            {
                SetFloat(item.Key, item.Value);
            }
        }
        public static void SetInt(IEnumerable<KeyValuePair<string, int>> array)
        {
            foreach (var item in array)
            {
                SetInt(item.Key, item.Value);
            }
        }
        public static void SetString(IEnumerable<KeyValuePair<string, string>> array)
        {
            foreach (var item in array)
            {
                SetString(item.Key, item.Value);
            }
        }
        #endregion
    }
}
