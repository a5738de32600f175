/*
 * Declares a component with one private, empty method.
 */
using UnityEngine;

public class MenuInputChecker : MonoBehaviour
{
    private void UILobbyInput()
    {

    }
}
