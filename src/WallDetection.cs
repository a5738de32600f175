using UnityEngine;

public class WallDetection : MonoBehaviour
{
    private int _walls;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// The trigger must sit on a direct child of a Character, because the parent is read without a
    /// null check.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Wall>())
        {
            // Touching a wall clears isdrop; it is set again once the last wall touched is left.
            _walls++;
            gameObject.transform.parent.gameObject.GetComponent<Character>().isdrop = false;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<Wall>())
        {
            gameObject.transform.parent.gameObject.GetComponent<Character>().isdrop = --_walls == 0;
        }
    }
}
