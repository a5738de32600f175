using UnityEngine;

/// <summary>
/// Breakable bonus box; each slap that reaches it takes one hit point.
/// </summary>
public class BonusContainer : MonoBehaviour
{
    public int hp;
}
