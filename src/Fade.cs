using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades this Image out over about two seconds from full alpha, then destroys the object.
/// </summary>
public class Fade : MonoBehaviour
{
    Image image;



    // Start is called before the first frame update
    void Start()
    {
        image = gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        Color color = image.color;
        // Alpha drops by half a unit per second; starting at 1 it reaches 0 after 2 s.
        color.a -= Time.deltaTime / 2;
        image.color = color;

        // Strictly below zero, so the object lives one more frame after reaching exactly 0.
        if (color.a < 0)
        {
            Destroy(gameObject);
        }
    }
}
