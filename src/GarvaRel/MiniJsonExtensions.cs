/*
 * Extension methods that let callers run MiniJSON encoding on Hashtables and string dictionaries,
 * and run its decoding on JSON strings, without naming MiniJSON.
 */
using System.Collections;
using System.Collections.Generic;

namespace GarvaRel {
    public static class MiniJsonExtensions {

        public static string toJson(this Hashtable obj) {
            return MiniJSON.jsonEncode(obj);
        }

        public static string toJson(this Dictionary<string, string> obj) {
            return MiniJSON.jsonEncode(obj);
        }

        /// <summary>
        /// The as cast gives null when the decoded top-level value is not an ArrayList.
        /// </summary>
        public static ArrayList arrayListFromJson(this string json) {
            return MiniJSON.jsonDecode(json) as ArrayList;
        }

        public static Hashtable hashtableFromJson(this string json) {
            return MiniJSON.jsonDecode(json) as Hashtable;
        }
    }
}
