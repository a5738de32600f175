/*
 * Pairs a player index and team colour with an Input System gamepad.
 */
using UnityEngine.InputSystem;

public struct MatchPlayerStruct
{
    public int playerIndex;
    public TeamColor teamColor;
    public Gamepad playerGamepad;
}
