/*
 * A clickable arrow that highlights its frame on hover. A click raises two events: one with no
 * data, and one carrying the serialized onClickValue, so several arrows can share a handler.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;



public class HorizontalArrow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] private GameObject frame;
    /// <summary>
    /// Passed unchanged to OnClickArrowWithValue listeners.
    /// </summary>
    [SerializeField] private int onClickValue;

    public event Action OnClickArrow;
    public event OnClickArrowWithValueHandler OnClickArrowWithValue;
    private void OnEnable()
    {
        // The hover frame is reset each time the object is enabled.
        frame.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        frame.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        frame.SetActive(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClickArrow?.Invoke();
        OnClickArrowWithValue?.Invoke(onClickValue);
    }



    public delegate void OnClickArrowWithValueHandler(int value);


}
