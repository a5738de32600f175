/*
 * Shows its frame object while the pointer is over this element, and hides it when the pointer
 * leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class HelpButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private GameObject frame;


    public void OnPointerEnter(PointerEventData ped)
    {
        frame.SetActive(true);
    }

    public void OnPointerExit(PointerEventData ped)
    {
        frame.SetActive(false);
    }
}
