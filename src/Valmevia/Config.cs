/*
 * Base class for table-driven config records built from CSV text that ResourcesManager loads.
 * Parse<T> reads a file through ReadCsvConfig, makes one T per row, fills the shared ID, NameID
 * and DescID columns, and hands each row to a subclass callback for its own fields. The rows are
 * collected into a dictionary keyed by id. ReadConfigHeader reads just the first three lines of a
 * file. ConvertToEffectGroup pairs effect class names with their parsed parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia {
    public abstract class Config {
        internal const string kUnityWritePath = "Assets/Resources/";
        internal const string kConfigSuffix = ".txt";

        /// <summary>
        /// Key of the record in the dictionary that Parse returns.
        /// </summary>
        public int id;
        public int nameID;
        public int descID;

        /// <summary>
        /// CSV配置中参数分割符.
        /// </summary>
        /// <example>英文冒号.</example>
        public static readonly char ParamDeclaration = ':';
        /// <summary>
        /// CSV配置中单个字段参数(类型数组)的分割符.
        /// </summary>
        /// <example>管道符.</example>
        public static readonly char ParamArraySeperator = '|';

        protected Config() {
        }

        /// <summary>
        /// 读取配置文件的CSV读取器.
        /// </summary>
        public static CSVReader ReadCsvConfig(string fileName) {
            // A null reader is logged and returned as-is, so callers must check for null.
            var res = Singleton<ResourcesManager>.Instance.LoadText(fileName);
            var csvReader = CSVReader.ReadContent(res, fileName);
            if(null == csvReader) {
                Debuger.LogErrorFormat("读取配置失败, 找不到文件或该文件无任何内容 : {0}", fileName);
            }
            return csvReader;
        }

        /// <summary>
        /// 按 行已知字段信息,和字段类型 来读取配置文件的CSV读取器.
        /// </summary>
        public static CSVReader ReadConfigHeader(string fileName) {
            var txtStr = Singleton<ResourcesManager>.Instance.LoadText(fileName);
            var offset = 0;
            // Walks past three NewLine markers to find where the third line ends. For example,
            // with "a\nb\nc\nd" and "\n" as NewLine, offset ends at 6 and the substring is
            // "a\nb\nc\n". A file with fewer than three line breaks returns null without logging.
            for(var i = 0; i < 3; i++) {
                offset = txtStr.IndexOf(PathHelper.NewLine, startIndex: offset);
                if(offset < 0) {
                    return null;
                }
                offset += PathHelper.NewLine.Length;
            }
            var csv = txtStr.Substring(0, offset);
            var csvReader = CSVReader.ReadCSVHeader(
                csv.Split(new[] { PathHelper.NewLine }, StringSplitOptions.RemoveEmptyEntries),
                fileName);
            if(null == csvReader) {
                Debuger.LogErrorFormat("读取配置失败, 找不到文件或该文件无任何内容 : {0}", fileName);
            }
            return csvReader;
        }

        /// <summary>
        /// 转化为效果.
        /// </summary>
        protected static KeyValuePair<string, object[]>[] ConvertToEffectGroup(string[] classNames, string[][] parameters) {
            if(null == classNames) {
                return null;
            }
            int classLen = classNames.Length;
            bool hasParam = null != parameters;
            // Each class name needs a parameter entry at the same index; a length mismatch logs
            // and returns null.
            if(hasParam && classLen != parameters.Length) {
                Debuger.LogErrorFormat("效果数组与参数对数不匹配.");
                return null;
            }
            var effect = new KeyValuePair<string, object[]>[classLen];
            for(int i = 0; i < classLen; i++) {
                // Parameters are split on ParamDeclaration. When parameters is null, each pair's
                // value is null.
                effect[i] = new KeyValuePair<string, object[]>(classNames[i],
                    hasParam ? Utilities.ConvertToObjects(parameters[i], ParamDeclaration) : null);
            }
            return effect;
        }

        /// <summary>
        /// 使用CSV配置创建指定配置池.
        /// </summary>
        /// <param name="fileName"> 输入CSV配置.</param>
        /// <param name="onRowParse"> 解析该行数据后填充.</param>
        protected static Dictionary<int, Config> Parse<T>(string fileName, ParseAction<T> onRowParse) where T : Config, new() {
            // A null callback is replaced with a no-op, so only the ID, NameID and DescID fields
            // get filled.
            onRowParse = onRowParse ?? ((cfg, csvReader, values) => {});
            CSVReader reader = ReadCsvConfig(fileName);
            if(null == reader) {
                return null;
            }
            var group = new Dictionary<int, Config>();
            reader.ForEachRows(values => {
                var entity = new T();
                entity.id = reader.GetValueByField<int>("ID", values);
                entity.nameID = reader.GetValueByField<int>("NameID", values);
                entity.descID = reader.GetValueByField<int>("DescID", values);
                onRowParse(entity, reader, values);
                // Dictionary.Add throws ArgumentException when two rows share an ID.
                group.Add(entity.id, entity);
            });
            reader.Clear();
            return group;
        }

        /// <summary>
        /// T only supplies the type name for the log message; all parsing is left to parseDelegate,
        /// which may be null.
        /// </summary>
        protected static bool Parse<T>(string fileName, Action<CSVReader> parseDelegate) where T : Config, new() {
            string configName = typeof(T).Name;
            CSVReader reader = ReadCsvConfig(fileName);
            if(null == reader) {
                Debuger.LogErrorFormat("加载{0}配置失败, 记录条数: -1", configName);
                return false;
            }

            if(null != parseDelegate) {
                parseDelegate(reader);
            }
            reader.Clear();
            return true;
        }

        /// <summary>
        /// 配置池层次, 将运行时数据写入文件. 仅在Editor环境支持, 且需要配置池实现自动化管理接口.
        /// </summary>
        /// <param name="reader"> 数据集合对应的CSV读取器.</param>
        public virtual void UpdateCsv(CSVReader reader) {
        }
    }
}
