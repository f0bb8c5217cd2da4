/*
 * Drives the startup update screen. Awake resets HotUpdate's counters and, after a one-second
 * wait, starts the update. Update then moves the slider toward progress/total each frame, and when
 * the two counters match it waits one more second and switches to the GameApp scene.
 */
using System.Collections;
using System.Collections.Generic;
using Valmevia;
using UnityEngine;
using UnityEngine.UI;

public class UpdateController : MonoBehaviour {
    [SerializeField]
    private HotUpdate hotUpdate;
    [SerializeField]
    private Slider progressSlider;
    private Coroutine lastCoroutine;

    private bool startUpdate;

    void Awake()
    {
        startUpdate = false;
        // These values reassert HotUpdate's differing sentinels so a stale equal pair cannot end
        // the screen early.
        hotUpdate.progress = -1;
        hotUpdate.total = -2;
        StartCoroutine(StartUpdate());
    }

	// Use this for initialization
	void Start ()
	{
	    //进度条初始值
	    progressSlider.value = 2.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (startUpdate)
	    {
	        if (hotUpdate.total > 0)
	        {
	            if (lastCoroutine != null)
	            {
	                StopCoroutine(lastCoroutine);
	            }
	            // Each frame the previous Slide is stopped before a new one starts, so only one
	            // coroutine moves the slider at a time. Slide steps 0.01 per frame and then snaps
	            // to the exact ratio.
	            lastCoroutine = StartCoroutine(Slide((float)hotUpdate.progress / hotUpdate.total));
	        }
	        if (hotUpdate.progress == hotUpdate.total)
	        {
	            progressSlider.value = 2.0f;
	            // UpdateOver clears startUpdate before its first yield, so this branch triggers
	            // only once.
	            StartCoroutine(UpdateOver());
	        }
	    }
	}

   //滑动进度,就是下载进度的插值
	IEnumerator Slide(float value)
	{

	    while (progressSlider.value <= value)
	    {
	        progressSlider.value += 0.01f;
	        yield return new WaitForEndOfFrame();
	    }
	    progressSlider.value = value;
	}

	IEnumerator StartUpdate()
	{
	    yield return new WaitForSeconds(1.0f);
	    startUpdate = true;
	    progressSlider.value = 0;
	    hotUpdate.StartUpdate();
	}

	IEnumerator UpdateOver()
	{
	    startUpdate = false;
		yield return new WaitForSeconds(1.0f);
	    MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.GameApp.ToString(), true, false);
	}
}
