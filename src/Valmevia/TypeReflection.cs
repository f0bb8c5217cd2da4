/*
 * Turns a type name such as "int", "float[]" or "string[][]", plus a text value, into a boxed
 * object by looking up a converter delegate in a static table. Scalar entries call System.Convert
 * directly. One-dimensional array entries split the text on ';' through Utilities.ConvertToArray.
 * Jagged entries first split rows on '&' through Utilities.ConvertToArray2D. TryConvert is the
 * entry point that logs errors, and GetSupported lists the registered names once and then caches
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
	/// <summary>
	/// TypeReflection.
	/// </summary>
	public static class TypeReflection
	{
        /// <summary>
        /// Separates elements of one array, so "1;2;3" read as "int[]" gives {1, 2, 3}; an empty
        /// element such as the middle of "1;;3" becomes default, giving {1, 0, 3}.
        /// </summary>
        internal const char kSeparatorArray = ';';
        /// <summary>
        /// Separates rows of a jagged array, so "1;2&amp;3" read as "int[][]" gives {{1, 2}, {3}};
        /// empty rows are dropped because the row split removes empty entries.
        /// </summary>
        internal const char kSeparatorArray2D = '&';

        /// <summary>
        /// Keys are matched exactly and case-sensitively, so "Int" or "int32 " finds nothing.
        /// Aliases such as "int"/"int32" and "long"/"int64" run the same conversion. Scalar
        /// converters throw on bad text, but the array helpers catch their own errors and return
        /// null.
        /// </summary>
        private static readonly Dictionary<string, ConvertStringToObject> elementType = new Dictionary<string, ConvertStringToObject>(64)
        {
            { "string", (input) => { return input; } },
            { "int", (input) => { return Convert.ToInt32(input); } },
            { "int16", (input) => { return Convert.ToInt16(input); } },
            { "int32", (input) => { return Convert.ToInt32(input); } },
            { "int64", (input) => { return Convert.ToInt64(input); } },
            { "uint16", (input) => { return Convert.ToUInt16(input); } },
            { "uint32", (input) => { return Convert.ToUInt32(input); } },
            { "uint64", (input) => { return Convert.ToUInt64(input); } },
            { "long", (input) => { return Convert.ToInt64(input); } },
            { "float", (input) => { return Convert.ToSingle(input); } },
            { "single", (input) => { return Convert.ToSingle(input); } },
            { "bool", (input) => { return Convert.ToBoolean(input); } },
            { "boolean", (input) => { return Convert.ToBoolean(input); } },
            { "double", (input) => { return Convert.ToDouble(input); } },
            { "int[]", (input) => { return Utilities.ConvertToArray<int>(input, (str) => { return Convert.ToInt32(str); }, kSeparatorArray); } },
            { "int16[]", (input) => { return Utilities.ConvertToArray<short>(input, (str) => { return Convert.ToInt16(str); }, kSeparatorArray); } },
            { "int32[]", (input) => { return Utilities.ConvertToArray<int>(input, (str) => { return Convert.ToInt32(str); }, kSeparatorArray); } },
            { "int64[]", (input) => { return Utilities.ConvertToArray<long>(input, (str) => { return Convert.ToInt64(str); }, kSeparatorArray); } },
            { "float[]", (input) => { return Utilities.ConvertToArray<float>(input, (str) => { return Convert.ToSingle(str); }, kSeparatorArray); } },
            { "bool[]", (input) => { return Utilities.ConvertToArray<bool>(input, (str) => { return Convert.ToBoolean(str); }, kSeparatorArray); } },
            { "string[]", (input) => { return Utilities.ConvertToArray<string>(input, (str) => { return str; }, kSeparatorArray); } },
            { "uint16[]", (input) => { return Utilities.ConvertToArray<ushort>(input, (str) => { return Convert.ToUInt16(str); }, kSeparatorArray); } },
            { "uint32[]", (input) => { return Utilities.ConvertToArray<uint>(input, (str) => { return Convert.ToUInt32(str); }, kSeparatorArray); } },
            { "uint64[]", (input) => { return Utilities.ConvertToArray<ulong>(input, (str) => { return Convert.ToUInt64(str); }, kSeparatorArray); } },
            { "double[]", (input) => { return Utilities.ConvertToArray<double>(input, (str) => { return Convert.ToDouble(str); }, kSeparatorArray); } },
            { "long[]", (input) => { return Utilities.ConvertToArray<long>(input, (str) => { return Convert.ToInt64(str); }, kSeparatorArray); } },
            { "int[][]", (input) => { return Utilities.ConvertToArray2D<int>(input, (str) => { return Convert.ToInt32(str); }, kSeparatorArray2D, kSeparatorArray); } },
            { "int16[][]", (input) => { return Utilities.ConvertToArray2D<short>(input, (str) => { return Convert.ToInt16(str); }, kSeparatorArray2D, kSeparatorArray); } },
            { "int32[][]", (input) => { return Utilities.ConvertToArray2D<int>(input, (str) => { return Convert.ToInt32(str); }, kSeparatorArray2D, kSeparatorArray); } },
            { "int64[][]", (input) => { return Utilities.ConvertToArray2D<long>(input, (str) => { return Convert.ToInt64(str); }, kSeparatorArray2D, kSeparatorArray); } },
            { "float[][]", (input) => { return Utilities.ConvertToArray2D<float>(input, (str) => { return Convert.ToSingle(str); }, kSeparatorArray2D, kSeparatorArray); } },
            { "bool[][]", (input) => { return Utilities.ConvertToArray2D<bool>(input, (str) => { return Convert.ToBoolean(str); }, kSeparatorArray2D, kSeparatorArray); } },
            { "string[][]", (input) => { return Utilities.ConvertToArray2D<string>(input, (str) => { return str; }, kSeparatorArray2D, kSeparatorArray); } },
            { "uint16[][]", (input) => { return Utilities.ConvertToArray2D<ushort>(input, (str) => { return Convert.ToUInt16(str); }, kSeparatorArray2D, kSeparatorArray); } },
            { "uint32[][]", (input) => { return Utilities.ConvertToArray2D<uint>(input, (str) => { return Convert.ToUInt32(str); }, kSeparatorArray2D, kSeparatorArray); } },
            { "uint64[][]", (input) => { return Utilities.ConvertToArray2D<ulong>(input, (str) => { return Convert.ToUInt64(str); }, kSeparatorArray2D, kSeparatorArray); } },
            { "double[][]", (input) => { return Utilities.ConvertToArray2D<double>(input, (str) => { return Convert.ToDouble(str); }, kSeparatorArray2D, kSeparatorArray); } },
            { "long[][]", (input) => { return Utilities.ConvertToArray2D<long>(input, (str) => { return Convert.ToInt64(str); }, kSeparatorArray2D, kSeparatorArray); } },
        };

        /// <summary>
        /// Filled lazily by GetSupported and kept for the rest of the run.
        /// </summary>
        private static string[] elementSupprtedTypes;

        /// <summary>
        /// Reports a miss as a null return rather than a bool; callers must null-check before
        /// invoking.
        /// </summary>
        public static ConvertStringToObject TryGetConverter(string type)
        {
            ConvertStringToObject cso;
            if (elementType.TryGetValue(type, out cso))
            {
                return cso;
            }
            return null;
        }

        /// <summary>
        /// When this returns false, cso is null.
        /// </summary>
        public static bool TryGetValue(string name, out ConvertStringToObject cso)
        {
            return elementType.TryGetValue(name, out cso);
        }

        /// <summary>
        /// input is passed by ref but never changed. On any failure ouput stays null and the method
        /// returns false. An array type with bad text still returns true with a null ouput: "int[]"
        /// with "1;x" fails inside ConvertToArray, which logs the error and returns null instead of
        /// throwing.
        /// </summary>
        public static bool TryConvert(string name, ref string input, out System.Object ouput)
		{
			ouput = null;
            ConvertStringToObject cso;
			if(!elementType.TryGetValue(name, out cso))
			{
				// An unknown type name is logged here, so callers only need to check the return
				// value.
				Debuger.LogErrorFormat("找不到指定类型的解析器: [{0}]", name);
				return false;
			}

			try
			{
                // A scalar converter throws on malformed text, for example Convert.ToInt32("abc")
                // raises FormatException; the catch below logs the name, the input and the
                // exception.
                ouput = cso(input);
				return true;
			}
			catch(Exception e)
			{
				Debuger.LogErrorFormat("类型解析失败: [{0}], 输入源 : [{1}], 原因: [{2}]", name, input, e);
			}
			return false;
		}

        /// <summary>
        /// Every call after the first returns the same array instance, so a caller that writes into
        /// it changes what later callers see.
        /// </summary>
        public static string[] GetSupported()
        {
            if (elementSupprtedTypes != null)
            {
                return elementSupprtedTypes;
            }

            // The length comes from the table's current count, and the key order follows
            // dictionary enumeration rather than the order of the initializer.
            elementSupprtedTypes = new string[elementType.Count];
            int index = 0;
            Dictionary<string, ConvertStringToObject>.KeyCollection.Enumerator enumerator = elementType.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                elementSupprtedTypes[index++] = enumerator.Current;
            }

            return elementSupprtedTypes;
        }
	}

}
