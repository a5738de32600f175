/*
 * Drives a computer-controlled player. Start caches the match map and clears the shot-loading
 * state. Each MoveCharacter call then either lets a hit reaction play out, waits while a tackle or
 * attack runs, or advances the state machine by one tick. InitStateMachine binds the machine to
 * the current character, and ChangeCharacter rebinds it after myCharacter changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIPlayer : GenericPlayer
{
    private Map map;
    private StateMachineManager stateMachine = new StateMachineManager();
    void Start()
    {
        map = MatchManager.instance.map;
        currentLoadingTime = 0;
        isLoading = false;
    }
    public override void DoActions()
    {
    }

    public void InitStateMachine()
    {
        stateMachine.InitMachine(this, myCharacter);
    }
    
    public void ChangeCharacter()
    {
        stateMachine.SetCharacters(this, myCharacter);
    }

    public override void MoveCharacter()
    {
        // Characters without a navigation agent are skipped entirely.
        if (myCharacter.agent == null) return;
        Poule currentChicken = MatchManager.instance.currentChicken;
        myTeam.FindMyMates(myCharacter);
        
        List<Character> ennemisList = myTeam.ennemiTeam.myCharacters;
        
        
        // A hit character only runs its hit update, and no AI decision is made that frame.
        if (myCharacter.isHit)
        {
            myCharacter.HitUpdate();
            return;
        }
        if (myCharacter.isTacle || myCharacter.isAttack)
        {    
            return;
        }
        
        stateMachine.Update();
        
    }
}
