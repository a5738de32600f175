/*
 * Groups one team's map references: spawn transforms plus two single transforms.
 */
using System.Collections.Generic;
using UnityEngine;

public struct MapTeam
{
    public List<Transform> spawnPos;
    public Transform fondCamp;
    public Transform cage;
}
