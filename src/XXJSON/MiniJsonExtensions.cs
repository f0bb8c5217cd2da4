/*
 * Extension methods that encode a Hashtable or a string dictionary with MiniJSON, and decode a
 * string with it.
 */
namespace XXJSON
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// 兼容性：支持Unity3D，控制台项目。
    /// </summary>
    public static class MiniJsonExtensions
    {
        public static string toJson(this Hashtable obj)
        {
            return MiniJSON.jsonEncode(obj);
        }

        public static string toJson(this Dictionary<string, string> obj)
        {
            return MiniJSON.jsonEncode(obj);
        }

        public static ArrayList arrayListFromJson(this string json)
        {
            // The as cast gives null when the decoded value is not an ArrayList.
            return MiniJSON.jsonDecode(json) as ArrayList;
        }

        public static Hashtable hashtableFromJson(this string json)
        {
            // Likewise null when the decoded value is not a Hashtable.
            return MiniJSON.jsonDecode(json) as Hashtable;
        }

    }

}//命名空间:结束
