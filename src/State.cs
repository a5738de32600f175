/*
 * Base for every leaf behaviour. Each one receives its parent super state on start, update and
 * quit, and reads the character, player and chicken injected through InitMachine.
 */
using UnityEngine;

public abstract class State
{
    public Character _character;
    protected AIPlayer _player;
    protected Poule _chicken;

    public abstract void OnStart(SuperState superState);

    public abstract void Update(SuperState superState);
    
    public abstract void OnQuit(SuperState superState);

    public void InitMachine(Character c, AIPlayer p, Poule chicken)
    {
        _character = c;
        _player = p;
        _chicken = chicken;
    }
}
