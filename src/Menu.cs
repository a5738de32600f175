/*
 * Drives the main menu. At start it applies saved display settings. Each frame it fades the canvas
 * in, handles Cancel, and watches the menu camera's tracked dolly to decide when to show the
 * lobby, return to the main menu, or load the Lobby scene. Buttons switch panels by putting the
 * dolly and dolly cart on one of the paths with a speed: positive to go out, negative to come
 * back. State shared with Lobby lives in MenuManager.Instance: fromMenuToLobby picks the direction
 * at the lobby waypoint, betweenMenuAndGrange pauses the fade-in, and alpha carries the fade
 * level.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class Menu : MonoBehaviour
{
    [SerializeField] private GameObject options;
    [SerializeField] private GameObject lobby;
    [SerializeField] private GameObject menuPrincipal;
    [SerializeField] private GameObject credits;
    [SerializeField] private List<GameObject> generals;
    [SerializeField] private CinemachineVirtualCamera vCamMenu;
    /// <summary>
    /// Indexed through the Paths enum; path 0 also serves as the route to the lobby.
    /// </summary>
    [SerializeField] private CinemachineSmoothPath[] paths;
    [SerializeField] private EventSystem eventSystem;
    [SerializeField] private CinemachineDollyCart cart;
    [SerializeField] private Button buttonLocal;



    private CinemachineTrackedDolly dolly;
    private float timer;
    private Vector3 posMenuLobby;
    private Vector3 posLobby;
    /// <summary>
    /// Set only when the lobby is reached going forward; it gates GoToLobby.
    /// </summary>
    private bool entering;
    enum Paths
    {
        Local,
        Options,
        Credits
    }

    #region Initialisation
    private void startSettings()
    {
        if (PlayerPrefs.HasKey("FullscreenIsActive"))
        {
            Screen.fullScreen = PlayerPrefs.GetInt("FullscreenIsActive") == 1 ? true: false;
        }
        // Without a saved size the game starts at 1920x1080. Screen.fullScreen is read after the
        // saved flag above is applied, so the resolution call keeps that mode.
        if (PlayerPrefs.HasKey("screenWidth") && PlayerPrefs.HasKey("screenHeight"))
        {
            Screen.SetResolution(PlayerPrefs.GetInt("screenWidth"), PlayerPrefs.GetInt("screenHeight"), Screen.fullScreen);
        }
        else
        {
            Screen.SetResolution(1920, 1080, Screen.fullScreen);
        }
        
    }
    private void startCameraAttributes()
    {
        dolly = vCamMenu.GetCinemachineComponent<CinemachineTrackedDolly>();
        entering = false;
        // Waypoints are relative to their path object, so the path's localPosition is added to
        // compare against the camera's localPosition.
        posMenuLobby = paths[0].m_Waypoints[2].position + paths[0].transform.localPosition;
        posLobby = paths[0].m_Waypoints[paths[0].m_Waypoints.Length-1].position + paths[0].transform.localPosition;
    }
    void Start()
    {

        startSettings();

        options.SetActive(false);
        lobby.SetActive(false);
        credits.SetActive(false);
        // Seeds the shared alpha from the canvas, so FadeCanvas continues from the current
        // opacity.
        MenuManager.Instance.alpha = gameObject.GetComponent<CanvasGroup>().alpha;
        startCameraAttributes();
    }
    #endregion

    void Update()
    {
        FadeCanvas();
        EchapToMenu();
        ActivateMenuLobby();
        GoToLobby();
    }

    void FadeCanvas()
    {
        if (!MenuManager.Instance.betweenMenuAndGrange)
        {
            // Rises one unit per second, so a hidden canvas is fully shown after about a second;
            // the shared value keeps growing past 1.
            MenuManager.Instance.alpha += Time.deltaTime;
            gameObject.GetComponent<CanvasGroup>().alpha = MenuManager.Instance.alpha;

        }
    }
    void EchapToMenu()
    {
        if (Input.GetButtonUp("Cancel"))
        {
            // Credits is checked first; Cancel does nothing when neither panel is open.
            if (credits.activeInHierarchy)
            {
                ReturnFromCreditsToMenu();
            }
            else if (options.activeInHierarchy)
            {
                ReturnFromOptionsToMenu();
            }
        }
    }

    void ActivateMenuLobby()
    {
        // Unity's Vector3 equality allows only a tiny tolerance, so this holds when the camera
        // effectively sits on the lobby waypoint of path 0.
        if (vCamMenu.transform.localPosition == posMenuLobby && dolly.m_Path == paths[0])
        {
            // Going forward, the lobby panel opens and fading resumes at full opacity. After
            // Lobby.ReturnMenu, the cart reverses, the dolly snaps to the path start and the main
            // menu reappears.
            if (MenuManager.Instance.fromMenuToLobby)
            {
                MenuManager.Instance.alpha = 1;
                MenuManager.Instance.betweenMenuAndGrange = false;
                entering = true;
                lobby.SetActive(true);
            }
            else
            {
                MenuManager.Instance.alpha = 0;
                cart.m_Speed = -MenuManager.Instance.speed;
                dolly.m_PathPosition = 0;
                entering = false;
                menuPrincipal.SetActive(true);
            }
        }
        else
        {
            // Any other camera position hides the lobby, including the last waypoint that
            // Lobby.Play moves to.
            lobby.SetActive(false);
        }
    }
    void GoToLobby()
    {
        // Fires once, because entering is cleared after the load request.
        if (vCamMenu.transform.localPosition == posLobby && dolly.m_Path == paths[0] && entering)
        {
            SceneLoader.ChangeSceneNoLoading("Lobby");
            Debug.Log("charge scene");
            entering = false;
        }
    }
    #region Button Menu

    public void ClickButtonPlayLocal()
    {

        dolly.m_Path = paths[0];
        // Position 2 is the same waypoint index that posMenuLobby is built from.
        dolly.m_PathPosition = 2;
        cart.m_Path = paths[0];
        cart.m_Speed = MenuManager.Instance.speed;
        MenuManager.Instance.fromMenuToLobby = true;
        MenuManager.Instance.betweenMenuAndGrange = true;
        // The canvas hides at once; betweenMenuAndGrange stops FadeCanvas from bringing it back
        // during the move.
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        MenuManager.Instance.alpha = 0;
        menuPrincipal.SetActive(false);
    }

    public void ClickButtonOptions()
    {
        SwitchMenu(menuPrincipal, options, (int)Paths.Options, 2, MenuManager.Instance.speed);
        // Options always open on their first general tab, with the other two hidden.
        generals[0].SetActive(true);
        generals[1].SetActive(false);
        generals[2].SetActive(false);
    }
    public void ClickButtonCredits()
    {
        SwitchMenu(menuPrincipal, credits, (int)Paths.Credits, 2, MenuManager.Instance.speed);
    }
    public void ClickButtonQuit()
    {
        Application.Quit();
    }
    #endregion

    #region CameraSwitch
    /// <summary>
    /// Shows the next panel before hiding the previous one, and resets the fade to 0 so the canvas
    /// fades in again. Forward calls use position 2 with positive speed; returns use position 0
    /// with negative speed on the same path.
    /// </summary>
    void SwitchMenu(GameObject previusMenu, GameObject nextMenu, int id, int pos, float speed)
    {
        nextMenu.SetActive(true);
        cart.m_Path = paths[id];
        cart.m_Speed = speed;
        dolly.m_Path = paths[id];
        dolly.m_PathPosition = pos;
        MenuManager.Instance.alpha = 0;
        previusMenu.SetActive(false);
    }

    public void ReturnFromCreditsToMenu()
    {
        eventSystem.SetSelectedGameObject(buttonLocal.gameObject);
        SwitchMenu(credits, menuPrincipal, (int)Paths.Credits, 0, -MenuManager.Instance.speed);
    }

    public void ReturnFromOptionsToMenu()
    {
        eventSystem.SetSelectedGameObject(buttonLocal.gameObject);
        SwitchMenu(options, menuPrincipal, (int)Paths.Options, 0, -MenuManager.Instance.speed);
    }
    #endregion

    public void MouseEnterButton(GameObject go)
    {
        // Hover selects only objects with these tags: the four that SelectedButton draws a frame
        // for, plus the plain Button tag.
        if (go.CompareTag("Button") || go.CompareTag("Button_Play_Audio_Control_Resume") || go.CompareTag("Button_1v1_2v2_3v3_Credit_Reset_Return")
            || go.CompareTag("Button_General_Settings") || go.CompareTag("Button_Quit"))
        {
            eventSystem.SetSelectedGameObject(go);
        }
    }
    
}
