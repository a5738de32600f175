/*
 * Moves the EventSystem's current selection between menu buttons. Start sets button[0] as the
 * first selected object, and each public SelectedUi method selects a fixed slot of the serialized
 * button array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class InputUi : MonoBehaviour
{
    [SerializeField] Button[] button = new Button[4];

    [SerializeField]
    EventSystem eventSystem;

    [SerializeField] Canvas[] canvas = new Canvas[4];



    void Start()
    {
        eventSystem.firstSelectedGameObject = button[0].gameObject;
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Slots used: Single and Credit select button[1], Online selects button[2], Option selects
    /// button[3] and Menu selects button[0]; each slot must be assigned.
    /// </summary>
    public void SingleSelectedUi()
    {
        eventSystem.SetSelectedGameObject(button[1].gameObject);
    }
    public void OnlineSelectedUi()
    {
        eventSystem.SetSelectedGameObject(button[2].gameObject);
    }
    public void OptionSelectedUi()
    {
        eventSystem.SetSelectedGameObject(button[3].gameObject);
    }
    public void CreditSelectedUi()
    {
        eventSystem.SetSelectedGameObject(button[1].gameObject);
    }    
    public void MenuSelectedUi()
    {
        eventSystem.SetSelectedGameObject(button[0].gameObject);
    }
    IEnumerator SelectedButtonUi()
    {
        eventSystem.SetSelectedGameObject(button[0].gameObject);
        StopCoroutine(SelectedButtonUi());
        yield return new WaitForSeconds(30);
    }
}
