/*
 * Drives game startup and shutdown. StartGame initializes ModuleCenter, creates the player
 * character and then changes to the Fight scene. ExitGame uninitializes the modules before the
 * base class exit runs, and OnApplicationQuit only calls ExitGame.
 */
namespace Valmevia
{
    public class GameApp2 : GameFrame
    {
        /// <summary>
        /// 游戏启动
        /// </summary>
        public override void StartGame()
        {
            Debuger.Log("GameStart");
            ModuleCenter.Initialize();
            
            // 战斗模块
            MonoSingleton<EntityManager>.Instance.CreateCharacterPlayer();
            MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.Fight.ToString(), true, false);
            
        }
        /// <summary>
        /// 退出游戏
        /// </summary>
        public override void ExitGame()
        {
            Debuger.Log("ExieGame");
            
            ModuleCenter.Uninitialize();
            base.ExitGame();
        }
        public void OnApplicationQuit()
        {
            ExitGame();
        }
    }
}
