/*
 * Each frame, moves a single highlight frame onto the UI object the event system has selected and
 * resizes it to match; the object's tag picks which of six sprites the frame shows. The Image is
 * cached in Start, so the frame object needs an Image component before Update runs. No selection,
 * or a selection with none of the six tags, leaves the frame as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedButtonUIinGame : MonoBehaviour
{
    [SerializeField] private GameObject frame;
    /// <summary>
    /// Update reads indexes 0 to 5, one per tag branch, so the array needs six entries.
    /// </summary>
    [SerializeField] private Sprite[] frameImages = new Sprite[6];
    [SerializeField] private UnityEngine.EventSystems.EventSystem eventSystem;
    private Image image;

    void Start()
    {
        image = frame.GetComponent<Image>();
    }

    void Update()
    {
        GameObject go = eventSystem.currentSelectedGameObject;
        if (go != null)
        {
            if (go.CompareTag("Button_Play_Audio_Control_Resume"))
            {
                image.sprite = frameImages[0];
                // Copies the button's world position, so the frame sits at the button's pivot.
                frame.transform.position = go.transform.position;
                RectTransform rect = go.GetComponent<RectTransform>();
                // Setting sizeDelta to the rect size matches the button's width and height when
                // the frame's anchors coincide.
                image.rectTransform.sizeDelta = new Vector2(rect.rect.width, rect.rect.height);
            }
            else if (go.CompareTag("Button_1v1_2v2_3v3_Credit_Reset_Return"))
            {

                image.sprite = frameImages[1];
                frame.transform.position = go.transform.position;
                RectTransform rect = go.GetComponent<RectTransform>();
                image.rectTransform.sizeDelta = new Vector2(rect.rect.width, rect.rect.height);
            }
            else if (go.CompareTag("Button_General_Settings"))
            {
                image.sprite = frameImages[2];
                frame.transform.position = go.transform.position;
                RectTransform rect = go.GetComponent<RectTransform>();
                image.rectTransform.sizeDelta = new Vector2(rect.rect.width, rect.rect.height);
            }
            else if (go.CompareTag("Button_Quit"))
            {
                image.sprite = frameImages[3];
                frame.transform.position = go.transform.position;
                RectTransform rect = go.GetComponent<RectTransform>();
                image.rectTransform.sizeDelta = new Vector2(rect.rect.width, rect.rect.height);
            }
            else if (go.CompareTag("Button_Yes"))
            {
                image.sprite = frameImages[4];
                frame.transform.position = go.transform.position;
                RectTransform rect = go.GetComponent<RectTransform>();
                // Extra padding here: a 100 by 40 button gets a 123 by 56 frame.
                image.rectTransform.sizeDelta = new Vector2(rect.rect.width + 23, rect.rect.height + 16);
            }
            else if (go.CompareTag("Button_No"))
            {
                image.sprite = frameImages[5];
                frame.transform.position = go.transform.position;
                RectTransform rect = go.GetComponent<RectTransform>();
                // Pads 25 on each axis.
                image.rectTransform.sizeDelta = new Vector2(rect.rect.width + 25, rect.rect.height + 25);
            }
        }
    }
}
