using UnityEngine;

/// <summary>
/// Steers the wheel by a fixed 15 degrees to either side, depending on the sign of vroumX on the
/// parent tractor.
/// </summary>
public class TractorWheel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // With the default vroumX of 0.8 this always picks the positive side.
        if(gameObject.GetComponentInParent<TractorBonus>().vroumX >= 0)
        {
            transform.localRotation = Quaternion.Euler(0,15,0);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(0,-15,0);
        }
    }
}
