using UnityEngine;

/// <summary>
/// Scoreboard of the stadium; meteoreufActive is raised by a character whose meteorite bonus
/// triggers.
/// </summary>
public class Board : MonoBehaviour
{
    public bool meteoreufActive;
}
