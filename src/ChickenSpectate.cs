/*
 * Drives a spectator chicken's Animator. A countdown, first set between 4 and 10 seconds, fires
 * Fly and then restarts between 2 and 8 seconds. Poule's soon-boom and boom events, subscribed
 * only while enabled, fire Fly or, with a 40% chance on boom, Celebrate.
 */
using UnityEngine;

public class ChickenSpectate : MonoBehaviour
{
    float random;
    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();

        random = Random.Range(4f, 10f);
    }

    // Update is called once per frame
    void Update()
    {
        random -= Time.deltaTime;

        if(random <= 0)
        {
            random = Random.Range(2f, 8f);

            anim.SetTrigger("Fly");
        }
    }

    void BoomSoon()
    {
        anim.SetTrigger("Fly");
    }

    void Boom(TeamColor teamColor)
    {
        if(Random.value < 0.4f)
        {
            anim.SetTrigger("Celebrate");
        }
        else
        {
            anim.SetTrigger("Fly");
        }
    }

    private void OnEnable()
    {
        Poule.OnChickenSoonBoom += BoomSoon;
        Poule.OnChickenBoom += Boom;
    }

    private void OnDisable()
    {
        Poule.OnChickenSoonBoom -= BoomSoon;
        Poule.OnChickenBoom -= Boom;
    }
}
