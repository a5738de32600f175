using UnityEngine;
using UnityEngine.InputSystem;

public class InputLobby : MonoBehaviour
{
    string[] charactere = new string[3];
    string[] team = new string[2];
    int indexT;
    int indexC;
    void Start()

    {
        charactere[0] = "ghost";
        charactere[1] = "alien";
        charactere[2] = "robot";
        team[0] = "blue";
        team[1] = "red";
    }


    void Update()
    {
        
    }

    /// <summary>
    /// Only the performed phase is read; values of 0.1 or more count as positive, everything else
    /// as negative.
    /// </summary>
    public void OnTeam(InputAction.CallbackContext callback)
    {
        if (!callback.performed) return;
        float value = callback.ReadValue<float>();
        if (value >= 0.1)
        {            
        }
        else
        {
        }

    }



    /// <summary>
    /// Same threshold as team input, so small stick drift below 0.1 falls into the negative branch.
    /// </summary>
    public void OnCharactere (InputAction.CallbackContext callback)
    {
        if (!callback.performed) return;
        float value = callback.ReadValue<float>();
        if (value >= 0.1)
        {
        }
        else
        {
        }

    }
}
