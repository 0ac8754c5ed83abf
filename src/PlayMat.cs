/*
 * Holds one seat's UI widgets, which BlackjackPlayer fills every frame and reads input from.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayMat : MonoBehaviour
{
    public Text playerName;
    public GameObject hand;

    public Text handVal;

    public Text chipVal;

    public Text instructions;

    public InputField inputField;
}
