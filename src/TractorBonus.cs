/*
 * Moves a spawned tractor along one of the paths under "TractorPathes" and removes it when its
 * lifetime ends or the match stops playing. Start picks a path at random, and Update advances
 * along it at a fixed speed, looping at the end, and plays the explosion particles just before the
 * lifetime runs out. Collisions near ground level stun characters, make them drop the chicken, and
 * stop the tractor colliding with the chicken.
 */
using System;
using UnityEngine;
using PathCreation;

public class TractorBonus : MonoBehaviour
{
    public ParticleSystem boom1;
    public ParticleSystem boom2;
    private Rigidbody rb;

    public bool isActiveVroum;
    public float vroumX = 0.8f;
    public float vroumZ = 5;
    public Animator anim;

    
    float timer = 1;
    float timerLerp = 1;
    float duration = 2;
    float timerlife = 12;

    public bool isactiveparticle;

    private float speed = 18;

    public GameObject PathTractors;

    public PathCreator PathCreator;

    float distanceTravelled;


    void Start()
    {
        PathTractors = GameObject.Find("TractorPathes");
        boom1 = transform.Find("boomanim").gameObject.transform.GetComponent<ParticleSystem>();
        boom2 = transform.Find("boomanim2").gameObject.transform.GetComponent<ParticleSystem>();
        // The integer Range excludes its maximum, so child 0, 1 or 2 is chosen, and the path
        // holder needs at least three children.
        int a = UnityEngine.Random.Range(0, 3); // random range du nombre de path
        PathCreator = PathTractors.transform.GetChild(a).gameObject.transform.GetComponent<PathCreator>();
    }
    void Update()
    {
        timerlife -= Time.deltaTime;

        // The particles play once, 0.65 seconds before destruction; the flag stops them being
        // replayed every frame.
        if(timerlife <= .65f && !isactiveparticle)
        {
            boom1.Play();
            boom2.Play();
            isactiveparticle = true;
        }

        // Destroy takes effect after the current frame, so the movement below still runs this
        // frame.
        if(timerlife <= 0 || MatchManager.instance.matchState != (MatchState.Playing))
            Destroy(gameObject);

        // At 18 units per second, the tractor is 36 units along the path after 2 seconds.
        distanceTravelled += speed * Time.deltaTime;
        transform.position = PathCreator.path.GetPointAtDistance(distanceTravelled, EndOfPathInstruction.Loop);
        Quaternion dir = PathCreator.path.GetRotationAtDistance(distanceTravelled, EndOfPathInstruction.Loop);
        // Zeroing x and z keeps only the yaw part, so the tractor does not pitch or roll with the
        // path.
        dir.x = 0;
        dir.z = 0;
        transform.rotation = dir;
    }

    private void OnCollisionEnter(Collision collision) 
    {
        // Acts only while the tractor sits at or below a height of 0.2.
        if(transform.position.y <= 0.2f)
        {            
            if(collision.collider.GetComponent<Poule>() != null)
            {
                Physics.IgnoreCollision(collision.collider, GetComponent<BoxCollider>());
            }
            if(collision.collider.GetComponent<Character>() != null)
            {
                // The knockback direction points from the tractor to the character.
                collision.collider.GetComponent<Character>().Stun(collision.collider.transform.position - transform.position, null, false);
                collision.collider.GetComponent<Character>().DropChicken();
            }
        }
    }
}
