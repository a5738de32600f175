/*
 * Go only passes the call on to UiManager.instance.StartMatch.
 */
using UnityEngine;

public class StartTextScript : MonoBehaviour
{
    public void Go()
    {
        UiManager.instance.StartMatch();
    }
}
