namespace DICE
{
    /// <summary>
    /// 骰子模块原来的命名空间。FightWindow.cs imports it, but every type that file uses is also
    /// used by files without the import, so they live in Valmevia; this only makes the namespace exist.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
