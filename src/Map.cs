using UnityEngine;

/// <summary>
/// Scene landmarks of the stadium: each side's spawn points, camp and cage, the board, the chicken
/// spawn point, and the two reference points Pc1 and Pc2 whose distance scales the player markers.
/// </summary>
public class Map : MonoBehaviour
{
    public MapTeam blue;
    public MapTeam red;
    public GameObject board;
    public Transform chickenPos;
    public GameObject Pc1;
    public GameObject Pc2;
}
