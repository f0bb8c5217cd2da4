/*
 * Plain player record: identity, progression and currency fields, plus default equipment IDs and
 * item IDs; BagUnlockStatus starts null.
 */
using UnityEngine;

namespace Valmevia
{
public class PlayerData
{
    public PlayerData()
    {
    }
    public int ID;
    public int Level;
    public string Name;
    public int Exp;
    public int Gold;
    public int CP;
    public int[] Equipments = new int[] { 1, 5, 36, 157, 152 };
    public int[] Items = new int[] { 15029, 15018, 15036, 15042, 15038, 15005, 15010, 15019, 15021, 15023, 10012, 10013, 10014 };
    public int[] BagUnlockStatus;
}
}
