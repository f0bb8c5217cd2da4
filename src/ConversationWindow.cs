/*
 * Displays one line of a two-character conversation at a time, reading entries from
 * Cloud.OpenDatabase.ConversationData at the index held by ConversationManager. Awake caches the
 * portrait, name and text widgets and routes clicks on the window to NextText, and each enable
 * redraws the current entry. On a click, the current state picks which ConversationManager query
 * decides whether to redraw or to close the window through MainManager and WindowManager. Portrait
 * sprites are loaded from Resources once per path and reused afterwards.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Excel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class ConversationWindow : Valmevia.Window
{
    /// <summary>
    /// Selects the branch in NextText: 1, 2 and 3 each map to a different manager query, and any
    /// other value makes clicks do nothing.
    /// </summary>
    public int state;

    private Image left;
    private Image right;
    private Text speakNameL;
    private Text speakNameR;

    private Text text;

    private string condition;
    private string value;

    private Dictionary<string, Sprite> PathDic = new Dictionary<string, Sprite>();

    private void Awake()
    {
        // Only the first window to wake registers itself; a later instance leaves the existing
        // reference in place.
        if (Valmevia.MonoSingleton<Valmevia.ConversationManager>.Instance.conversationWindow == null)
        {
            Valmevia.MonoSingleton<Valmevia.ConversationManager>.Instance.conversationWindow = this;
        }

        // These child paths must exist under this object, otherwise Find returns null and the
        // GetComponent call throws.
        left = transform.Find("Left").GetComponent<Image>();
        right = transform.Find("Right").GetComponent<Image>();
        speakNameL = transform.Find("Bottom/SpeakerNameL").GetComponent<Text>();
        speakNameR = transform.Find("Bottom/SpeakerNameR").GetComponent<Text>();
        text = transform.Find("Bottom/Text").GetComponent<Text>();

        Valmevia.EventTriggerListener.Get(gameObject).onClick = NextText;
    }

    private void OnEnable()
    {
        ShowCurrText(null);
    }

    public void ShowCurrText(GameObject go)
    {
        // The database is loaded lazily the first time it is found empty.
        if (Cloud.OpenDatabase.ConversationData.Count == 0)
        {
            Cloud.OpenDatabase.OpenConversationDatabase();
        }

        // An index past the end returns early and leaves the previous text and portraits on
        // screen.
        if (Valmevia.MonoSingleton<Valmevia.ConversationManager>.Instance.currConversationIndex >= Cloud.OpenDatabase.ConversationData.Count)
        {
            return;
        }
    
        var data = Cloud.OpenDatabase.ConversationData[Valmevia.MonoSingleton<Valmevia.ConversationManager>.Instance.currConversationIndex];
        text.text = data.text;
        left.sprite = GetSprite(data.left);
        right.sprite = GetSprite(data.right);

        // Position "r" marks the right portrait as the speaker; any other value, including null,
        // treats the left as the speaker. The speaking side keeps full colour and the other is
        // dimmed to RGB 0.5 with alpha 1.
        if (data.position == "r")
        {
            speakNameL.text = string.Empty;
            speakNameR.text = data.speakerName;
            left.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            right.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            speakNameR.text = string.Empty;
            speakNameL.text = data.speakerName;
            right.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            left.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    private void NextText(GameObject go)
    {
		switch (state)
		{
			// When the query returns true the entry at the manager's current index is redrawn;
			// false closes the window.
			case 1:
                if (Valmevia.MonoSingleton<Valmevia.ConversationManager>.Instance.FindMaze())
                {
                    ShowCurrText(null);
                }
                else
                {
                    Debug.Log("*** CloseConversasionWindow *** 1");
                    CloseConversasionWindow();
                }
                break;
			case 2:
                if (Valmevia.MonoSingleton<Valmevia.ConversationManager>.Instance.FindKillMonster())
                {
                    ShowCurrText(null);
                }
                else
                {
                    CloseConversasionWindow();
                }
                break;
			case 3:
                if (Valmevia.MonoSingleton<Valmevia.ConversationManager>.Instance.FindBossDie())
                {
                    ShowCurrText(null);
                }
                else
                {
					CloseConversasionWindow();
                }
                break;
		}
    }
	
	private void CloseConversasionWindow()
	{
		Valmevia.MonoSingleton<Valmevia.MainManager>.Instance.OpenClick();
		Valmevia.MonoSingleton<Valmevia.WindowManager>.Instance.CloseWindow(Valmevia.WindowID.ConversationWindow, false);
	}

    private Sprite GetSprite(string path)
    {
        Sprite sprite;
        // The result is cached even when Resources.Load finds nothing, so a missing path stays
        // null without reloading; a null path makes the dictionary lookup throw.
        if (!PathDic.TryGetValue(path, out sprite))
        {
            sprite = Resources.Load("Art/Conversation/role/" + path, typeof (Sprite)) as Sprite;
            PathDic.Add(path, sprite);
        }
        return sprite;
    }
}
