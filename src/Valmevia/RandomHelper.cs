/*
 * Random helpers that draw from two sources. One is a lazily created System.Random, seeded from
 * the clock and used by Range, the colours, and the vector and planar methods. The other is
 * UnityEngine.Random, used by RandomRangeObscure. The vector and planar methods are built on
 * Range, so they share the seeded sequence.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace Valmevia
{
    /// <summary>
    /// 随机数工具，用来生成伪随机
    /// </summary>
    public class RandomHelper
    {
        /// <summary>
        /// 防止重新生成随机数之间的时间。i.e. 防止在很短的时间内生成的随机数重复
        /// </summary>
        private const float kRegenerateInterval = 0;

        /// <summary>
        /// 随机数工具源
        /// </summary>
        private static System.Random randomisation;

        private static float lastGenerateTime;

        /// <summary>
        /// 随机数工具
        /// </summary>
        public static System.Random Randomisation
        {
            get
            {
                // The instance is created on first access and then reused for every call.
                if (randomisation == null)
                {
                    lastGenerateTime = Time.realtimeSinceStartup;
                    randomisation = CreateRandom();
                }

                return randomisation;
            }
        }

        /// <summary>
        /// 创建随机数
        /// </summary>
        /// <returns></returns>
        public static Random CreateRandom()
        {
            // 使用更小种子的方式来生成随机数。
            long sticks = DateTime.Now.Ticks;
            int seed = 0;
            // The seed ORs the low and high 32-bit halves of the tick count. For example, ticks
            // 0x0000000100000002 give 2 | 1 = 3. The unchecked cast can make the seed negative.
            seed = (int)(sticks & 0xFFFFFFFFL) | (int)(sticks >> 32);
            return new System.Random(seed);
        }

        /// <summary>
        /// 随机产出一个随机向量
        /// </summary>
        public static Vector3 RandomVector(Vector3 min, Vector3 max)
        {
            // Each axis is drawn separately in [min, max). Example: min (0,0,0) and max (2,4,6)
            // gives x in [0,2), y in [0,4) and z in [0,6). When max is below min on an axis, the
            // value still falls between the two bounds.
            return RandomVector(max - min) + min;
        }

        /// <summary>
        /// 随机产出一个随机向量
        /// </summary>
        /// <param name="dirVector3">向量方向</param>
        /// <returns>随机向量</returns>
        private static Vector3 RandomVector(Vector3 dirVector3)
        {
            return new Vector3(Range(0f, dirVector3.x), Range(0f, dirVector3.y), Range(0f, dirVector3.z));
        }

        /// <summary>
        /// 随机产出一个区间值
        /// </summary>
        /// <returns>随机数</returns>
        public static int RandomRangeObscure(int obscureBorder0, int obscureBorder1)
        {
            if (obscureBorder0 == obscureBorder1)
                return obscureBorder0;

            // The bounds may come in either order. For ints, Unity excludes the upper bound, so
            // (5, 2) becomes Range(2, 5) and yields 2, 3 or 4.
            if(obscureBorder0 < obscureBorder1)
            {
                return UnityEngine.Random.Range(obscureBorder0, obscureBorder1);
            }

            return UnityEngine.Random.Range(obscureBorder1, obscureBorder0);
        }

        /// <summary>
        /// 随机产出一个区间值
        /// </summary>
        /// <returns>随机数</returns>
        public static float RandomRangeObscure(float obscureBorder0, float obscureBorder1)
        {
            if (obscureBorder0.Equals(obscureBorder1))
                return obscureBorder0;

            // The float overload of Unity's Range includes both bounds.
            if(obscureBorder0 < obscureBorder1)
            {
                return UnityEngine.Random.Range(obscureBorder0, obscureBorder1);
            }

            return UnityEngine.Random.Range(obscureBorder1, obscureBorder0);
        }

        public static Color RandomAlphaColor()
        {
            byte[] bs = new byte[4];
            Randomisation.NextBytes(bs);
            return new Color32(bs[0], bs[1], bs[2], bs[3]);
        }

        /// <summary>
        /// 平面上的随机位置
        /// <para>center中的y同样考虑在内</para>
        /// </summary>
        public static Vector3 RandomPlanarPosition(Vector3 center, float radius)
        {
            // A radius of zero or less returns center unchanged. Otherwise the distance is drawn
            // in [0, radius) along a horizontal direction, so y keeps center's value.
            if (radius <= 0f)
            {
                return center;
            }
            else
            {
                return center + RandomPlanarDirection() * Range(0f, radius);
            }
        }

        /// <summary>
        /// 平面上随机方向
        /// </summary>
        public static Vector3 RandomPlanarDirection()
        {
            // Range(0, 360) returns whole degrees from 0 to 359. Rotating forward by that angle
            // about the Y axis gives a unit vector in the XZ plane.
            return Quaternion.AngleAxis(RandomHelper.Range(0, 360), Vector3.up) * Vector3.forward;
        }

        public static Color RandomColor()
        {
            byte[] bs = new byte[4];
            Randomisation.NextBytes(bs);
            return new Color32(bs[0], bs[1], bs[2], 255);
        }

        public static Color RandomColor(int alpha)
        {
            byte[] bs = new byte[3];
            Randomisation.NextBytes(bs);
            // Alpha is clamped before the byte cast, so 300 becomes 255 and -5 becomes 0, instead
            // of wrapping.
            return new Color32(bs[0], bs[1], bs[2], (byte)Mathf.Clamp(alpha, 0, 255));
        }

        public static float Range(float min, float max)
        {
            // NextDouble is in [0, 1), so the result is in [min, max). Reversed bounds give a
            // value between max and min.
            return (float)Randomisation.NextDouble() * (max - min) + min;
        }

        public static int Range(int min, int max)
        {
            // Next excludes max and throws when min is greater than max.
            return Randomisation.Next(min, max);
        }
    }
}
