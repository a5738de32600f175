/*
 * Pressing space moves a child Cinemachine dolly camera along its path once, while isMoving is
 * set. Start finds the dolly and sets the duration, and a coroutine advances the camera each
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public class CameraGif : MonoBehaviour
{
    [SerializeField] private bool isMoving = false;
    [SerializeField] private int frameNumber = 0;
    private CinemachineTrackedDolly _dolly;
    private bool _isCameraMoving;
    private float _revolutionTime; 
    private InputAction _action;

    private void Awake()
    {
        _action = new InputAction(type: InputActionType.Value, binding: "<Keyboard>/space");
        _action.performed += TriggerCamera;
        
        _action.Enable();
    }

    private void OnDestroy()
    {
        _action.Disable();
    }


    private void Start()
    {
        _dolly = GetComponentInChildren<CinemachineTrackedDolly>();
        // For example, 90 frames gives 3 seconds; 0 skips the loop, so the dolly stays put.
        _revolutionTime = frameNumber / 30f; 
    }

    private void TriggerCamera(InputAction.CallbackContext ctx)
    {
        // Presses are ignored while a run is still active.
        if (!isMoving || _isCameraMoving)
            return;
        
        Debug.Log("Camera triggered");
        StartCoroutine(CoTriggerCamera());
    }

    private IEnumerator CoTriggerCamera()
    {
        float timer = 0f;

        _isCameraMoving = true;
        
        while (timer < _revolutionTime)
        {
            timer += Time.deltaTime;

            // Moves from 0 toward 4; the last step can pass 4 slightly because the timer can run
            // past the duration.
            _dolly.m_PathPosition = 4 * timer / _revolutionTime;
            
            yield return null;
        }

        _isCameraMoving = false;
    }
}
