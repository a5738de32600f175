/*
 * Serializable struct grouping seven integer counters, such as goals, steals and score.
 */
using System;

[Serializable]
public struct GamePlayerData
{
    public int bonus;
    public int goal;
    public int steal;
    public int score;
    public int stun;
    public int explosed;
    public int goalSerie;
}
