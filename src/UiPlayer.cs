/*
 * Draws a per-player marker with immediate-mode GUI and applies the player's skin materials.
 * LateUpdate checks whether the marker anchor projects off screen, then sets the marker size,
 * rotation and which icon to use, and OnGUI draws it clamped to the screen. For skins, Init fills
 * SkinType-to-material dictionaries and SetSkin applies the chosen pair through SetSkinToMaterial.
 * skinEnum must be set before Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiPlayer : MonoBehaviour
{
    [SerializeField]
    private Sprite iconPlayer, iconPlayerOut;
    [SerializeField]
    private Transform iconPos;
    public GameObject faceRobot;
    public GameObject visuelStun;
    public Color colorP;
    private float offsetY;
    private float offsetX;
    private float clampX, clampY;
    public float angle;
    public float offSetW, offSetH = 0;
    private float maxLenght = 0;
    private float minLenght = 0;
    private float value;
    private int newSize;
    private bool isOut;
    private List<Color> colorPlayer;
    private Renderer visible;
    public List<SkinnedMeshRenderer> mainRenderer = new List<SkinnedMeshRenderer>();
   
    public List<SkinnedMeshRenderer> secondRenderer = new List<SkinnedMeshRenderer>();
    public List<Material> allMainMaterials;
    public List<Material> allSecondMaterials;
    public Material mainMaterial;
    public Material secondMaterial;
    private Dictionary<SkinType, Material> dicoMat = new Dictionary<SkinType, Material>();
    private Dictionary<SkinType, Material> dicoMatSecond = new Dictionary<SkinType, Material>();
    public SkinType skinEnum;
    public string nameVisual;
    public Charactere charactere;
    // Start is called before the first frame update
    void Start()
    {
        // These offsets shift the marker left and up from the anchor's screen point, and offSetW
        // and offSetH widen the clamp range in OnGUI.
        offsetX = -30;
        offsetY = -100;
        maxLenght = Vector3.Distance(MatchManager.instance.map.Pc1.transform.position, MatchManager.instance.map.Pc2.transform.position);
        minLenght = 0;
        visible = this.gameObject.GetComponent<Renderer>();
        newSize = 64;
        isOut = false;
        offSetH = 98;
        offSetW = 238;
        visuelStun.SetActive(false);

}
    /// <summary>
    /// Expects at least four skin types and four main materials; Dictionary.Add throws on a
    /// repeated key, so Init can succeed only once per instance. An empty second-material list
    /// leaves second renderers untouched.
    /// </summary>
    public void Init()
    {
        //initialisation des dictionnaires
        for(int i = 0; i < 4; i++)
        {
            dicoMat.Add((SkinType)i, allMainMaterials[i]);
            if (allSecondMaterials.Count > 0)
            {
                dicoMatSecond.Add((SkinType)i, allSecondMaterials[i]);
            }
        }
        SetSkin(skinEnum);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Markers are not updated while there is no current chicken.
        if (MatchManager.instance.currentChicken == null)
        {
            return;
        }
        value = Vector3.Distance(MatchManager.instance.currentChicken.transform.position, this.transform.position);
        Vector3 pos = Camera.main.WorldToScreenPoint(iconPos.position);
        // Horizontal checks come first, so an anchor off a corner takes the left or right case.
        // The size shrinks with distance but never below 40%. For example, with a 1920-wide
        // screen, pos.x = -480 gives mult 0.75 and size 112, and pos.x = 2400 gives mult 0.75 and
        // size 84.
        if (pos.x < 0)
        {
            float mult = 1.0f + pos.x / Screen.width;
            mult = Mathf.Max(mult, 0.4f);
            newSize = (int)(150 * mult);
            isOut = true;
            angle = 180;
        }
        else if (pos.x > Screen.width)
        {
            float mult = 2.0f - pos.x / Screen.width;
            mult = Mathf.Max(mult, 0.4f);
            newSize = (int)(112 * mult);
            isOut = true;
            angle = 0;
        }
        else if (pos.y < 0)
        {
            float mult = 1.0f + pos.y / Screen.height;
            mult = Mathf.Max(mult, 0.4f);
            newSize = (int)(112 * mult);
            isOut = true;
            angle = 90;
        }
        else if (pos.y > Screen.height)
        {
            float mult = 2.0f - pos.y / Screen.height;
            mult = Mathf.Max(mult, 0.4f);
            newSize = (int)(112 * mult);
            isOut = true;
            angle = -90;
        }
        else
        {
            // An on-screen anchor gets the fixed 64-pixel marker with no rotation.
            newSize = 64;
            isOut = false;
            angle = 0;
        }

        }

    
    void OnGUI()
    {
        // Nothing is drawn while paused or travelling, or when colorP is white.
        if (!UiManager.instance.paused.activeInHierarchy && MatchManager.instance.matchState != MatchState.Travelling)
        {

            if (colorP == Color.white)
            {
                return;
            }
            Vector3 pos = Camera.main.WorldToScreenPoint(iconPos.position);
            GUI.color = colorP;
            // Screen points have their origin at the bottom left and GUI coordinates at the top
            // left, so y is flipped with Screen.height - pos.y.
            Rect trect = new Rect(pos.x + offsetX, Screen.height - pos.y + offsetY, newSize, newSize);

            // The clamp keeps the marker within the screen, based on the icon texture size
            // extended by the offsets set in Start.
            clampX = Mathf.Clamp(trect.x, 0.0f, Screen.width - iconPlayer.texture.width + offSetW);
            clampY = Mathf.Clamp(trect.y, 0.0f, Screen.height - iconPlayer.texture.height + offSetH);
            if (!isOut)
            {
                Vector2 pivot = new Vector2(clampX + (newSize / 2), clampY + (newSize / 2));
                Rect texturepos = new Rect(clampX, clampY, newSize, newSize);
                // The rotation turns the icon about its own centre to face the side it left by.
                GUIUtility.RotateAroundPivot(angle, pivot);
                GUI.DrawTexture(texturepos, iconPlayer.texture);
            }
            else
            {
                Vector2 pivot = new Vector2(clampX + (newSize / 2), clampY + (newSize / 2));
                Rect texturepos = new Rect(clampX, clampY, newSize, newSize);
                GUIUtility.RotateAroundPivot(angle, pivot);
                GUI.DrawTexture(texturepos, iconPlayerOut.texture);
            }
        }
    }


    void SetSkin(SkinType type)
    {
        {
            mainMaterial = dicoMat[type];
            // The second material is looked up only when Init filled the second dictionary.
            if (dicoMatSecond.Count > 0)
            {
                secondMaterial = dicoMatSecond[type];
            }
            SetSkinToMaterial();
        }
       
    }

    /// <summary>
    /// A null main material skips both renderer lists; a null second material skips only the second
    /// list.
    /// </summary>
    void SetSkinToMaterial()
    {
        if (mainMaterial == null)
        {

            return;
        }

        foreach (SkinnedMeshRenderer renderer in mainRenderer)
        {

            renderer.material = mainMaterial;
        }
        if (secondMaterial == null)
        {

            return;
        }

        foreach (SkinnedMeshRenderer renderer in secondRenderer)
        {

            renderer.material = secondMaterial;
        }

    }
}
