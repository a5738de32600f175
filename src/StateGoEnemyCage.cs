/*
 * Moves the character toward the enemy cage, asks for a shot when holding the chicken within a
 * random range of it, and may pass to a teammate. OnStart rolls once per entry whether passing is
 * allowed and how close to get before shooting, and OnQuit clears the pass flag. Inside
 * HaveChicken the velocity comes from SeekAndAvoid, a fan of raycasts that repels the character
 * from others; in any other super state it is a plain seek toward the cage.
 */
using UnityEngine;

public class StateGoEnemyCage : State
{
    SteeringTools _steering = new SteeringTools();

    /// <summary>
    /// Passing is enabled on 25% of entries.
    /// </summary>
    float _chanceToPasse = .25f;

    bool _isPasse;
    float _distanceToShoot;

    public override void OnStart(SuperState superState)
    {
        if(Random.value < _chanceToPasse)
            _isPasse = true;

        // The shot distance lies between 15 and 30 units and is rerolled on each entry.
        _distanceToShoot = Random.Range(15f, 30f);
    }

    public override void Update(SuperState superState)
    {
        Vector3 enemyCage = _player.myTeam.ennemiMap.cage.position;

        if(superState is HaveChicken)
        {
            _character.agent.velocity = SeekAndAvoid();
        }
        else
        {
            _character.agent.velocity = _steering.Seek(_character.gameObject, enemyCage, _character.speed);
        }

        // The held-chicken check keeps a character without the chicken from switching to
        // shootCage.
        if(Vector3.Distance(_character.transform.position, enemyCage) < _distanceToShoot && _character.chickenHolded != null)
        {
            superState.SwitchState(superState.shootCage);
        }


        //Check if we need pass a chicken
        if(!_isPasse || _character.chickenHolded == null) { return;}

        // Reached only when passing was rolled and the chicken is held. It looks for any teammate
        // in a 15-unit sweep and keeps the last one found.
        Character target = null;
        RaycastHit[] hitAll = Physics.SphereCastAll(_character.transform.position, 15f, _character.transform.position, .1f);
        foreach(RaycastHit hit in hitAll)
        {
            if(hit.transform.GetComponent<Character>() != null)
            {
                Character possibleTarget = hit.transform.GetComponent<Character>();
                // Nearby teammates other than the carrier count as pass targets.
                if(possibleTarget.myTeam == _character.myTeam && possibleTarget != _character)
                {
                    target = possibleTarget;
                }
            }
        }

        if(target != null)
        {
            superState.SwitchState(superState.passe);
            superState.passe.SetTarget(target);
        }

        // This stop is skipped whenever the pass check above returns early.
        if(Vector3.Distance(enemyCage,_character.transform.position) <= .5)      //if character is arrive, we can stop
        {
            _character.agent.velocity = Vector3.zero;
        }
    }

    public override void OnQuit(SuperState superState)
    {
        _isPasse = false;
    }

    private Vector3 SeekAndAvoid()
    {
        // Fallback velocity, used only when all the ray contributions cancel to exactly zero.
        Vector3 velo = _steering.Seek(_character.gameObject, _player.myTeam.ennemiMap.fondCamp.position, _character.speedWithChicken);

        int rayCount = 51;
        float dist = 10;
        float range = 90f;   //Degrees

        // Faces the enemy back zone first, so the fan of rays below is centred on that direction.
        _character.transform.LookAt(_player.myTeam.ennemiMap.fondCamp.position);

        Vector3 vectorRay = Vector3.zero;


        for (int i = 0; i < rayCount; i++) //Lance tous les raycast
        {   
            // Angles run from -90 degrees at i=0 in steps of 180/51 (about 3.5 degrees) to about
            // 86.5 degrees at i=50, about the character's up axis, and each ray is 10 units long.
            // For example, i=25 gives 25/51*180-90, about -1.8 degrees, nearly straight ahead.
            Vector3 dir = Quaternion.AngleAxis((((float)i / (float)rayCount) * range * 2) - range, _character.transform.up) * _character.transform.forward * dist;
            RaycastHit hit;

            if (Physics.Raycast(new Ray(_character.transform.position, dir), out hit, dist))
            {
                if (hit.transform.GetComponent<Character>() && hit.transform.gameObject != _character.gameObject)
                {
                    // A ray that hits another character pushes the sum away from that direction. A
                    // free ray, or one hitting anything else, adds its direction, each weighted by
                    // speedWithChicken/51.
                    vectorRay -= (1f/(float)rayCount) * _character.speedWithChicken * dir;
                }
                else
                {
                    vectorRay += (1f/(float)rayCount) * _character.speedWithChicken * dir;
                }
                
            }
            else
            {
                vectorRay += (1f/(float)rayCount) * _character.speedWithChicken * dir;
            }
        }

        if(vectorRay != Vector3.zero)
        {
            // Keeps the direction of the sum and rescales it to speedWithChicken.
            return Vector3.Normalize(vectorRay) * _character.speedWithChicken;
        }
        else
        {
            return velo;
        }
        
    }
}
