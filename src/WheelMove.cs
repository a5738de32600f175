using UnityEngine;

public class WheelMove : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Fixed degrees per frame, so the spin speed follows the frame rate.
        transform.Rotate(3,0,0);
    }
}
