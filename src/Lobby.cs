/*
 * Lobby panel that stores the chosen match format and sends the menu camera's dolly to the end of
 * its path, where Menu loads the Lobby scene. On Cancel it closes itself and sends the menu back
 * to the main screen.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Lobby : MonoBehaviour
{
    [SerializeField] private Camera mainCam;
    [SerializeField] private CinemachineVirtualCamera vCamMenu;
    [SerializeField] private EventSystem eventSystem;
    [SerializeField] private Button buttonLocal;
    [SerializeField] private GameObject frame;
    [SerializeField] private CinemachineSmoothPath grangePath;

    private CinemachineTrackedDolly dolly;


    // Start is called before the first frame update
    void Start()
    {
        dolly = vCamMenu.GetCinemachineComponent<CinemachineTrackedDolly>();
    }

    // Update is called once per frame
    void Update()
    {
        EscapeToMenu();
    }

    void EscapeToMenu()
    {
        if (Input.GetButtonUp("Cancel"))
        {
            // Reselects the local play button so keyboard or gamepad focus lands on the menu.
            eventSystem.SetSelectedGameObject(buttonLocal.gameObject);
            ReturnMenu();
        }
    }

    public void Play(int intMatchFormat)
    {
        GameManager.instance.matchFormat = (MatchFormat)intMatchFormat;
        // The last waypoint index is the position Menu.GoToLobby waits for before loading the
        // scene.
        dolly.m_PathPosition = grangePath.m_Waypoints.Length-1;
        frame.SetActive(false);
        gameObject.SetActive(false);
    }

    public void ReturnMenu()
    {
        // Clearing fromMenuToLobby makes Menu.ActivateMenuLobby take its return branch and roll
        // the cart back.
        MenuManager.Instance.alpha = 0;
        MenuManager.Instance.fromMenuToLobby = false;
        gameObject.SetActive(false) ;
    }
}
