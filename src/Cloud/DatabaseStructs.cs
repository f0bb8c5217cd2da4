/*
 * Row types for the game's CSV tables, one struct per table, with each cell kept as raw text.
 * Numbers, flags and ids such as atk, isBoss or quality must be parsed by whatever code reads a
 * row.
 */
namespace Cloud
{
    // 表格行，字段按列的顺序，都是字符串。用值类型：List.Find 没找到时返回默认值，
    // 调用处直接读它的字段（例如 x.id == null）。

    /// <summary>
    /// 怪物表 Monster.csv 的一行。
    /// </summary>
    public struct MonsterStruct
    {
        /// <summary>
        /// index is the first field of every row type except RoleAttribute, which has no key column
        /// at all.
        /// </summary>
        public string index;
        public string id;
        public string name;
        public string model;
        public string atkPara1;
        public string atkPara2;
        public string hpPara1;
        public string hpPara2;
        public string skillMould;
        public string passiveSkill;
        public string isBoss;
    }

    /// <summary>
    /// 装备表 Equipment.csv 的一行。
    /// </summary>
    public struct EquipmentStruct
    {
        public string index;
        public string name;
        public string iconPath;
        public string quality;
        public string salePrice;
        public string part;
        public string descreption;
        public string atkParament;
        public string hpParament;
        public string constArgument;
        public string passive;
        public string passiveSkillDescription;
        public string skillMould;
        public string setType;
        public string remark;
        public string setSkill1;
        public string setSkillDescreption1;
        public string setSkill2;
        public string setSkillDescreption2;
    }

    /// <summary>
    /// 装备成长表 Equipmould.csv 的一行。
    /// </summary>
    public struct EquipmentMould
    {
        /// <summary>
        /// Has the same four columns as MonsterMould but is a separate type, so rows of the two
        /// tables cannot share one list or be passed in place of each other.
        /// </summary>
        public string index;
        public string level;
        public string atk;
        public string hp;
    }

    /// <summary>
    /// 怪物成长表 Monstermould.csv 的一行。
    /// </summary>
    public struct MonsterMould
    {
        public string index;
        public string level;
        public string atk;
        public string hp;
    }

    /// <summary>
    /// 掉落表 DropConfig.csv 的一行（区间列拆成 min/max）。
    /// </summary>
    public struct DropStruct
    {
        public string index;
        public string level;
        /// <summary>
        /// Each reward (atk, hp, diamond) gets a min, a max and a probability column, which makes
        /// nine columns after index and level.
        /// </summary>
        public string atkMinvalue;
        public string atkMaxvalue;
        public string atkProbability;
        public string hpMinvalue;
        public string hpMaxvalue;
        public string hpProbability;
        public string diamondMinvalue;
        public string diamondMaxvalue;
        public string diamondProbability;
    }

    /// <summary>
    /// 被动技能表 PassiveSkill.csv 的一行。
    /// </summary>
    public struct PassiveSkillStruct
    {
        public string index;
        public string condition;
        public string effect;
        public string value;
    }

    /// <summary>
    /// 剧情表 Conversation.csv 的一行。
    /// </summary>
    public struct ConversationStruct
    {
        public string index;
        public string mazeID;
        /// <summary>
        /// mazeID is text, like MazeAttribute.mazeID, so dialogue rows can be matched to a maze by
        /// plain string comparison.
        /// </summary>
        public string condition;
        public string value;
        public string position;
        public string left;
        public string right;
        public string speakerName;
        public string text;
    }

    /// <summary>
    /// 角色初始属性 RoleAttribute.csv 的第一行数据。
    /// </summary>
    public struct RoleAttribute
    {
        public string atk;
        public string hp;
        public string diamond;
        /// <summary>
        /// weapon, head, body and book are declared in CharacterPart's order, Weapon 0 through Book
        /// 3.
        /// </summary>
        public string weapon;
        public string head;
        public string body;
        public string book;
    }
}
