namespace Valmevia
{
    /// <summary>
    /// 窗体ID：名字即 Resources/UI/Window/ 下的预制体名。
    /// </summary>
    public enum WindowID
    {
        LogoWindow,
        LoginWindow,
        LoadingWindow,
        StartWindow,
        MainWindow,
        FightWindow,
        GameOverWindow,
        BonusWindow,
        StoreWindow,
        RechargeWindow,
        EquipmentWindow,
        BagWindow,
        ConversationWindow,
    }

    /// <summary>
    /// 场景ID：名字即场景名；GsNone 表示没有场景。
    /// </summary>
    public enum SceneId
    {
        GsNone,
        GameApp,
        Start,
        Loading,
        Main,
        Fight,
        GameOver,
        Logo,
        Login,
    }

    /// <summary>
    /// 战斗阶段：BeforeFighting → MonsterRoll → PlayerRoll。
    /// </summary>
    public enum FightStat
    {
        None,
        BeforeFighting,
        MonsterRoll,
        PlayerRoll,
    }

    /// <summary>
    /// 名字即 Resources/UI/Res/ 下的 SpriteMap 预制体名。
    /// </summary>
    public enum SpriteType
    {
        DiceIcon,
    }

    /// <summary>
    /// 伤害飘字的动画状态名。
    /// </summary>
    public enum UIHurtState
    {
        Left,
        Right,
    }

    /// <summary>
    /// 角色动画的触发器名和状态名。
    /// </summary>
    public enum EntityAnimation
    {
        Stand,
        Attack,
        Strike,
        Victory,
        Roll,
        Rotate,
    }

    /// <summary>
    /// 由主键个数直接转换而来。
    /// </summary>
    public enum PrimaryKeyType
    {
        NoPrimaryKey = 0,
        SinglePrimaryKey = 1,
        DoublePrimaryKey = 2,
    }

    /// <summary>
    /// 复活方式。
    /// </summary>
    public enum BornMode
    {
        USEDIAMOND,
        WATCHAD,
    }

    /// <summary>
    /// 移动特效的动画状态名（没有地方用到具体的值）。
    /// </summary>
    public enum MoveEffectType
    {
    }

    /// <summary>
    /// 装备部位，与 Equipment.part 和 equipments 的下标一致。
    /// </summary>
    public enum CharacterPart
    {
        Weapon = 0,
        Head = 1,
        Body = 2,
        Book = 3,
    }
}
