/*
 * Singleton registry of parsed config tables, kept in two maps keyed by the config type's name.
 * One map holds tables keyed by int id and the other tables keyed by an int pair. Initialize and
 * Reload pass both maps to ConfigParserFactory to fill. The static Get, Contains, Add and Update
 * helpers look a table up by typeof(T).Name through Instance. Uninitialize empties everything.
 */
using System.Collections.Generic;

namespace Valmevia {
    public sealed class ConfigPool : Singleton<ConfigPool> {
        /// <summary>
        /// Outer key is the config class name, as returned by typeof(T).Name, so that name must
        /// match the key the factory stores.
        /// </summary>
        private readonly Dictionary<string/*不同结构类型区分*/, Dictionary<int, Config>> datas = new Dictionary<string, Dictionary<int, Config>>();
        private readonly Dictionary<string/*不同结构类型区分*/, Dictionary<KeyValuePair<int, int>, Config>> dkdatas = new Dictionary<string, Dictionary<KeyValuePair<int, int>, Config>>();
        private readonly ConfigParserFactory factory = new ConfigParserFactory();

        public ConfigPool() {
        }

        /// <summary>
        /// 初始化全部配置池.
        /// </summary>
        public bool Initialize() {
            factory.ParseBaseConfig(datas);
            factory.ParseBaseConfig(dkdatas);
            return true;
        }

        /// <summary>
        /// 重新读取全部配置文件.
        /// </summary>
        public bool Reload() {
            factory.ParseAllConfig(datas);
            factory.ParseAllConfig(dkdatas);
            return true;
        }

        /// <summary>
        /// 清理指定配置池.
        /// </summary>
        public void Uninitialize() {
            // Inner dictionaries are cleared before the outer map, so callers holding a pool
            // reference also see it empty.
            foreach(var conf in datas.Values) {
                conf.Clear();
            }
            datas.Clear();

            foreach (var dkConf in dkdatas.Values) {
                dkConf.Clear();
            }
            dkdatas.Clear();
        }

        /// <summary>
        /// 得到指定配置池.
        /// </summary>
        public static Dictionary<int, Config> GetPool<T>() where T : Config {
            string configName = typeof(T).Name;
            Dictionary<int, Config> group;
            // A missing pool returns a new empty dictionary that is not stored in datas.
            if(!Instance.datas.TryGetValue(configName, out group)) {
                Debuger.LogErrorFormat("找不到指定配置池, 请确认是否已经添加对应解析器 : {0}", configName);
                return new Dictionary<int, Config>(0);
            }
            return group;
        }

        /// <summary>
        /// 得到指定配置池.
        /// </summary>
        public static Dictionary<KeyValuePair<int, int>, Config> GetDKPool<T>() where T : Config {
            string configName = typeof(T).Name;
            Dictionary<KeyValuePair<int, int>, Config> group;
            if (!Instance.dkdatas.TryGetValue(configName, out group)) {
                Debuger.LogErrorFormat("找不到指定配置池, 请确认是否已经添加对应解析器 : {0}", configName);
                return new Dictionary<KeyValuePair<int, int>, Config>(0);
            }
            return group;
        }

        /// <summary>
        /// 得到指定配置池, 如果不存在则会尝试再次解析一次(输入文件必须齐全).
        /// </summary>
        public static Dictionary<int, Config> GetPoolReparse<T>() where T : Config {
            string configName = typeof(T).Name;
            Dictionary<int, Config> group;
            if(!Instance.datas.TryGetValue(configName, out group)) {
                group = Instance.factory.Parse(configName);
                if(null != group) {
                    Instance.datas.Add(configName, group);
                } else {
                    Debuger.LogErrorFormat("重新指定配置池失败, 请确认是否已经添加解析文件 : {0}", configName);
                }
            }
            return group;
        }

        /// <summary>
        /// 取得配置实体对象.
        /// </summary>
        public static T GetConfig<T>(int id) where T : Config {
            Config config;
            // The "as" cast returns null when the stored record is not a T, as well as when the id
            // is absent.
            return GetPool<T>().TryGetValue(id, out config) ? config as T : null;
        }

        /// <summary>
        /// 取得配置实体对象.
        /// </summary>
        public static T GetDKConfig<T>(KeyValuePair<int, int> id) where T : Config {
            Config config;
            return GetDKPool<T>().TryGetValue(id, out config) ? config as T : null;
        }

        /// <summary>
        /// 按已有id更新数据.
        /// </summary>
        public static void UpdateConfig<T>(T config) where T : Config {
            // The indexer setter adds the record when the id is new and replaces it when the id is
            // present.
            GetPool<T>()[config.id] = config;
        }

        /// <summary>
        /// 是否存在指定id的实体配置.
        /// </summary>
        public static bool Contains<T>(int id) where T : Config {
            return GetPool<T>().ContainsKey(id);
        }

        /// <summary>
        /// 是否存在指定id的实体配置.
        /// </summary>
        public static bool Contains<T>(KeyValuePair<int, int> id) where T : Config {
            return GetDKPool<T>().ContainsKey(id);
        }

        /// <summary>
        /// 添加新数据.
        /// </summary>
        public static T AddConfig<T>(int id) where T : Config, new() {
            var config = new T() { id = id };
            // Dictionary.Add throws when the id already exists; use UpdateConfig to replace a
            // record.
            GetPool<T>().Add(id, config);
            return config;
        }

        /// <summary>
        /// 将运行时配置数据写入指定文件. 目前未支持.
        /// </summary>
        public static bool WriteConfig<T>(string configSelector) where T : Config {
            return WriteConfig<T>(Config.ReadConfigHeader(configSelector));
        }

        /// <summary>
        /// 将运行时配置数据写入指定文件. 目前未支持.
        /// </summary>
        public static bool WriteConfig<T>(CSVReader reader) where T : Config {
            Debuger.LogError("未支持写文件, TODO");
            return false;
        }
    }
}
