/*
 * Moves one shared highlight frame onto whichever UI element the EventSystem has selected. The
 * frame's sprite is picked by the element's tag, and its size is taken from the element's rect.
 * Four public methods let button events move the selection to one of four buttons. button[0] is
 * set as the first selected object at start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectedButton : MonoBehaviour
{
    [SerializeField] private GameObject frame;
    /// <summary>
    /// Sprite i is used for the i-th tag tested in Update.
    /// </summary>
    [SerializeField] private Sprite[] frameImages = new Sprite[4];
    /// <summary>
    /// Slot 0 is the default selection; SingleSelectedUi, OptionSelectedUi and CreditSelectedUi
    /// select slots 1, 2 and 3.
    /// </summary>
    [SerializeField] private Button[] button = new Button[4];

    [SerializeField] private EventSystem eventSystem;
    private Image image;
    // Start is called before the first frame update
    void Start()
    {
        eventSystem.firstSelectedGameObject = button[0].gameObject;
        image = frame.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        GameObject currentButton = eventSystem.currentSelectedGameObject;
        // With nothing selected, or a selection carrying none of the four tags, the frame keeps
        // its last sprite, place and size.
        if (currentButton != null)
        {
            if (currentButton.CompareTag("Button_Play_Audio_Control_Resume"))
            {
                image.sprite = frameImages[0];
                // Position is copied in world space and sizeDelta from the rect's width and
                // height; for example, a 200x50 button gives a sizeDelta of 200x50.
                frame.transform.position = currentButton.transform.position;
                RectTransform rTransform = currentButton.GetComponent<RectTransform>();
                image.rectTransform.sizeDelta = new Vector2(rTransform.rect.width, rTransform.rect.height);
            }
            else if (currentButton.CompareTag("Button_1v1_2v2_3v3_Credit_Reset_Return"))
            {
                image.sprite = frameImages[1];
                frame.transform.position = currentButton.transform.position;
                RectTransform rTransform = currentButton.GetComponent<RectTransform>();
                image.rectTransform.sizeDelta = new Vector2(rTransform.rect.width, rTransform.rect.height);
            }
            else if (currentButton.CompareTag("Button_General_Settings"))
            {
                image.sprite = frameImages[2];
                frame.transform.position = currentButton.transform.position;
                RectTransform rTransform = currentButton.GetComponent<RectTransform>();
                image.rectTransform.sizeDelta = new Vector2(rTransform.rect.width, rTransform.rect.height);
            }
            else if (currentButton.CompareTag("Button_Quit"))
            {
                image.sprite = frameImages[3];
                frame.transform.position = currentButton.transform.position;
                RectTransform rTransform = currentButton.GetComponent<RectTransform>();
                image.rectTransform.sizeDelta = new Vector2(rTransform.rect.width, rTransform.rect.height);
            }
        }
    }

    #region Button Connexion
    public void SingleSelectedUi()
    {
        eventSystem.SetSelectedGameObject(button[1].gameObject);
    }

    public void OptionSelectedUi()
    {
        eventSystem.SetSelectedGameObject(button[2].gameObject);
    }

    public void CreditSelectedUi()
    {
        eventSystem.SetSelectedGameObject(button[3].gameObject);
    }

    public void MenuSelectedUi()
    {
        // Returns focus to slot 0, the same default used at start.
        eventSystem.SetSelectedGameObject(button[0].gameObject);
    }

    #endregion
}
