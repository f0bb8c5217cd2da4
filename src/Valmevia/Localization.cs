/*
 * Holds the text table for the current language and serves strings from it by integer ID. The
 * table loads lazily: the first read of Languages calls Initialize, which takes the stored
 * language ID (default 1) and calls SetLanguage. SetLanguage looks up the LanguageConfig, parses
 * its text file, swaps in the new table, and saves the ID. All lookups treat ID 0 as absent, cast
 * hits to TextConfig, and fall back to a default string or an empty one on a miss or a formatting
 * error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
    /// <summary>
    /// 实现对文本配置文件的加载
    /// </summary>
    public class Localization
    {
        /// <summary>
        /// 配置表中无效的 ID
        /// </summary>
        private const int kInvalidID = 0;

        /// <summary>
        /// 默认使用的语言ID
        /// </summary>
        private const int kDefaultLanguage = 1;

        /// <summary>
        /// 当前语言
        /// </summary>
        private static int current = 0;

        /// <summary>
        /// 当前语言表
        /// </summary>
        private static Dictionary<int, Config> languages;

        /// <summary>
        /// 当前语言表
        /// </summary>
        public static Dictionary<int, Config> Languages
        {
            get
            {
                // If loading fails, languages stays null, so every later access tries Initialize
                // again. Callers still check for null.
                if (null == languages)
                {
                    Initialize();
                }

                return languages;
            }
        }

        /// <summary>
        /// 初始化国际化处理流程
        /// </summary>
        public static void Initialize()
        {
            // 读取上次保存的语言配置
            int current = PlayerSettings.GetInt("DefaultLanguage", kDefaultLanguage);
            // The local current shadows the static field. If the stored ID equals the static
            // current, for example both 0, SetLanguage returns true without loading, and the table
            // stays null.
            SetLanguage(current, false);
        }

        /// <summary>
        /// 检查指定的 ID 是否存在
        /// </summary>
        /// <param name="cfgID">配置项 ID</param>
        /// <returns>若 ID 对应的配置项存在则返回 true，否则返回 false</returns>
        public static bool Contains(int cfgID)
        {
            // ID 0 returns false without touching Languages, so it never triggers a load.
            if (cfgID == kInvalidID)
            {
                return false;
            }

            Config config;
            if (null != Languages && Languages.TryGetValue(cfgID, out config))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 获取指定 ID 的文本
        /// </summary>
        /// <param name="cfgID">配置项 ID</param>
        /// <param name="def">默认的备用文本</param>
        /// <returns>获取到的文本</returns>
        public static string GetText(int cfgID, string def = "")
        {
            if (cfgID == kInvalidID)
            {
                return def;
            }

            Config config;
            if (null != Languages && Languages.TryGetValue(cfgID, out config))
            {
                // Every entry in the table is cast to TextConfig. A different Config type would
                // throw here.
                return ((TextConfig)config).text;
            }
            Debuger.LogErrorFormat("无法在当前语言配置中找到 ID 为 {0} 的文本.", cfgID);
            return def;
        }

        /// <summary>
        /// 获取格式化的文本
        /// </summary>
        /// <param name="cfgID">配置项 ID</param>
        /// <param name="args">格式化参数列表</param>
        /// <returns>若无格式化错误则返回格式化后的文本，否则返回空字符串</returns>
        public static string GetTextFormat(int cfgID, params object[] args)
        {
            if (cfgID == kInvalidID)
            {
                return string.Empty;
            }

            Config config;
            if (null != Languages && Languages.TryGetValue(cfgID, out config))
            {
                try
                {
                    // A format exception, such as "{1}" with only one argument, is logged, and the
                    // method returns an empty string instead of throwing.
                    return string.Format(((TextConfig)config).text, args);
                }
                catch (Exception ex) // wrong string format
                {
                    Debuger.LogErrorFormat("配置错误, 格式化字符串异常：{0} , 配置ID 为 {1}.", ex.Message, cfgID);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取特殊处理后的文本. 现阶段仅处理 '\\n' 转化为换行符.
        /// </summary>
        /// <param name="cfgID">配置项 ID</param>
        /// <param name="def">默认的备用文本</param>
        /// <returns>获取到的文本</returns>
        public static string GetTextEscape(int cfgID, string def = "")
        {
            if (cfgID == kInvalidID)
            {
                return def;
            }

            Config config;
            if (null != Languages && Languages.TryGetValue(cfgID, out config))
            {
                // Only the two-character sequence backslash-n is converted: the stored text "A\nB"
                // becomes "A", a line break, and "B".
                return ((TextConfig)config).text.Replace("\\n", "\n");
            }

            Debuger.LogWarningFormat("无法在当前语言配置中找到 ID 为 {0} 的文本.", cfgID);
            return def;
        }

        /// <summary>
        /// 获取特殊处理后的格式化文本. 现阶段仅处理 '\\n' 转化为换行符.
        /// </summary>
        /// <param name="cfgID">配置项 ID</param>
        /// <param name="args">格式化参数列表</param>
        /// <returns>若无格式化错误则返回格式化后的文本，否则返回空字符串</returns>
        public static string GetTextFormatEscape(int cfgID, params object[] args)
        {
            if (cfgID == kInvalidID)
            {
                return string.Empty;
            }

            Config config;
            if (null != Languages && Languages.TryGetValue(cfgID, out config))
            {
                try
                {
                    // The escape is applied before formatting, so a line break never disturbs the
                    // placeholders.
                    return string.Format(((TextConfig)config).text.Replace("\\n", "\n"), args);
                }
                catch (Exception ex) // wrong string format
                {
                    Debuger.LogErrorFormat("配置错误, 格式化字符串配置异常：{0} , 配置ID 为 {1} .", ex.Message, cfgID);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 重新加载当前语言
        /// </summary>
        public static void Reload()
        {
            // A current of 0 or less means no language has loaded yet, so the stored preference is
            // read instead of reloading ID 0.
            if (current <= 0)
            {
                Initialize();
                return;
            }
            SetLanguage(current, true);
        }

        /// <summary>
        /// 设置当前的语言.
        /// </summary>
        /// <param name="reload">强制重新加载</param>
        /// <param name="langueageID">语言配置 ID</param>
        public static bool SetLanguage(int langueageID, bool reload)
        {
            // Without reload, setting the current language again does nothing and reports success.
            if (!reload && Localization.current == langueageID)
            {
                return true;
            }

            var language = ConfigPool.GetConfig<LanguageConfig>(langueageID);
            if (null == language)
            {
                Debuger.LogErrorFormat("无此语言配置: {0}", langueageID);
                return false;
            }

            Dictionary<int, Config> config = TextConfig.Parse(language.fileName);
            if (null == config)
            {
                Debuger.LogErrorFormat("无此语言配置: {0}, 文件: {1}", langueageID, language.fileName);
                return false;
            }

            // The table is replaced and the ID recorded only after both lookups succeed, so a
            // failed switch keeps the previous language.
            languages = config;
            Localization.current = langueageID;
            
            PlayerSettings.SetInt("DefaultLanguage", langueageID);
            PlayerSettings.Save();

            return true;
        }

        /// <summary>
        /// 获取支持的语言列表
        /// </summary>
        public static List<LanguageConfig> GetSupported()
        {
            // Builds the list from every LanguageConfig entry in the pool, in the pool's
            // enumeration order.
            var pool = ConfigPool.GetPool<LanguageConfig>();
            var list = new List<LanguageConfig>(pool.Count);
            foreach (var cfg in pool.Values)
            {
                list.Add((LanguageConfig)cfg);
            }
            return list;
        }
    }
}
