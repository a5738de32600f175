/*
 * Watches the arrow keys and gamepad d-pad for a fixed 12-step direction sequence. When the whole
 * sequence is entered, it shows every linked SecretCube and plays the secret sound. Each press
 * either advances the index or resets it, and a pause of one unscaled second also resets progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class SecretCodeChecker : MonoBehaviour
{
	private enum InputDirection { Up, Down, Left, Right }
	/// <summary>
	/// Compared one step at a time against _currentCodeIndex.
	/// </summary>
	private readonly InputDirection[] _secretCode = new InputDirection[]
	{
		InputDirection.Left, InputDirection.Down, InputDirection.Right, InputDirection.Down, InputDirection.Right, InputDirection.Up, InputDirection.Down, InputDirection.Right, InputDirection.Up, InputDirection.Right, InputDirection.Up, InputDirection.Left		
	};
    private InputAction _up, _down, _left, _right, _upGamepad, _downGamepad, _leftGamepad, _rightGamepad;
    /// <summary>
    /// Unscaled seconds since the last press; every press resets it.
    /// </summary>
    private float _timeBetweenTries;
	private int _currentCodeIndex;

	[SerializeField] private List<SecretCube> cubes;

    private void Awake()
    {
		// Each action has one binding of its own and stays off until OnEnable enables it.
		_up = new InputAction(binding: "<Keyboard>/upArrow");
		_down = new InputAction(binding: "<Keyboard>/downArrow");
		_left = new InputAction(binding: "<Keyboard>/leftArrow");
		_right = new InputAction(binding: "<Keyboard>/rightArrow");
		_upGamepad = new InputAction(binding: "<Gamepad>/dpad/up");
		_downGamepad = new InputAction(binding: "<Gamepad>/dpad/down");
		_leftGamepad = new InputAction(binding: "<Gamepad>/dpad/left");
		_rightGamepad = new InputAction(binding: "<Gamepad>/dpad/right");

        _up.performed += _ => UpdateSecretCode(InputDirection.Up);
        _down.performed += _ => UpdateSecretCode(InputDirection.Down);
        _left.performed += _ => UpdateSecretCode(InputDirection.Left);
        _right.performed += _ => UpdateSecretCode(InputDirection.Right);
        _upGamepad.performed += _ => UpdateSecretCode(InputDirection.Up);
        _downGamepad.performed += _ => UpdateSecretCode(InputDirection.Down);
        _leftGamepad.performed += _ => UpdateSecretCode(InputDirection.Left);
        _rightGamepad.performed += _ => UpdateSecretCode(InputDirection.Right);
    }

    private void OnEnable()
    {
        _up.Enable();
        _down.Enable();
        _left.Enable();
        _right.Enable();
        _upGamepad.Enable();
        _downGamepad.Enable();
        _leftGamepad.Enable();
        _rightGamepad.Enable();
    }

    private void OnDisable()
    {
        _up.Disable();
        _down.Disable();
        _left.Disable();
        _right.Disable();
        _upGamepad.Disable();
        _downGamepad.Disable();
        _leftGamepad.Disable();
        _rightGamepad.Disable();
        // Disabling also drops any partial entry.
        Reset();
    }

    private void Update()
    {
	   _timeBetweenTries += Time.unscaledDeltaTime;

	   // Nothing can expire while no step is matched; otherwise one quiet second restarts the
	   // code, so after 5 steps a 1.0 s wait resets to 0.
	   if (_timeBetweenTries < 1f || _currentCodeIndex == 0)
		   return;

	   Reset();
    }

    private void UpdateSecretCode(InputDirection inputDirection)
    {
	    _timeBetweenTries = 0f;
	    // A wrong press resets without counting as a first step: pressing Left twice leaves the
	    // index at 0, because the second Left is checked against Down.
	    if (inputDirection != _secretCode[_currentCodeIndex])
	    {
		    Reset();
		    return;
	    }

	    _currentCodeIndex++;

	    if (_currentCodeIndex != _secretCode.Length) 
		    return;
	    
		ActivateCode();
		Reset();
    }

    private void Reset()
    {
	    _currentCodeIndex = 0;
    }

    private void ActivateCode()
    {
        foreach (SecretCube cube in cubes)
        {
            cube.Trigger();
            // Inside the loop, so the sound plays once per cube, and not at all when the list is
            // empty.
            AudioManager.Instance.SoundSecret();
        }
    }
}
