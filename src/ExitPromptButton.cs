/*
 * Shows a frame around a UI element while it is selected, and lets pointer hover drive that
 * selection. Entering selects this object and leaving clears the selection, so the frame follows
 * both mouse and keyboard or gamepad focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ExitPromptButton : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private GameObject frame;

    private void Awake()
    {
        // The frame stays hidden until the first OnSelect.
        frame.SetActive(false);
    }


    public void OnSelect(BaseEventData eventData)
    {
        frame.SetActive(true);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        frame.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // This clears the EventSystem's selection outright, whatever object holds it.
        EventSystem.current.SetSelectedGameObject(null);
    }


}
