/*
 * Sets up a fight when the scene opens. It turns off UI input, opens the fight window, picks the
 * normal or boss battle music, rebuilds each entity's view and dice, records each entity's
 * starting attack, and passes the player and monster to FightManager. One second later IStartFight
 * sets the fight state to BeforeFighting and turns input back on, so no click reaches the fight
 * before then. On exit it saves PlayerPrefs and releases both views.
 */
using Cloud;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
    public class FightScene : Scene
    {
        protected override void OnSceneInit()
        {
            //  进入场景后不能点击
            MonoSingleton<WindowManager>.Instance.EventSystem.enabled = false;
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.FightWindow);
            MonoSingleton<MainManager>.Instance.StopBGM();

            // isBoss is a string flag: "0" picks the maze's regular battle music, and any other
            // value picks the boss track.
            if (MonoSingleton<MainManager>.Instance.isBoss == "0")
                MonoSingleton<SoundManager>.Instance.PlayAudioLoop(MonoSingleton<MainManager>.Instance.MazeAttribute.battleBgm);
            else
                MonoSingleton<SoundManager>.Instance.PlayAudioLoop(MonoSingleton<MainManager>.Instance.MazeAttribute.BossBattleBgm);

            // 初始化player战斗数据
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            // Each entity is set up only if found, but SetFightCharacter is still called with both
            // lookups, even when one of them is null.
            if (player != null)
            {
                player.CreateView();
                player.ClearUseDice();
                player.FillDice();
            }

            // 初始化monster战斗数据
            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
            if (monster != null)
            {
                monster.CreateView();
                monster.ClearUseDice();
                monster.FillDice();
            }

            //记录 战斗开始前角色的 atk
            if (player != null)
                MonoSingleton<FightManager>.Instance.initPlayerAtk = player.Attribute.Atk;
            if (monster != null)
                MonoSingleton<FightManager>.Instance.initMonsterAtk = monster.Attribute.Atk;

            MonoSingleton<FightManager>.Instance.SetFightCharacter(player, monster);

            MonoSingleton<FightManager>.Instance.isLoading = false;

            MonoSingleton<FightManager>.Instance.ShowFightBackground();     // 打开背景画面
            MonoSingleton<FightManager>.Instance.InitFreshConsume();    // 初始化骰子刷新次数

            // fightWindow may be null at this point; the vs object is hidden only when the window
            // exists.
            if (MonoSingleton<FightManager>.Instance.fightWindow != null)
                MonoSingleton<FightManager>.Instance.fightWindow.vs.SetActive(false);

            StartCoroutine(IStartFight());
        }

        private IEnumerator IStartFight()
        {
            // The EventSystem stays off during this wait because OnSceneInit disabled it.
            yield return new WaitForSeconds(1f);        //  延迟几秒 开始检测是否可以开始战斗阶段
            MonoSingleton<FightManager>.Instance.FightStat = FightStat.BeforeFighting;

            // 让场景可以点击
            MonoSingleton<WindowManager>.Instance.EventSystem.enabled = true;
        }

        protected override void OnSceneExit()
        {
            PlayerPrefs.Save();
            // 场景销毁
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
                player.ReleaseView();

            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
            if (monster != null)
                monster.ReleaseView();
            
            base.OnSceneExit();
        }
    }
}
