/*
 * Chooses each die's face count and roll value. A forced face count wins once; otherwise a 1 to
 * 100 draw is split by the configured percentages.
 */
using UnityEngine;

namespace Valmevia
{
    public class DiceManager : MonoSingleton<DiceManager>
    {

        public int SixPro = MonoSingleton<ConfigInterface>.Instance.SixPro;
        public int TenPro = MonoSingleton<ConfigInterface>.Instance.TenPro;
        public int extraSixPro = 0;
        public int extraTenPro = 0;
        /// <summary>
        /// Set to 6, 10 or 20 to force the next die's face count. It resets to 0 after use, and
        /// other values are ignored.
        /// </summary>
        public int getSpecificDice = 0;

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Release()
        {
            base.Release();
        }

        public int GetRollNum(int maxNum)
        {
            // The helper's upper bound is exclusive (101 below covers 1 to 100), so this returns 1
            // to maxNum.
            return RandomHelper.Range(1, maxNum + 1);
        }

        public int GetDiceSurface()
        {
            if (getSpecificDice == 6 || getSpecificDice == 10 || getSpecificDice == 20)
            {
                int surface = getSpecificDice;
                getSpecificDice = 0;
                return surface;
            }

            // Example with SixPro 50, TenPro 30 and no extras: 1-50 gives 6, 51-80 gives 10 and
            // 81-100 gives 20. The extra chances are cleared after every random draw.
            int randomNum = RandomHelper.Range(1, 101);
            if (randomNum <= SixPro + extraSixPro)
            {
                extraSixPro = extraTenPro = 0;
                return 6;
            }
            else if (randomNum <= TenPro + SixPro + extraSixPro + extraTenPro)
            {
                extraSixPro = extraTenPro = 0;
                return 10;
            }
            else
            {
                extraSixPro = extraTenPro = 0;
                return 20;
            }
        }

    }
}
