/*
 * Prepares the main maze scene on each entry. It creates MainManager and ConversationManager,
 * opens the main window, and points the Click handler on GameApp at the scene camera. It then
 * applies boss and restart state, turns camera control and clicking back on, checks the player's
 * HP, starts the maze conversation and closes the fight window. Restart rolls the player back and
 * reloads this scene. On exit all windows are closed.
 */
using Cloud;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
    public class MainScene : Scene
    {
        protected override void OnSceneInit()
        {
            // 创建管理器
            MonoSingleton<MainManager>.GetSingleton();
            MonoSingleton<ConversationManager>.GetSingleton();

            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.MainWindow);

            //  初始化 name = Camera 游戏相机
            Cloud.Click touch = GameObject.Find ("GameApp").GetComponent<Cloud.Click>();
            // Click.Update does nothing until this camera is set.
            touch.camera = GameObject.Find("Camera").GetComponent<Camera>();

            // 根据不同状态初始化场景
            if (MonoSingleton<MainManager>.Instance.isBoss == "1"
                && !MonoSingleton<MainManager>.Instance.restart)
            {
                //  打赢boss
                MonoSingleton<MainManager>.Instance.mazeIndex ++;
            }

            // If isBoss is "1" and restart is false, mazeIndex goes up and MainManager is
            // reinitialised. If restart is true, MainManager is reinitialised without moving
            // mazeIndex. If isBoss is "0" and restart is false, both steps are skipped.
            if (MonoSingleton<MainManager>.Instance.isBoss == "1"
                || MonoSingleton<MainManager>.Instance.restart)
            {
                PlayerPrefs.SetInt("reload", 0);
                MonoSingleton<MainManager>.Instance.Initialize();
            }

            // Reset here so a later entry does not treat this one as coming after a boss fight.
            MonoSingleton<MainManager>.Instance.isBoss = "0";
            if (GameObject.Find("Camera").GetComponent<CameraController>())
                GameObject.Find("Camera").GetComponent<CameraController>().enabled = true;
            
            if (GameObject.Find("GameApp"))     //  因角色死亡调用存档会回到这里 要重新让点击管理器enable
                GameObject.Find("GameApp").GetComponent<Cloud.Click>().enabled = true;

            //  Player 被杀死Android后重生
            SetPlayerCurHpForKillAppReBorn();

            //  触发剧情，当剧情结束会触发战斗
            MonoSingleton<ConversationManager>.Instance.StartMaze();

            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.FightWindow, false);

            if (MazeConfig.CurrMaze != null)
            {
                MonoSingleton<MainManager>.Instance.ShowBackground();
            }
        }

        private void SetPlayerCurHpForKillAppReBorn ()
        {
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            // This runs only for a player who was found with zero or negative HP; the main window
            // is swapped for the game-over window.
            if (player != null && player.CurrHP <= 0)
            {
                MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.MainWindow, false);
                MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.GameOverWindow);
                //  复活前不能点击迷宫、拖动相机
                MonoSingleton<MainManager>.Instance.CloseClick();
            }
        }

        private void Restart()
        {
            //  中断boss战斗 进度退回到上一关的boss
            MonoSingleton<MainManager>.Instance.restart = true;

            //  修改玩家属性
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            // Equipment is taken off before hp, atk and anger are reset to role data values, and
            // put back on afterwards.
            player.DisarmAllEquipment();
            player.Attribute.Hp = Convert.ToInt32(OpenDatabase.RoleAttributeData.hp);
            player.Attribute.Atk = Convert.ToInt32(OpenDatabase.RoleAttributeData.atk);
            player.Attribute.Anger = 0;
            player.EquipAllEquipment();

            // Revived HP is a third of max by integer division: Hp 100 gives 33.
            player.CurrHP = player.Attribute.Hp / 3;

            Debug.Log("*** 复活后血量：" + player.CurrHP);

            // Moves mazeIndex back by mazeID - 1: with mazeID "3" and mazeIndex 10, it becomes 8.
            MonoSingleton<MainManager>.Instance.mazeIndex -= Convert.ToInt32(MonoSingleton<MainManager>.Instance.MazeAttribute.mazeID) - 1;

            // Reloading Main runs OnSceneInit again, where restart being true leads to Initialize.
            MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.Main.ToString());
        }

        IEnumerator IDelay()
        {
            // After a 0.1 s wait it repeats part of the init. Here MainManager is reinitialised
            // only when isBoss is "1", and mazeIndex is not raised.
            yield return new WaitForSeconds(0.1f);

            // 创建管理器
            MonoSingleton<MainManager>.GetSingleton();

            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.MainWindow);

            //  初始化 name = Camera 游戏相机
            Cloud.Click touch = GameObject.Find ("GameApp").GetComponent<Cloud.Click>();
            touch.camera = GameObject.Find ("Camera").GetComponent<Camera>();

            // 根据不同状态初始化场景
            if (MonoSingleton<MainManager>.Instance.isBoss == "1")
            {
                MonoSingleton<MainManager>.Instance.Initialize();
            }

            MonoSingleton<MainManager>.Instance.isBoss = "0";
            if (GameObject.Find("Camera").GetComponent<CameraController>())
                GameObject.Find("Camera").GetComponent<CameraController>().enabled = true;

            if (GameObject.Find("GameApp"))
                GameObject.Find("GameApp").GetComponent<Cloud.Click>().enabled = true;

            //  触发剧情，当剧情结束会触发战斗
            MonoSingleton<ConversationManager>.Instance.StartMaze();
        }

        protected override void OnSceneExit()
        {
            //  释放所有窗口
            MonoSingleton<WindowManager>.Instance.CloseAllWindow();

            base.OnSceneExit();
        }
    }
}
