/*
 * String names for the dice events: adding a die, roll number and clearing.
 */
using UnityEngine;

namespace Valmevia
{
    public class DiceEvents
    {


        public static readonly string DiceAdd = "DiceAdd";
        public static readonly string DiceRollNum = "DiceRollNum";
        public static readonly string DiceClear = "DiceClear";

    }
}
