using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Text;

namespace Valmevia
{
    /// <summary>
    /// 工具类
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// 获取包名
        /// </summary>
        /// <value>The bundle identifier.</value>
        public static string BundleIdentifier { get { return Application.identifier; } }
        /// <summary>
        /// 获取可读写的应用程序目录
        /// </summary>
        public static string UniqueApplicationPath { get { return BundleIdentifier; } }
        private static long lastRuntimeUniqueID = long.MinValue;
        /// <summary>
        /// 生成运行时唯一ID
        /// </summary>
        /// <returns>The run time unique I.</returns>
        public static ulong GenerateRuntimeUniqueID()
        {
            // Ticks are 100 ns units, so the result counts from 2000-01-01 local time. An ID never
            // comes out at or below the last one, so calls within the same clock tick or after the
            // clock was set back still give new IDs. A clock set before 2000 gives a negative
            // value that wraps to a huge ulong.
            System.DateTime incomeStandardTime = new System.DateTime(2000, 1, 1);
            lastRuntimeUniqueID = Math.Max(System.DateTime.Now.Ticks - incomeStandardTime.Ticks, lastRuntimeUniqueID + 1);
            return (ulong)lastRuntimeUniqueID;
        }
        /// <summary>
        /// 摄像机射线投射
        /// </summary>
        /// <returns>The cast game object.</returns>
        /// <param name="camera">Camera.</param>
        /// <param name="screenPos">Screen position.</param>
        /// <param name="mask">Mask.</param>
        public static GameObject RayCastGameObject(Camera camera, Vector2 screenPos, int mask = -1)
        {
            Ray ray = camera.ScreenPointToRay(screenPos);
            RaycastHit hit;
            // Rays stop at 1000 world units. mask -1 tests every layer.
            if (Physics.Raycast(ray, out hit, 1000.0f, mask))
            {
                return hit.collider.gameObject;
            }
            return null;
        }
        /// <summary>
        /// 摄像机射线投射
        /// </summary>
        /// <returns>The cast component.</returns>
        /// <param name="camera">Camera.</param>
        /// <param name="screenPos">Screen position.</param>
        /// <param name="mask">Mask.</param>
        public static T RayCastComponent<T>(Camera camera, Vector2 screenPos, int mask = -1) where T : Component
        {
            Ray ray = camera.ScreenPointToRay(screenPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000.0f, mask))
            {
                // Returns null when the hit collider has no T, even if another collider further
                // along the ray has one.
                return hit.collider.GetComponent<T>();
            }
            return default(T);
        }

        /// <summary>
        /// 射线
        /// </summary>
        /// <returns>The cast down.</returns>
        /// <param name="origin">Origin.</param>
        /// <param name="layerMask">Layer mask.</param>
        /// <param name="maxDistance">Max distance.</param>
        public static Vector3 RayCastDown(Vector3 origin, int layerMask, Vector3 def, float maxDistance = 10000.0f)
        {
            RaycastHit hitInfo;

            // layerMask here is a layer index, not a bit mask: 8 becomes 1 << 8. Passing an
            // already-built mask shifts it a second time.
            if (Physics.Raycast(origin, Vector3.down, out hitInfo, maxDistance, 1 << layerMask))
            {
                return hitInfo.point;
            }
            return def;
        }

        /// <summary>
        /// 射线 选择合适的方向，返回射中的点
        /// 如果射线先经过了 物体A：则返回A上的碰撞点 无论射线终点有没有接触物体B
        /// 如果射线先经过了 物体B：则返回B上的碰撞点 无论射线起点有没有物体A
        /// </summary>
        /// <returns>The lines.</returns>
        /// <param name="origin">Origin.</param>
        /// <param name="directions">Directions.</param>
        /// <param name="layerMask">Layer mask.</param>
        /// <param name="def">Def.</param>
        /// <param name="maxDistance">Max distance.</param>
        public static Vector3 RayCastLines(Vector3 origin, Vector3[] directions, int layerMask, Vector3 def, float maxDistance = 10000.0f)
        {
            RaycastHit hitInfo;
            // Directions are tried in array order, and the first one that hits wins even if a
            // later direction would hit something closer.
            for (int i=0; i< directions.Length; i++)
            {
                if (Physics.Raycast(origin, directions[i], out hitInfo, maxDistance, 1 << layerMask))
                {
                    return hitInfo.point;
                }
            }
            return def;
        }

        /// <summary>
        /// 射线, 是否能撞击到物体
        /// </summary>
        /// <returns>The lines.</returns>
        /// <param name="origin">Origin.</param>
        /// <param name="directions">Directions.</param>
        /// <param name="layerMask">Layer mask.</param>
        /// <param name="maxDistance">Max distance.</param>
        /// <returns>Key hit end point is true.</returns>
        public static bool RayCastLines(Vector3 origin, Vector3[] directions, int layerMask, float maxDistance = 10000.0f)
        {
            RaycastHit hitInfo;
            for (int i = 0; i < directions.Length; i++)
            {
                // Same rule as above: layerMask is a single layer index that gets shifted into a
                // bit mask.
                if (Physics.Raycast(origin, directions[i], out hitInfo, maxDistance, 1 << layerMask))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 字符串转枚举
        /// </summary>
        /// <returns>The to enum.</returns>
        /// <param name="val">Value.</param>
        /// <param name="def">Def.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T ConvertToEnum<T>(System.Object val, T def = default(T))
        {
            try
            {
                if (val == null)
                {
                    return def;
                }
                else if (val is string)
                {
                    // Enum.Parse is case-sensitive, so an unknown name throws. The exception is
                    // logged and def is returned.
                    return (T)System.Enum.Parse(typeof(T), (string)val);
                }
                else if (val is int || val is T)
                {
                    // An int is cast straight to the enum type. A value of any other type, such as
                    // a long, falls through and returns def.
                    return (T)val;
                }
            }
            catch (System.Exception e)
            {
                Debuger.LogException(e);
            }
            return def;
        }

        
        /// <summary>
        /// Transform 整形排序[整形转换器]
        /// </summary>
        /// <returns>The int name comparar.</returns>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        public static int TransformIntNameComparar(Transform left, Transform right)
        {
            // Nulls sort after non-null transforms.
            if (left == null && right == null)
            {
                return 0;
            }
            else if (left == null)
            {
                return 1;
            }
            else if (right == null)
            {
                return -1;
            }
            else
            {
                // A name that is not an integer sorts first; two such names compare equal.
                int leftVal; bool leftInt = int.TryParse(left.name, out leftVal);
                int rightVal; bool rightInt = int.TryParse(right.name, out rightVal);
                if (!leftInt || !rightInt) return leftInt.CompareTo(rightInt);

                //从小到大
                return leftVal.CompareTo(rightVal);
            }
        }

        /// <summary>
        /// 乱序整形
        /// Length值小于或等于零时。该方法将返回一个长度为Count的乱序整形数组
        /// </summary>
        /// <returns>The sort.</returns>
        /// <param name="enumerableT">Enumerable t.</param>
        /// <param name="length">Length.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static List<T> RandomSort<T>(IEnumerable<T> enumerableT, int length = -1)
        {
            List<T> result = new List<T>();
            // length 0 gives an empty list. A negative length takes every item, and a positive
            // length takes only the first length items.
            if (length == 0)
            {
                return result;
            }
            // A new Random seeded from the clock on each call can give the same order to calls
            // made in quick succession.
            System.Random random = new System.Random();
            int count = 0;
            var enumerator = enumerableT.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (length > 0 && count == length)
                {
                    //完成. 数量到返回的预设list.Count时，不再继续处理剩下的.
                    break;
                }
                // Inserting each item at a random slot in 0..Count builds a uniform random
                // permutation of the items taken.
                result.Insert(random.Next(result.Count + 1), enumerator.Current);
                count++;
            }
            return result;
        }

        /// <summary>
        /// 乱序整形
        /// Length值小于或等于零时。该方法将返回一个长度为Count的乱序整形数组
        /// </summary>
        /// <returns>The sort.</returns>
        /// <param name="length">Length.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static List<T> RandomSort<T>(T[] array, int length = -1)
        {
            int hint = array.Length;
            if (length == 0 || hint == 0)
            {
                return new List<T>();
            }

            // Takes the first length items of the array and only then shuffles them. It does not
            // pick length random items from the whole array, e.g. length 2 of {a,b,c} gives a
            // shuffle of {a,b}.
            length = length < 0 ? hint : Mathf.Min(length, hint);

            System.Random random = new System.Random();
            List<T> result = new List<T>(length);
            for (int iter = 0; iter < length; iter++)
            {
                result.Insert(random.Next(result.Count + 1), array[iter]);
            }

            return result;
        }

        /// <summary>
        /// 乱序整形
        /// Length值小于或等于零时。该方法将返回一个长度为Count的乱序整形数组
        /// </summary>
        /// <returns>The sort.</returns>
        /// <param name="array">Array.</param>
        /// <param name="length">Length.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static List<T> RandomSort<T>(List<T> array, int length = -1)
        {
            int hint = array.Count;
            if (length == 0 || hint == 0)
            {
                return new List<T>();
            }

            // Same rule as the array overload: the first length items are kept, then shuffled.
            length = length < 0 ? hint : Mathf.Min(length, hint);

            System.Random random = new System.Random();
            List<T> result = new List<T>(length);
            for (int iter = 0; iter < length; iter++)
            {
                result.Insert(random.Next(result.Count + 1), array[iter]);
            }

            return result;
        }

        /// <summary>
        /// 设置颜色
        /// </summary>
        /// <returns>The vertex color.</returns>
        /// <param name="mesh">Mesh.</param>
        public static void SetVertexColor(Mesh mesh, Color32 color)
        {
            if (!mesh)
            {
                return;
            }

            // Reading mesh.vertices copies the vertex array. It is used here only to get the
            // count, so every vertex gets the same color.
            Vector3[] pts = mesh.vertices;
            Color32[] colors = new Color32[pts.Length];
            for (int iter = 0; iter < pts.Length; iter++)
            {
                colors[iter] = color;
            }

            mesh.colors32 = colors;
        }

        /// <summary>
        /// 转换为对象
        /// </summary>
        /// <returns>The to objects.</returns>
        /// <param name="variables">Variables.</param>
        /// <param name="declaration">Declaration.</param>
        public static System.Object[] ConvertToObjects(string[] variables, char declaration)
        {
            int numVariables = variables.Length;
            System.Object[] objects = new System.Object[numVariables];

            for (int iter = 0; iter < numVariables; iter++)
            {
                //中间容器,每次处理都将使用到
                string[] parambox = variables[iter].Split(declaration);
                // Each entry must be exactly "value<declaration>type", e.g. "5:int" with ':'. An
                // entry with any other number of parts leaves its slot null.
                if (parambox.Length != 2)
                {
                    Debuger.LogErrorFormat("解析第{0}个变量时发生错误. {1}", iter + 1, variables[iter]);
                    continue;
                }

                //参数输入
                string parameterToParse = parambox[0];
                //参数类型
                string parameterType = parambox[1];
                //输出的结果
                System.Object parameterToResult;

                // A failed conversion also leaves its slot null, so the output keeps the same
                // length and indexes as the input.
                if (!TypeReflection.TryConvert(parameterType, ref parameterToParse, out parameterToResult))
                {
                    Debuger.LogErrorFormat("解析第{0}个变量时发生错误. {1} {2}", iter + 1, parameterType, parameterToParse);
                    continue;
                }
                objects[iter] = parameterToResult;
            }

            return objects;
        }

        /// <summary>
        /// 转换为array字符串 e.g : int[], string[][]
        /// 若string[], separatorArray = ';' 
        /// </summary>
        /// <returns>The to array string.</returns>
        /// <param name="array">Array.</param>
        /// <param name="separatorArray">Separator array.</param>
        public static string ConvertToArrayString(string[] array, char separatorArray)
        {
            if (array == null || array.Length == 0)
            {
                return string.Empty;
            }
            // Null or empty items still take a slot, e.g. {"a", null, "b"} joins to "a;;b".
            return string.Join(separatorArray.ToString(), array);
        }

        /// <summary>
        /// 转换为array：带分割符号的字符串. e.g : int[] => "12;32;55;701;2333", char = ';'
        /// 转换为array2D：带分割符号的字符串. e.g : int[][] 一维: int[] => "12;32;55;701;2333" 二维用分割符号 & "12;32;55;701;2333&24;55;33;77;768"
        /// </summary>
        /// <returns>The array string.</returns>
        /// <param name="array">Array.</param>
        /// <param name="separatorArray">Separator array.</param>
        public static string ConvertToArrayString(System.Array array, char separatorArray)
        {
            if (array == null || array.Length == 0)
            {
                return string.Empty;
            }

            int len = array.Length;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < len; i++)
            {
                System.Object obj = array.GetValue(i);
                if (obj == null)
                {
                    // A null item writes only the separator, so its position is kept as an empty
                    // field.
                    sb.Append(separatorArray);
                }
                else
                {
                    sb.Append(obj).Append(separatorArray);
                }
            }

            // Every item, including the last, appends a separator, so the final character is cut
            // off. e.g. {12, 32} gives "12;32;", which becomes "12;32".
            return sb.ToString(0, sb.Length - 1);   //结尾将是 int[] => "12;32;55;701;2333;" 这样的格式 所以要去掉;
        }

        /// <summary>
        /// 转换 array: 预入字符串转换列表数组. e.g : int[] intarray = "121212&22223333&2424242424"
        /// 其中 separatorArray = ';'
        /// </summary>
        /// <returns>The to array.</returns>
        /// <param name="input">Input.</param>
        /// <param name="separatorArray">Separator array.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T[] ConvertToArray<T>(string input, ConvertStringToObject cso, char separatorArray, StringSplitOptions options = StringSplitOptions.None)
        {
            // With the default options an empty field stays in place and becomes default(T). For
            // example, "1;;3" parses to int[] {1, 0, 3}.
            string[] temporaryContainer = input.Split(new char[] { separatorArray }, options);
            if (temporaryContainer == null || temporaryContainer.Length == 0)
            {
                return default(T[]);
            }

            try
            {
                int arrayLen = temporaryContainer.Length;
                T[] list = new T[arrayLen];
                for (int iter = 0; iter < arrayLen; iter++)
                {
                    // An empty field skips the parser, so "" does not reach Convert and throw.
                    if (!temporaryContainer[iter].Equals(string.Empty))
                    {
                        list[iter] = (T)cso(temporaryContainer[iter]);
                    }
                    else
                    {
                        list[iter] = default(T);
                    }
                }
                return list;
            }
            catch (System.Exception e)
            {
                // A bad item makes the whole array null rather than giving a partial result.
                Debuger.LogErrorFormat("数组类型转换失败, 输入源 : [{0}], 原因 : [{1}]", input, e);
            }
            return default(T[]);
        }

        /// <summary>
        /// 转换 array2D: 预入字符串转换列表数组. e.g : int[][] intarray = "12;2;9&30;4;5&2;4;7;24&7;10;15"
        /// 其中 separatorArray2D = '&', separatorArray = ';'
        /// </summary>
        /// <returns>The to array2 d.</returns>
        /// <param name="input2D">Input2 d.</param>
        /// <param name="separatorArray2D">Separator array2 d.</param>
        /// <param name="separatorArray">Separator array.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T[][] ConvertToArray2D<T>(string input2D, ConvertStringToObject cso, char separatorArray2D, char separatorArray)
        {
            // Empty rows are dropped here, unlike empty items inside a row. For example, "1;2&&3"
            // gives two rows, not three.
            string[] temporaryContainer = input2D.Split(new char[] { separatorArray2D }, StringSplitOptions.RemoveEmptyEntries);
            if (temporaryContainer == null || temporaryContainer.Length == 0)
            {
                return default(T[][]);
            }

            int cols = temporaryContainer.Length;
            T[][] list = new T[cols][];
            for (int i = 0; i < cols; i++)
            {
                // A row that fails to parse becomes null inside the outer array while the other
                // rows survive.
                list[i] = ConvertToArray<T>(temporaryContainer[i], cso, separatorArray);
            }
            return list;
        }

        /// <summary>
        /// 转换 array2D: 二维数组转字符串. e.g :
        /// 其中 separatorArray2D = '&', separatorArray = ';'
        /// </summary>
        /// <returns>The array2 d string.</returns>
        /// <param name="array2D">Array2 d.</param>
        /// <param name="separatorArray2D">Separator array2 d.</param>
        /// <param name="separatorArray">Separator array.</param>
        public static string ConvertToArray2DString(System.Array array2D, char separatorArray2D, char separatorArray)
        {
            if (array2D == null || array2D.Length == 0)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < array2D.Length; i++)
            {
                // Each row is joined with ';' and followed by '&'. A null row is cast to Array and
                // passed through as null, which gives an empty row.
                sb.Append(ConvertToArrayString((System.Array)array2D.GetValue(i), separatorArray)).Append(separatorArray2D);
            }
            // Only the last '&' is removed, so {{1,2},{3}} gives "1;2&3".
            return sb.ToString(0, sb.Length - 1);   //结尾将是 int[][] => "12;32;55;&77;88;&201;1932;" 这样的格式 所以要去掉&
        }

        /// <summary>
        /// 制作分割符列表
        /// </summary>
        /// <returns>The separator list.</returns>
        /// <param name="line">Line.</param>
        /// <param name="separator">Separator.</param>
        /// <param name="transferred">Transferred.</param>
        public static List<int> MakeSeparatorList(string line, char separator, char transferred)
        {
            // The result is flat pairs of (start, length). For example, "a,b" with ',' gives [0,1,
            // 2,1]. A separator right after the escape char is not a split point, and the escape
            // char stays in the text.
            List<int> list = new List<int>(32);

            int pos = 0;
            int start = 0;
            int search = 0;
            int end = line.Length;
            list.Add(0);
            do
            {
                pos = line.IndexOf(separator, search);
                if (pos < 0)
                {
                    pos = end;
                }
                else if ((pos > 0) && (line[pos - 1] == transferred))
                {
                    search = pos + 1;
                    continue;
                }
                // The final pass sets pos to end, so the last field runs to the end of the line. A
                // trailing separator produces a final zero-length field.
                list.Add(pos - start);
                // Leaving once pos passes end guarantees the pair list always ends with a length,
                // so its count stays even.
                if (++pos > end)
                {
                    break;
                }

                start = pos;
                search = pos;
                list.Add(start);
            }
            while (true);

            return list;
        }

        /// <summary>
        /// 连接数组
        /// </summary>
        /// <returns>The concat.</returns>
        /// <param name="array">Array.</param>
        /// <param name="separator">Separator.</param>
        public static string Concat(string[] array, char separator)
        {
            if (array == null || array.Length == 0)
            {
                return string.Empty;
            }

            //得到字符串的真实长度
            int destLen = 0;
            int leng = array.Length;
            for (int i = 0; i < leng; i++)
            {
                if (array[i] != null)
                {
                    destLen += array[i].Length;
                }
            }

            //StringBuilder的默认初始长度是16个字符，当字符串长度大于16的时候，它会将自己的长度增加到原来的2倍，如果再有超出，会在增加一倍的基础上，再加上超出的长度。
            //避免重复开辟字符串内存 应注明引导长度 这样有助于避免重复内存开辟并且方便控制
            StringBuilder sb = new StringBuilder(destLen + 100);
            for (int i = 0; i < leng; i++)
            {
                string str = array[i];
                if (string.IsNullOrEmpty(str))
                {
                    sb.Append(separator);   //NULL也要加入分割符
                }
                else
                {
                    sb.Append(str).Append(separator);
                }
            }
            return sb.ToString(0, sb.Length - 1);   //最后一个字符是分割符
        }

        /// <summary>
        /// 划分 - trimChars key应该是''（单引号）
        /// </summary>
        /// <returns>The split.</returns>
        /// <param name="line">Line.</param>
        /// <param name="separator">Separator.</param>
        /// <param name="transferred">Transferred.</param>
        /// <param name="trimChars">Trim chars.</param>
        public static string[] Split(string line, char separator, char transferred, params char[] trimChars)
        {
            // Null or empty input gives null, not an empty array.
            if (string.IsNullOrEmpty(line))
            {
                return null;
            }
            List<int> list = MakeSeparatorList(line, separator, transferred);

            int num = list.Count;
            //余留一个角落记录总长度,所以要减去1
            int count = num / 2;
            // Fewer than two pairs means no separator was found, so the whole line is returned
            // untrimmed as a single field.
            if (count <= 1)
            {
                //数量小于或等于0,证明无指定符号的分割. 直接转换
                return new string[] { line };
            }

            int index = 0;
            string[] array = new string[count];
            //余留一个角落记录总长度,所以要减去1
            for (int i = 0; i < num - 1; i += 2)
            {
                //检查长度
                if (list[i + 1] == 0)
                {
                    //长度是0时，那么i的值就是分割符号的位置
                    array[index++] = string.Empty;
                }
                else
                {
                    // trimChars are stripped from both ends of each field after splitting, e.g.
                    // quotes around a value. The escape char is not removed.
                    array[index++] = line.Substring(list[i], list[i + 1]).Trim(trimChars);
                }
            }
            return array;
        }

        /// <summary>
        /// 划分
        /// </summary>
        /// <returns>The split.</returns>
        /// <param name="line">Line.</param>
        /// <param name="separator">Separator.</param>
        /// <param name="transferred">Transferred.</param>
        /// <param name="options">Options.</param>
        /// <param name="trimChars">Trim chars.</param>
        public static string[] Split(string line, char separator, char transferred, StringSplitOptions options, params char[] trimChars)
        {
            string[] ret = Split(line, separator, transferred, trimChars);
            if (ret == null || ret.Length == 0)
            {
                return null;
            }

            int len = ret.Length;
            List<string> list = new List<string>(len);
            for (int i = 0; i < len; i++)
            {
                //删除空字符串
                string s = ret[i];
                // Fields that are empty after trimming are dropped. The options argument is not
                // consulted. An all-empty result gives null.
                if (!s.Equals(string.Empty))
                {
                    list.Add(s);
                }
            }
            return (list.Count > 0) ? list.ToArray() : null;
        }

        /// <summary>
        /// 猎取指定双关系的可能性资源
        /// </summary>
        /// <returns><c>true</c>, if objects was found, <c>false</c> otherwise.</returns>
        /// <param name="sources">Sources.</param>
        /// <param name="predicate">Predicate.</param>
        /// <param name="addResultToList">Add result to list.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static bool FindObjects<T>(List<T> sources, Predicate<T> predicate, List<T> addResultToList)
        {
            int length = sources.Count;
            for (int i = 0; i < length; i++)
            {
                // Matches are appended to addResultToList without clearing it first.
                if (predicate(sources[i]))
                {
                    addResultToList.Add(sources[i]);
                }
            }

            // The result means addResultToList is non-empty. It can be true even when nothing
            // matched here, if the list already held items.
            return (addResultToList.Count > 0) ? true : false;
        }
        /// <summary>
        /// 猎取指定双关系的可能性资源
        /// </summary>
        /// <returns><c>true</c>, if objects was found, <c>false</c> otherwise.</returns>
        /// <param name="sources">Sources.</param>
        /// <param name="predicate">Predicate.</param>
        /// <param name="addResultToList">Add result to list.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static bool FindObjects<T>(T[] sources, Predicate<T> predicate, List<T> addResultToList)
        {
            int length = sources.Length;
            for (int i = 0; i < length; i++)
            {
                if (predicate(sources[i]))
                {
                    addResultToList.Add(sources[i]);
                }
            }

            // Same rule: true only reports that the output list is non-empty.
            return (addResultToList.Count > 0) ? true : false;
        }
        /// <summary>
        /// 猎取指定双关系的可能性资源
        /// </summary>
        /// <returns><c>true</c>, if objects was found, <c>false</c> otherwise.</returns>
        /// <param name="sources">Sources.</param>
        /// <param name="predicate">Predicate.</param>
        /// <param name="addResultToList">Add result to list.</param>
        /// <typeparam name="KeyType">The 1st type parameter.</typeparam>
        /// <typeparam name="ValueType">The 2nd type parameter.</typeparam>
        public static bool FindObjects<KeyType, ValueType>(Dictionary<KeyType, ValueType> sources, Predicate<ValueType> predicate, List<ValueType> addResultToList)
        {
            var enumerator = sources.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (predicate(enumerator.Current))
                {
                    addResultToList.Add(enumerator.Current);
                }
            }

            // Same rule: true only reports that the output list is non-empty.
            return (addResultToList.Count > 0) ? true : false;
        }

        /// <summary>
        /// 拷贝
        /// </summary>
        /// <returns>The copy.</returns>
        /// <param name="graph">Graph.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static T Copy<T>(T graph)
        {
            if (graph == null)
            {
                return default(T);
            }
            // A deep copy made through binary serialization. Every type in the graph must be
            // marked [Serializable], or Serialize throws.
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(stream, graph);
            stream.Seek(0L, System.IO.SeekOrigin.Begin);
            return ((T)formatter.Deserialize(stream));
        }
    }
}
