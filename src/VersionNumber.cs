/*
 * On Start, sets the attached Text to GameGlobals.Instance.VersionNumber.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionNumber : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Text label = GetComponent<Text>();
        label.text = GameGlobals.Instance.VersionNumber;
    }
}
