/*
 * Global data types for a maze: MazeAttribute holds its level and asset names, MazeEvent its
 * content counts and Size its dimensions. In a default MazeEvent the events map is null until one
 * is assigned.
 */
using System.Collections.Generic;

/// <summary>
/// 迷宫属性，由 MazeConfig.GetMazeAtrribute 从配置里读出。
/// </summary>
public struct MazeAttribute
{
    public string mazeID;
    public string chapterID;
    public int level;
    public string background;
    public string fightBackground;
    public string platform;
    public string bossPlatform;
    public string bgm;
    public string battleBgm;
    public string BossBattleBgm;
    public string OneMorePrice;
}

/// <summary>
/// 迷宫事件：怪物id → 概率，以及 boss、宝箱、钻石、商店的数量。
/// </summary>
public struct MazeEvent
{
    public Dictionary<string, int> events;
    public int boss;
    public int box;
    public int diamond;
    public int shop;
}

/// <summary>
/// 迷宫尺寸。
/// </summary>
public struct Size
{
    public int width;
    public int length;
    public int number;
}
