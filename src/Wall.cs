using UnityEngine;

/// <summary>
/// Holds no logic; WallDetection looks for it to forbid dropping the chicken against a wall.
/// </summary>
public class Wall : MonoBehaviour
{
}
