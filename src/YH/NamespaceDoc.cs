namespace YH
{
    /// <summary>
    /// MainManager.cs imports it. The maze data types that would fit here (MazeAttribute, MazeEvent,
    /// Size) are global because MazeConfig.cs names them without imports; this only makes the
    /// namespace exist.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
