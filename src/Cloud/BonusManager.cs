/*
 * An empty MonoBehaviour in the Cloud namespace with no members or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cloud
{
    public class BonusManager : MonoBehaviour
    {  
    }
}
