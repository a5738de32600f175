/*
 * Human player that turns Input System callbacks into actions on its current character. The
 * callbacks store movement, start or release a charged shot, slap, pass, dash, switch character or
 * use a bonus, and most of them ignore input unless the match is Playing. The team calls
 * MoveCharacter and DoActions for each player; these apply the stored movement or the hit state
 * and handle debug keys that equip bonuses. Pausing shows the UI pause screen and raises the
 * static OnPaused event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class Human : GenericPlayer
{
    public static event GamePaused OnPaused;

    public List<DelegateTest> allBonus = new List<DelegateTest>();

    Vector3 movVec;
    Vector2 rotate;

    public delegate void GamePaused();

    public override void DoActions()
    {
        // ui on cloture
        if (MatchManager.instance.matchState != MatchState.Playing)
            return;

        // Debug keys 1 to 6 equip allBonus entries 0 to 5, so the list needs an entry for every
        // key that is pressed.
        if (!MatchManager.instance.isDebugsInputEnable)
            return;

        // exemple avec clavier
        if (Keyboard.current.digit1Key.wasPressedThisFrame)
        {
            UiManager.instance.ChangeBonusImage(allBonus[0].bonusImage, this);
            currentBonusEquip = allBonus[0];
        }
        if (Keyboard.current.digit2Key.wasPressedThisFrame)
        {
            UiManager.instance.ChangeBonusImage(allBonus[1].bonusImage, this);
            currentBonusEquip = allBonus[1];
        }
        if (Keyboard.current.digit3Key.wasPressedThisFrame)
        {
            UiManager.instance.ChangeBonusImage(allBonus[2].bonusImage, this);
            currentBonusEquip = allBonus[2];
        }
        if (Keyboard.current.digit4Key.wasPressedThisFrame)
        {
            UiManager.instance.ChangeBonusImage(allBonus[3].bonusImage, this);
            currentBonusEquip = allBonus[3];
        }
        if (Keyboard.current.digit5Key.wasPressedThisFrame)
        {
            UiManager.instance.ChangeBonusImage(allBonus[4].bonusImage, this);
            currentBonusEquip = allBonus[4];
        }
        if (Keyboard.current.digit6Key.wasPressedThisFrame)
        {
            UiManager.instance.ChangeBonusImage(allBonus[5].bonusImage, this);
            currentBonusEquip = allBonus[5];
        }
    }

    public override void MoveCharacter()
    {
        // While hit, the character runs its hit update instead of moving. Once it is out and its
        // expulsion timer is not negative, the team swaps this human onto another character.
        if (myCharacter.isHit)
        {
            myCharacter.HitUpdate();

            if(myCharacter.isOut && myCharacter.ExplusionTimer >= 0)
            {
                myTeam.SwitchCharacter(this);
            }
        }
        else myCharacter.Move(movVec);
    }

    void LookAt(Vector3 lookPoint)
    {
        if (!myCharacter)
            return;

        // Keeps the target at the character's own height so LookAt turns it only about the
        // vertical axis.
        var heightCorrectedPoint = new Vector3(lookPoint.x, myCharacter.transform.position.y, lookPoint.z);
        myCharacter.transform.LookAt(heightCorrectedPoint);
    }

    void Shoot()
    {
        if (myCharacter.chickenHolded == null)
            return;

        myCharacter.StartShootChicken(launchForce);
        // The force and the loading time both reset after the shot, so the next hold starts from
        // zero.
        launchForce = 0;

        currentLoadingTime = 0;
    }

    //Action
    public void OnAction(InputAction.CallbackContext callback)
    {
        // ui ok
        if (MatchManager.instance.matchState != MatchState.Playing)
            return;
        // With a chicken in hand and no launch under way, pressing starts loading and releasing
        // shoots. Without a chicken, a press slaps instead.
        if (myCharacter.chickenHolded != null && !myCharacter.isLaunching)
        {
            if (callback.performed)
            {
                isLoading = true;
            }
            if (callback.canceled)
            {
                isLoading = false;
                Shoot();
            }
            return;
        }

        if (!callback.performed) return;

        myCharacter.StartSlap();
    }

    //Passe
    public void OnPasse(InputAction.CallbackContext callback)
    {

        //UI ok
        if (MatchManager.instance.matchState != MatchState.Playing) return;
        if (!callback.performed) return;

        if (myCharacter.chickenHolded != null)
        {
            myCharacter.PassChicken();
        }
    }

    //Switcher
    public void OnSwitch(InputAction.CallbackContext callback)
    {
        // ui on cloture
        if (MatchManager.instance.matchState != MatchState.Playing)
            return;

        if (!callback.performed) return;

        myTeam.SwitchCharacter(this);
    }

    //Tacle
    public void OnTacle(InputAction.CallbackContext callback)
    {
        //ui ok
        if (MatchManager.instance.matchState != MatchState.Playing)
            return;

        if (!callback.performed) return;

        myCharacter.Dash();
    }

    //Retrieves basic movement inputs
    public void OnMovement(InputAction.CallbackContext callback)
    {
        // ui ok
        if (MatchManager.instance.matchState != MatchState.Playing)
            return;

        Vector2 _movVec = callback.ReadValue<Vector2>();
        // Maps the stick onto the ground plane, with input y as negative world x and input x as
        // world z; for example, stick (0, 1) gives (-1, 0, 0).
        movVec = new Vector3(-_movVec.y, 0, _movVec.x);
    }

    public void ApplyBonus(InputAction.CallbackContext callback)
    {
        // ui ok
        if (MatchManager.instance.matchState != MatchState.Playing)
            return;
        if (!callback.performed) return;

        UseBonus();
    }

    public void Paused(InputAction.CallbackContext callback)
    {
        if (!callback.performed) return;

        // Pauses only while Playing with the pause panel hidden, and unpauses only in the Pause
        // state with the panel shown. OnPaused fires only when pausing.
        if (!UiManager.instance.paused.activeInHierarchy && MatchManager.instance.matchState == MatchState.Playing)
        {
            UiManager.instance.Paused();
            OnPaused?.Invoke();
        }
        else if(MatchManager.instance.matchState == MatchState.Pause && UiManager.instance.paused.activeInHierarchy)
        {
            UiManager.instance.UnPaused();
        }
    }

}
