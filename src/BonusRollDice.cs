using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Its Start and Update methods have empty bodies.
/// </summary>
public class BonusRollDice : MonoBehaviour
{

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
