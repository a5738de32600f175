/*
 * Enumerations shared across gameplay code, grouped in regions for match flow, teams, skins,
 * character types, cameras and screen fades.
 */
using System;
using UnityEngine;

#region GameManager
public enum MatchState
{ Initialisation, Travelling, Start, IsStarting, Playing, EndRound, Pause, End }

public enum Charactere
{ Ghost, Robot, Alien }

public enum CameraType
{ IntroFromSky, PanoramicEnviro, FocusOnBlue, FocusOnRed, OutroFromSky, GameCamera, VictoryCamera}

/// <summary>
/// Members carry explicit point values, so (int)ScoreData.Goal yields 100.
/// </summary>
public enum ScoreData
{Goal = 100, StealChicken = 40, StunPlayer = 15, Bonus = 5}

public enum MatchFormat
{OneVOne = 1, TwoVTwo = 2, ThreeVThree = 3}
#endregion

#region CharacterManager
public enum TeamColor
{Blue, Red, Nothing}

/// <summary>
/// Count is last, so (int)SkinType.Count gives 4, the number of skins before it.
/// </summary>
public enum SkinType
{ Default, Kawai, Space, Golden, Count }

public enum CharacterType
{Ghost, Robot, Alien, Random, TotalTypes}
#endregion

public enum FadeScreenTransition
{ FadeToBlack, FadeToClear, FadeToBlackThenClear }
