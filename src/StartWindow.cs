/*
 * Runs the title screen. Its start button stops the child particle system and loads the Main scene
 * after a half-second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Valmevia;

public class StartWindow : Window {

    private Button start;
    private ParticleSystem particleSystem;
    // Use this for initialization
    void Awake () {
        particleSystem = GetComponentInChildren<ParticleSystem>();
        start = GetComponentInChildren<Button>();
        start.onClick.AddListener(()=> {
            StartGame();
        });
    }
	
    void StartGame()
    {
        // Clicks are ignored while a maze is loading.
        if (MazeConfig.isLoading)
            return;

        // Removing the listeners makes the button one-shot, so repeated taps cannot queue more
        // scene loads.
        start.onClick.RemoveAllListeners();
        particleSystem.Stop();
        StartCoroutine(IStartGame());
    }

    IEnumerator IStartGame()
    {
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.Main.ToString(), true, false);
    }
}
