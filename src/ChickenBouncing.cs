/*
 * Moves a chicken forward at 15 units per second on a random starting heading and destroys it when
 * a countdown of 10 to 59 seconds runs out. On touching a trigger, it turns by the signed angle
 * measured against that trigger's forward axis.
 */
using UnityEngine;

public class ChickenBouncing : MonoBehaviour
{
    float timer;

    void Start()
    {
        transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);

        timer = Random.Range(10, 60);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(transform.forward * 15 * Time.deltaTime, Space.World);

        timer -= Time.deltaTime;

        Debug.Log(timer);

        ExplodeTimer();
    }

    void ExplodeTimer()
    {
        if(timer <= 0)
        {
            Debug.Log("Boooooom");
            Destroy(gameObject);

           

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("nice");
        Vector3 incomingVec = -transform.forward;
        Vector3 normal = other.transform.forward;

        float angle = Vector3.SignedAngle(normal, incomingVec, Vector3.up);

        Debug.Log(angle);

        // The trigger's forward is rotated by minus the angle between it and the reversed heading,
        // which mirrors the reversed heading across that axis, so the chicken bounces off.
        normal = Quaternion.AngleAxis(-angle, Vector3.up) * normal;

        transform.forward = normal;
    }
}
