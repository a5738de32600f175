/*
 * Serializable struct of integer action counters plus one accumulated float time.
 */
using System;
using UnityEngine;

[Serializable]
public struct CareerData
{
    public int slapPlayer;
    public int slapChicken;
    public int dashOnPlayer;
    public int goal;
    public int ejected;
    public int stunPlayerWithChicken;
    public float timeWithChicken;
}
