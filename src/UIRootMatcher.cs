/*
 * Keeps the last awakened instance in a static reference and records its Canvas scale factor each
 * time it is enabled.
 */
using UnityEngine;

public class UIRootMatcher : MonoBehaviour {
    private static UIRootMatcher _instance = null;
    private static float origScaleFactor;
    public static UIRootMatcher GetInstance()
    {
        return _instance;
    }
    //Awake在OnEnabled之前调用
    void Awake()
    {
        _instance = this;
    }
    void OnEnable()
    {
        // The GameObject needs a Canvas component; without one the scaleFactor read throws.
        origScaleFactor = this.GetComponent<Canvas>().scaleFactor;
    }
    // Use this for initialization
    void Start () {
       
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void FixedUpdate()
    {
      
    }

    public void CanvasMatch(float rate)
    {
    }
}
