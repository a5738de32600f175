/*
 * A lazily created singleton, not a MonoBehaviour, holding the menu state shared by Menu and
 * Lobby: camera cart speed, canvas fade alpha and transition flags.
 */
using UnityEngine;

public class MenuManager
{
    
    private static MenuManager instance;
    public float speed = 100;
    public float alpha;
    public bool fromMenuToLobby;
    public bool OnlinePrelobby;
    public bool betweenMenuAndGrange;
    public static MenuManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MenuManager();
            }
            return instance;
        }
    }
}
