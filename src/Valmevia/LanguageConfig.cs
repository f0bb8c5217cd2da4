/*
 * Language string table: each row of the file named by ConfigSelector becomes a LanguageConfig
 * carrying a source file name and its text, on top of the base id fields.
 */
using System.Collections.Generic;

namespace Valmevia
{
    /// <summary>
    /// 配置表.
    /// </summary>
    public class LanguageConfig : Config
    {
        /// <summary>
        /// Passed to Parse as the file name that ResourcesManager loads.
        /// </summary>
        public static readonly string ConfigSelector = "ZhCN";

        public string fileName;
        public string text;

        /// <summary>
        /// 解析器.
        /// </summary>
        /// <returns> 解析得到的配置池.</returns>
        public static Dictionary<int, Config> Parser()
        {
            // Runs for each row after the base ID, NameID and DescID fields are set, reading the
            // FileName and Text columns.
            var action = new ParseAction<LanguageConfig>(
                (config, reader, values) =>
                {
                    config.fileName = reader.GetValueByField<string>("FileName", values);
                    config.text = reader.GetValueByField<string>("Text", values);
                });
            return Parse<LanguageConfig>(ConfigSelector, action);
        }
    }
}
