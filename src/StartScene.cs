/*
 * Plays a looping background track when the start scene begins, using the name saved under the
 * PlayerPrefs key bgm or a default track if none is saved. Then it opens the start window. On exit
 * it closes that window before the base exit runs.
 */
using UnityEngine;

public class StartScene : Valmevia.Scene //继承Scene有一些场景控制接口，这些借口由场景控制器自动回调
{
    protected override void OnSceneInit()
    {
        if (PlayerPrefs.HasKey("bgm"))
        {
            string bgm = PlayerPrefs.GetString("bgm");
            Valmevia.MonoSingleton<Valmevia.SoundManager>.Instance.PlayAudioLoop(bgm);
        }
        else
        {
            Valmevia.MonoSingleton<Valmevia.SoundManager>.Instance.PlayAudioLoop("BGM/mountain1");
        }

        Valmevia.MonoSingleton<Valmevia.WindowManager>.Instance.OpenWindow(Valmevia.WindowID.StartWindow);
    }

    protected override void OnSceneExit()//当场景退出时，关闭对应窗口
    {
        Valmevia.MonoSingleton<Valmevia.WindowManager>.Instance.CloseWindow(Valmevia.WindowID.StartWindow, false);
        base.OnSceneExit();
    }
}
