/*
 * Makes each paint-stain object a pick for one skin of one team. Hover shows a highlight on it,
 * and a click makes it that team's skin in GameManager. Stains under the same parent share one
 * hover object and one select object, and each is moved onto the stain in question. One stain per
 * parent is kept flagged as selected, starting with the Default skin one; SelectSkin moves that
 * flag.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;



public class SkinPaintStain : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField]
    private SkinType skinType;
    [SerializeField]
    private TeamColor teamColor;

    private GameObject _hoverObject;
    private GameObject _selectObject;
    private bool _isSelected;

    private void Start()
    {
        Transform tf = transform.parent;
        // The true argument also searches inactive children, so the markers are found even while
        // hidden.
        _hoverObject = tf.GetComponentInChildren<HoverObject>(true).gameObject;
        _selectObject = tf.GetComponentInChildren<SelectObject>(true).gameObject;
        // The Default stain starts selected without going through SelectSkin, which needs a
        // sibling that is already flagged.
        if (skinType == SkinType.Default)
        {
            _hoverObject.SetActive(false);
            _selectObject.SetActive(false);
            _isSelected = true;
            DisplaySelect();
        }
    }

    public void OnPointerEnter(PointerEventData ped)
    {
        // No hover highlight appears over the stain already chosen.
        if (_isSelected) { return; }
        Transform tf = transform;
        _hoverObject.SetActive(true);
        _hoverObject.transform.SetPositionAndRotation(tf.position, tf.rotation);
    }


    public void OnPointerExit(PointerEventData ped)
    {
        _hoverObject.SetActive(false);
    }


    public void OnPointerClick(PointerEventData ped)
    {

        if (_isSelected) { return; }
        
        SelectSkin();

        AudioManager.Instance.SoundChangeSkin();
        
        if (teamColor == TeamColor.Blue)
        {
            GameManager.instance.blueSkinType = skinType;
        }
        else
        {
            GameManager.instance.redSkinType = skinType;
        }
    }

    private void DisplaySelect()
    {
        Transform tf = transform;
        
        _selectObject.SetActive(true);
        _selectObject.transform.SetPositionAndRotation(tf.position, tf.rotation);
    }

    public void SelectSkin()
    {
        // Relies on exactly one sibling stain being flagged; Single throws if there are none or
        // several.
        SkinPaintStain selectedStain = transform.parent.GetComponentsInChildren<SkinPaintStain>().Single(sps => sps._isSelected);

        // Only the flag is cleared; the shared select object is just moved, so the old stain needs
        // no visual update.
        selectedStain._isSelected = false;

        _isSelected = true;
        DisplaySelect();

        if (teamColor == TeamColor.Blue)
        {
            GameManager.instance.blueSkinType = skinType;
        }
        else
        {
            GameManager.instance.redSkinType = skinType;
        }
    }
}
