/*
 * Builds an equipment item from a database row and applies it to the player. Each constructor
 * loads the mould and passive-skill tables if they are empty, copies the row's fields, resolves
 * the item's passive and set skills into the parallel lists passiveSkillStruct and passiveSkill,
 * and derives atk and hp from the level's mould values. Equip adds the stat to the player's Atk or
 * Hp, saves both to PlayerPrefs and subscribes the first passive to a PassiveSkill event. Disarm
 * reverses the stat and unsubscribes. Calls to Equip and Disarm need to pair up, since each one
 * adds or removes the stat and the handler once.
 */
using UnityEngine;
using System.Collections.Generic;
using Valmevia;

namespace Cloud
{
    public class Equipment
    {
        public readonly int index;
        public readonly string name;
        public readonly string iconPath;
        public readonly int quality;
        public readonly int salePrice;
        public readonly int part;
        public readonly string descreption;
        public readonly int level;
        public readonly int atk = 0;
        public readonly int hp = 0;
        public readonly int passive;
        public readonly string passiveSkillDescription;
        public readonly string skillMould;
        public readonly int setType;
        public readonly string remark;
        public readonly string setSkillDescreption1;
        public readonly string setSkillDescreption2;

        public int setNum = 0;

        private int mouldAtk;
        private int mouldHp;

        static Dictionary <string,int> kp;
        static Dictionary <string,int> kq;

        /// <summary>
        /// Parallel lists: entry k of passiveSkill runs the data in entry k of passiveSkillStruct.
        /// They hold no entries, one entry (the item's own passive), or three (that passive plus
        /// both set skills).
        /// </summary>
        public List<PassiveSkillExecute> passiveSkill = new List<PassiveSkillExecute>();
        public List<PassiveSkillStruct> passiveSkillStruct = new List<PassiveSkillStruct>();


        /// <summary>
        /// Creates the item at the level in ConfigInterface.currLevel. Apart from where the level
        /// comes from, it matches the overload that takes an explicit level.
        /// </summary>
        public Equipment(EquipmentStruct ea)
        {
            passiveSkill.Clear();
            passiveSkillStruct.Clear();

            // The shared tables are loaded on first use so that the indexed lookups below have
            // rows to read.
            if (OpenDatabase.EquipmentMouldData.Count == 0)
                OpenDatabase.OpenEquipmentMould();

            if (OpenDatabase.PassiveSkillData.Count == 0)
                OpenDatabase.OpenPassiveSkillDatabase();

            index = System.Convert.ToInt32(ea.index);
            name = ea.name;
            iconPath = ea.iconPath;
            quality = System.Convert.ToInt32(ea.quality);
            salePrice = System.Convert.ToInt32(ea.salePrice);
            part = System.Convert.ToInt32(ea.part);
            descreption = ea.descreption;
            level = ConfigInterface.Instance.currLevel;
            setType = System.Convert.ToInt32(ea.setType);

            passive = System.Convert.ToInt32(ea.passive);
            passiveSkillDescription = ea.passiveSkillDescription;
            // Books get no passive, and a passive id of 0 means none. Ids are 1-based, so passive
            // 5 reads PassiveSkillData[4].
            if (part != (int)CharacterPart.Book && passive != 0)
            {
                PassiveSkillStruct ps = OpenDatabase.PassiveSkillData[passive - 1];
                passiveSkillStruct.Add(ps);
                PassiveSkillExecute pe = new PassiveSkillExecute(System.Convert.ToInt32(ps.value), System.Convert.ToInt32(ps.effect));
                passiveSkill.Add(pe);
                // Set skills are only read when the item also has its own passive. setSkill1 and
                // setSkill2 are 1-based ids, like passive.
                if (setType != 0)
                {
                    ps = OpenDatabase.PassiveSkillData[System.Convert.ToInt32(ea.setSkill1) - 1];
                    passiveSkillStruct.Add(ps);
                    pe = new PassiveSkillExecute(System.Convert.ToInt32(ps.value), System.Convert.ToInt32(ps.effect));
                    passiveSkill.Add(pe);
                    ps = OpenDatabase.PassiveSkillData[System.Convert.ToInt32(ea.setSkill2) - 1];
                    passiveSkillStruct.Add(ps);
                    pe = new PassiveSkillExecute(System.Convert.ToInt32(ps.value), System.Convert.ToInt32(ps.effect));
                    passiveSkill.Add(pe);
                }

            }



            skillMould = ea.skillMould;
            remark = ea.remark;
            setSkillDescreption1 = ea.setSkillDescreption1;
            setSkillDescreption2 = ea.setSkillDescreption2;
            // The mould row is chosen by level and is 1-based: level 1 reads
            // EquipmentMouldData[0].
            mouldAtk = System.Convert.ToInt32(OpenDatabase.EquipmentMouldData[level - 1].atk);
            mouldHp = System.Convert.ToInt32(OpenDatabase.EquipmentMouldData[level - 1].hp);
            // atk = atkParament × mould atk + constArgument, truncated to int. Example:
            // atkParament "1.5", mould atk 40 and constArgument "3" give 63. InvariantCulture
            // makes "1.5" parse with a dot under any system locale. The same constArgument is also
            // added to hp below.
            atk = (int)(System.Convert.ToSingle(ea.atkParament, System.Globalization.CultureInfo.InvariantCulture) * mouldAtk + System.Convert.ToSingle(ea.constArgument, System.Globalization.CultureInfo.InvariantCulture));
            hp = (int)(System.Convert.ToSingle(ea.hpParament, System.Globalization.CultureInfo.InvariantCulture) * mouldHp + System.Convert.ToSingle(ea.constArgument, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Same as the other constructor, but the level comes from lv. lv must be at least 1 and
        /// within the mould table for the row lookups below.
        /// </summary>
        public Equipment(EquipmentStruct ea, int lv)
        {
            passiveSkill.Clear();
            passiveSkillStruct.Clear();

            if (OpenDatabase.EquipmentMouldData.Count == 0)
                OpenDatabase.OpenEquipmentMould();

            if (OpenDatabase.PassiveSkillData.Count == 0)
                OpenDatabase.OpenPassiveSkillDatabase();

            index = System.Convert.ToInt32(ea.index);
            name = ea.name;
            iconPath = ea.iconPath;
            quality = System.Convert.ToInt32(ea.quality);
            salePrice = System.Convert.ToInt32(ea.salePrice);
            part = System.Convert.ToInt32(ea.part);
            descreption = ea.descreption;
            level = lv;
            setType = System.Convert.ToInt32(ea.setType);

            passive = System.Convert.ToInt32(ea.passive);
            passiveSkillDescription = ea.passiveSkillDescription;
            if (part != (int)CharacterPart.Book && passive != 0)
            {
                PassiveSkillStruct ps = OpenDatabase.PassiveSkillData[passive - 1];
                passiveSkillStruct.Add(ps);
                PassiveSkillExecute pe = new PassiveSkillExecute(System.Convert.ToInt32(ps.value), System.Convert.ToInt32(ps.effect));
                passiveSkill.Add(pe);
                if (setType != 0)
                {
                    ps = OpenDatabase.PassiveSkillData[System.Convert.ToInt32(ea.setSkill1) - 1];
                    passiveSkillStruct.Add(ps);
                    pe = new PassiveSkillExecute(System.Convert.ToInt32(ps.value), System.Convert.ToInt32(ps.effect));
                    passiveSkill.Add(pe);
                    ps = OpenDatabase.PassiveSkillData[System.Convert.ToInt32(ea.setSkill2) - 1];
                    passiveSkillStruct.Add(ps);
                    pe = new PassiveSkillExecute(System.Convert.ToInt32(ps.value), System.Convert.ToInt32(ps.effect));
                    passiveSkill.Add(pe);
                }

            }


            skillMould = ea.skillMould;
            remark = ea.remark;
            setSkillDescreption1 = ea.setSkillDescreption1;
            setSkillDescreption2 = ea.setSkillDescreption2;
            mouldAtk = System.Convert.ToInt32(OpenDatabase.EquipmentMouldData[level - 1].atk);
            mouldHp = System.Convert.ToInt32(OpenDatabase.EquipmentMouldData[level - 1].hp);
            atk = (int)(System.Convert.ToSingle(ea.atkParament, System.Globalization.CultureInfo.InvariantCulture) * mouldAtk + System.Convert.ToSingle(ea.constArgument, System.Globalization.CultureInfo.InvariantCulture));
            hp = (int)(System.Convert.ToSingle(ea.hpParament, System.Globalization.CultureInfo.InvariantCulture) * mouldHp + System.Convert.ToSingle(ea.constArgument, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Counts how many of the player's first four equipment slots share this item's setType and
        /// stores the result in setNum. When called after this item is placed in its slot, the
        /// count includes the item itself. If the lookup yields no CharacterPlayer, setNum stays 0.
        /// </summary>
        public void GetSetNumber()
        {
            setNum = 0;
            CharacterPlayer cp = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            for (int i = 0; i < 4; i++)
            {
                if (cp != null && cp.Equipments[i].setType == setType)
                {
                    setNum++;
                }
            }
        }

        /// <summary>
        /// Subscribes only the item's own passive (entry 0) to the PassiveSkill event chosen by its
        /// condition code. The set skills at entries 1 and 2 are not hooked here. The handler is
        /// the PassiveSkillExecute method named by methodNames[effect - 1], so effect 1 binds
        /// methodNames[0]. passiveSkill must be non-empty; the callers ensure this with the same
        /// Book and passive check the constructor uses.
        /// </summary>
        public void PassiveSkillListener()
        {

            var pMethod = passiveSkill[0].GetType().GetMethod(PassiveSkillExecute.methodNames[(System.Convert.ToInt32(passiveSkillStruct[0].effect)) - 1]);

            // Condition codes "1" to "8" map to the eight PassiveSkill events in declaration
            // order. Any other code subscribes nothing.
            switch (passiveSkillStruct[0].condition)
            {
                case "1":
                    PassiveSkill.Instance.SixDiceEvent += (PassiveSkill.SixDiceDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.SixDiceDelegate), passiveSkill[0], pMethod);
                    break;

                case "2":
                    PassiveSkill.Instance.TenDiceEvent += (PassiveSkill.TenDiceDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.TenDiceDelegate), passiveSkill[0], pMethod);
                    break;

                case "3":
                    PassiveSkill.Instance.TwentyDiceEvent += (PassiveSkill.TwentyDiceDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.TwentyDiceDelegate), passiveSkill[0], pMethod);
                    break;

                case "4":
                    PassiveSkill.Instance.HalfHPEvent += (PassiveSkill.HalfHPDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.HalfHPDelegate), passiveSkill[0], pMethod);
                    break;

                case "5":
                    PassiveSkill.Instance.SameDiceEvent += (PassiveSkill.SameDiceDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.SameDiceDelegate), passiveSkill[0], pMethod);
                    break;

                case "6":
                    PassiveSkill.Instance.TieEvent += (PassiveSkill.TieDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.TieDelegate), passiveSkill[0], pMethod);
                    break;

                case "7":
                    PassiveSkill.Instance.LastLoseEvent += (PassiveSkill.LastLoseDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.LastLoseDelegate), passiveSkill[0], pMethod);
                    break;

                case "8":
                    PassiveSkill.Instance.LastWinEvent += (PassiveSkill.LastWinDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.LastWinDelegate), passiveSkill[0], pMethod);
                    break;
            }
        }

        /// <summary>
        /// Undoes PassiveSkillListener. A delegate built from the same target and method compares
        /// equal to the one added earlier, so -= removes that subscription even though a new
        /// delegate object is created here.
        /// </summary>
        public void CancelPassiveSkillListener()
        {

            var pMethod = passiveSkill[0].GetType().GetMethod(PassiveSkillExecute.methodNames[(System.Convert.ToInt32(passiveSkillStruct[0].effect)) - 1]);

            switch (passiveSkillStruct[0].condition)
            {
                case "1":
                    PassiveSkill.Instance.SixDiceEvent -= (PassiveSkill.SixDiceDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.SixDiceDelegate), passiveSkill[0], pMethod);
                    break;

                case "2":
                    PassiveSkill.Instance.TenDiceEvent -= (PassiveSkill.TenDiceDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.TenDiceDelegate), passiveSkill[0], pMethod);
                    break;

                case "3":
                    PassiveSkill.Instance.TwentyDiceEvent -= (PassiveSkill.TwentyDiceDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.TwentyDiceDelegate), passiveSkill[0], pMethod);
                    break;

                case "4":
                    PassiveSkill.Instance.HalfHPEvent -= (PassiveSkill.HalfHPDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.HalfHPDelegate), passiveSkill[0], pMethod);
                    break;

                case "5":
                    PassiveSkill.Instance.SameDiceEvent -= (PassiveSkill.SameDiceDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.SameDiceDelegate), passiveSkill[0], pMethod);
                    break;

                case "6":
                    PassiveSkill.Instance.TieEvent -= (PassiveSkill.TieDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.TieDelegate), passiveSkill[0], pMethod);
                    break;

                case "7":
                    PassiveSkill.Instance.LastLoseEvent -= (PassiveSkill.LastLoseDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.LastLoseDelegate), passiveSkill[0], pMethod);
                    break;

                case "8":
                    PassiveSkill.Instance.LastWinEvent -= (PassiveSkill.LastWinDelegate)System.Delegate.CreateDelegate(typeof(PassiveSkill.LastWinDelegate), passiveSkill[0], pMethod);
                    break;
            }
        }

        /// <summary>
        /// Puts the item in its slot, refreshes setNum, rebuilds skills for a Book and hooks the
        /// passive. It leaves Atk, Hp, CurrHP and PlayerPrefs untouched.
        /// </summary>
        public void EquipWithoutAttribute(CharacterPlayer cp)
        {
            cp.Equipments[part] = this;
            GetSetNumber();

            //修改技能
			if( part == (int)CharacterPart.Book  )
			{
				cp.SetSkills();
			}

            //被动


			if (part != (int)CharacterPart.Book && passive != 0)
            {
                PassiveSkillListener();

            }
        }

        /// <summary>
        /// part doubles as the index into cp.Equipments, so whatever was in that slot is
        /// overwritten by this item.
        /// </summary>
        public void Equip(CharacterPlayer cp)
        {
            cp.Equipments[part] = this;
            GetSetNumber();
            // Weapons and Books add to Atk; every other part adds to Hp.
            if (part == (int)CharacterPart.Weapon || part == (int)CharacterPart.Book)
            {
                cp.Attribute.Atk += atk;
            }
            else
            {
                cp.Attribute.Hp += hp;
            }

            // Keeps current HP within the maximum after the change.
            if (cp.CurrHP > cp.Attribute.Hp)
            {
                cp.CurrHP = cp.Attribute.Hp;
            }

            // Both stats are saved every time, whichever one changed.
            PlayerPrefs.SetInt("hp", cp.Attribute.Hp);
			PlayerPrefs.SetInt("atk", cp.Attribute.Atk);

            //修改技能
			if( part == (int)CharacterPart.Book  )
			{
				cp.SetSkills();
			}

            //被动
            if (part != (int)CharacterPart.Book && passive != 0)
            {
                PassiveSkillListener();

            }
        }

        /// <summary>
        /// Reverses Equip's stat change, saves both stats and unhooks the passive. The slot in
        /// cp.Equipments, setNum and CurrHP are left as they are.
        /// </summary>
        public void Disarm(CharacterPlayer cp)
        {
            
            if (part == (int)CharacterPart.Weapon || part == (int)CharacterPart.Book)
            {
                cp.Attribute.Atk -= atk;
            }
            else
            {
                cp.Attribute.Hp -= hp;
            }

            PlayerPrefs.SetInt("hp", cp.Attribute.Hp);
			PlayerPrefs.SetInt("atk", cp.Attribute.Atk);

            //被动

            if (part != (int)CharacterPart.Book && passive != 0)
            {
                CancelPassiveSkillListener();

            }
        }
    }
}
