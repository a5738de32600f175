using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Match statistics of every player, keyed by player name; one lives in each Stade scene, so the
/// counters start again with each match.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager instance;

    /// <summary>
    /// GamePlayerData is a struct: read an entry, change it, then write it back.
    /// </summary>
    public Dictionary<string, GamePlayerData> gamePlayerDatas = new Dictionary<string, GamePlayerData>();

    private void Awake()
    {
        instance = this;
    }
}
