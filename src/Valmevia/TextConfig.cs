/*
 * Text table whose file name the caller chooses: each row gives a TextConfig holding its Text
 * column, keyed by the base ID field.
 */
using System.Collections.Generic;

namespace Valmevia
{
    /// <summary>
    /// 文字配置
    /// </summary>
    public class TextConfig : Config
    {
        public string text;

        /// <summary>
        /// T is inferred as TextConfig from the action, so this calls the base Parse&lt;T&gt; and
        /// returns null when the file cannot be read.
        /// </summary>
        public static Dictionary<int, Config> Parse(string textFileName)
        {
            var action = new ParseAction<TextConfig>((config, reader, values) =>
            {
                config.text = reader.GetValueByField<string>("Text", values);
            });

            return Parse(textFileName, action);
        }
    }
}
