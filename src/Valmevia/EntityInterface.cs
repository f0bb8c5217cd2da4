/*
 * Holds only the constant entity id reserved for the player.
 */
namespace Valmevia
{
    public static class EntityInterface
    {
        /// <summary>
        /// 玩家实体id；其它地方直接写 1。
        /// </summary>
        public const int playerID = 1;
    }
}
