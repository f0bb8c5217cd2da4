/// <summary>
/// 技能：名字即全局技能类名，数值即数据和资源里的技能id（0 表示没有技能）。
/// </summary>
public enum skillEnum
{
    /// <summary>
    /// Ids run from 1 to 11 with no gaps, so casting 0 yields no named member.
    /// </summary>
    Fire = 1,
    Thunder = 2,
    Ice = 3,
    Heal = 4,
    Absorb = 5,
    Defend = 6,
    Boost = 7,
    Cyclone = 8,
    Luck = 9,
    Reflect = 10,
    Shield = 11,
}
