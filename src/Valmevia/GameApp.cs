/*
 * Boots and shuts down the game. StartGame preloads resources and opens every data table before
 * ModuleCenter, the skill and maze XML configs and the switch to the Start scene. Code that later
 * reads OpenDatabase, such as the character constructors, therefore finds its tables filled.
 * ExitGame uninitializes the modules and flushes PlayerPrefs before the base shutdown.
 */
using Cloud;
using UnityEngine;

namespace Valmevia
{
public class AppConst {
    public const int kRollNum = 5;
}

public class GameApp : GameFrame {

    public override void StartGame()
    {
        Debug.Log("GameStart");
        PreLoadResources.LoadAllResources();
        OpenDatabase.OpenEquipmentMould();
        OpenDatabase.OpenEquipmentDatabase();
        OpenDatabase.OpenRoleAttribute();
        OpenDatabase.OpenMonsterDatabase();
        OpenDatabase.OpenMonsterMould();
        OpenDatabase.OpenDropDatabase();
        OpenDatabase.OpenPassiveSkillDatabase();
        OpenDatabase.OpenConversationDatabase();
        ModuleCenter.Initialize();
        //技能配置
        SkillConfig.LoadXml();
        //玩家路径配置
        MazeConfig.LoadXml();
        MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.Start.ToString());
    }

    /// <summary>
    /// Opens the equipment and bag windows and immediately closes each with false as the second
    /// argument.
    /// </summary>
    private void LoadWindow() {
       
        MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.EquipmentWindow);
        MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.EquipmentWindow, false);
        MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.BagWindow);
        MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.BagWindow, false);
        
    }

    public override void ExitGame()
    {
        Debuger.Log("ExieGame");

        ModuleCenter.Uninitialize();
        // Flushes PlayerPrefs writes that did not save themselves, such as the items setter.
        PlayerPrefs.Save();
        base.ExitGame();
    }

    public void OnApplicationQuit()
    {
        ExitGame();
    }
}
}
