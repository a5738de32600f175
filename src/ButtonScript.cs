using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonScript : MonoBehaviour
{
    private EventSystem eventSystem;
    void Start()
    {
        // Looked up by name once at start; with no object named exactly EventSystem it stays null
        // and MouseEnterButton says so.
        eventSystem = GameObject.Find("EventSystem")?.GetComponent<EventSystem>();
    }
    public void MouseEnterButton(GameObject go)
    {
        if(eventSystem != null)
        {
            // Only selects this button when the passed object is itself.
            if(go == gameObject)
            eventSystem.SetSelectedGameObject(gameObject);
        }
        else
        {
            Debug.Log("no EventSystem found on scene, pls check if there is an gameobject named EventSystem");
        }
    }
}
