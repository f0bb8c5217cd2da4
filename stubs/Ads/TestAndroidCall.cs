// Stand-in for TestAndroidCall, the game's bridge to the Android ad SDK (not available here): it shows no ad and grants nothing.
using UnityEngine;

public class TestAndroidCall
{
    private static TestAndroidCall instance;

    public static TestAndroidCall GetInstance()
    {
        return instance ?? (instance = new TestAndroidCall());
    }

    /// <summary>Would show a rewarded video; here no ad is shown and no reward follows.</summary>
    public void OnShow_AD_RE_AAA()
    {
        Debug.Log("TestAndroidCall.OnShow_AD_RE_AAA: no ad SDK here, no ad shown, nothing granted");
    }
}
