/*
 * Maps configuration type names to parser delegates in two registries: one for tables keyed by an
 * int, one for tables keyed by a pair of ints. The Parse and DKParse methods look up a single name
 * and return an empty table when it is not registered. ParseBaseConfig runs only the names listed
 * in the base lists. ParseAllConfig runs every registered parser. All fill methods store their
 * results into the caller's group by name, replacing any existing entry.
 */
using System.Collections.Generic;

using Excel;

using System;

namespace Valmevia
{
    internal class ConfigParserFactory
    {
        private delegate Dictionary<int, Config> ConfigParser();
        private delegate Dictionary<KeyValuePair<int, int>, Config> DKConfigParser();
        /// <summary>
        /// Keys are typeof(T).Name, so Parse(Type) and Parse(string) find the same entry. The only
        /// registration is LanguageConfig.
        /// </summary>
        private static readonly Dictionary<string, ConfigParser> parsers = new Dictionary<string, ConfigParser>
        {
            { typeof(LanguageConfig).Name, LanguageConfig.Parser },
            
        };

        private static readonly Dictionary<string, DKConfigParser> dkparsers = new Dictionary<string, DKConfigParser>
        {
        };

        private static readonly List<string> baseParsers = new List<string>
        {
            typeof(LanguageConfig).Name,

        };

        private static readonly List<string> baseDkParsers = new List<string>
        {

        };

        public ConfigParserFactory()
        {
            
        }

        public int GetConfigCount()
        {
            return parsers.Count;
        }

        public int GetDKConfigCount()
        {
            return dkparsers.Count;
        }

        public Dictionary<int, Config> Parse(Type type)
        {
            return Parse(type.Name);
        }

        public Dictionary<int, Config> Parse(string configName)
        {
            ConfigParser parser;
            // An unknown name returns a fresh empty dictionary rather than null.
            if (parsers.TryGetValue(configName, out parser))
            {
                return parsers[configName](); 
            }

            return new Dictionary<int, Config>();
        }

        public Dictionary<KeyValuePair<int, int>, Config> DKParse(string configName)
        {
            DKConfigParser parser;
            if (dkparsers.TryGetValue(configName, out parser))
            {
                return dkparsers[configName]();
            }

            return new Dictionary<KeyValuePair<int, int>, Config>();
        }

        public void ParseBaseConfig(Dictionary<string, Dictionary<int, Config>> group)
        {
            // Each name listed here must also be registered in parsers. Otherwise Parse stores an
            // empty table under it.
            for (int i = 0; i < baseParsers.Count; ++i)
            {
                string name = baseParsers[i];
                group[name] = Parse(name);
            }
        }

        public void ParseBaseConfig(Dictionary<string, Dictionary<KeyValuePair<int, int>, Config>> group)
        {
            for (int i = 0; i < baseDkParsers.Count; ++i)
            {
                string name = baseDkParsers[i];
                group[name] = DKParse(name);
            }
        }

        public void ParseAllConfig(Dictionary<string, Dictionary<int, Config>> group)
        {
            foreach (KeyValuePair<string, ConfigParser> parser in parsers)
            {
                // A parser that returns null is stored as an empty dictionary, so readers of group
                // get a table for every registered name.
                group[parser.Key] = parser.Value() ?? new Dictionary<int, Config>();
            }
        }

        public void ParseAllConfig(Dictionary<string, Dictionary<KeyValuePair<int, int>, Config>> group)
        {
            foreach (KeyValuePair<string, DKConfigParser> parser in dkparsers)
            {
                group[parser.Key] = parser.Value() ?? new Dictionary<KeyValuePair<int, int>, Config>();
            }
        }
    }
}
