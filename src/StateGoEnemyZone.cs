/*
 * Moves the character toward the enemy team's fondCamp point, asks for a shot when holding the
 * chicken within a random range of it, and may pass to a nearby teammate. Each entry rolls the
 * pass permission and the shot distance, and quitting clears the permission. Inside HaveChicken,
 * steering comes from SeekAndAvoid, which aims at fondCamp and repels the character from others
 * caught by a fan of rays; elsewhere it is a plain seek. The shot distance is measured to fondCamp
 * rather than to the cage.
 */
using UnityEngine;

public class StateGoEnemyZone : State
{
   SteeringTools _steering = new SteeringTools();
   
   /// <summary>
   /// Only 12% of entries allow passing.
   /// </summary>
   float _chanceToPasse = .12f;
    
    bool _isPasse;
    float _distanceToShoot;
    
    public override void OnStart(SuperState superState)
    {
        if(Random.value < _chanceToPasse)
            _isPasse = true;
            
        // The shot distance lies between 15 and 30 units from fondCamp and is rerolled on each
        // entry.
        _distanceToShoot = Random.Range(15f, 30f);
    }

    public override void Update(SuperState superState)
    {
        
        
        Vector3 enemyZone = _player.myTeam.ennemiMap.fondCamp.position;
            if(superState is HaveChicken)
            {
                _character.agent.velocity = SeekAndAvoid();
            }
            else
            {
                _character.agent.velocity = _steering.Seek(_character.gameObject, enemyZone, _character.speed);
            }

            // While holding, this runs every Update. The switch to shootCage happens before the
            // pass check, which can still switch to passe in the same call.
            if(Vector3.Distance(_character.transform.position, enemyZone) < _distanceToShoot && _character.chickenHolded != null)
            {
                superState.SwitchState(superState.shootCage);
            }
            
            //Check if we need pass a chicken
            if(!_isPasse || _character.chickenHolded == null) { return;}
            
            Character target = null;
            // Origin and direction are both the position with a 0.1 sweep, so this finds colliders
            // within about 15 units.
            RaycastHit[] hitAll = Physics.SphereCastAll(_character.transform.position, 15f, _character.transform.position, .1f);
            foreach(RaycastHit hit in hitAll)
            {
                if(hit.transform.GetComponent<Character>() != null)
                {
                    Character possibleTarget = hit.transform.GetComponent<Character>();
                    // The last teammate other than the carrier found in the sweep is the one chosen.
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
            
        // Reached only when the pass check did not return early, so an arriving carrier without a
        // pass roll keeps its velocity.
        if(Vector3.Distance(enemyZone,_character.transform.position) <= .5)      //if character is arrive, we can stop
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
        // Fallback velocity, returned only when the ray contributions cancel to exactly zero.
        Vector3 velo = _steering.Seek(_character.gameObject, _player.myTeam.ennemiMap.fondCamp.position, _character.speedWithChicken);

        int rayCount = 51;
        float dist = 10;
        float range = 90f;   //Degrees

        // LookAt makes transform.forward point at fondCamp, and the ray angles below are measured
        // from that direction.
        _character.transform.LookAt(_player.myTeam.ennemiMap.fondCamp.position);

        Vector3 vectorRay = Vector3.zero;


        for (int i = 0; i < rayCount; i++) //Lance tous les raycast
        {   
            var rota = _character.transform.rotation;
            // Spreads 51 rays of 10 units from -90 degrees up to about 86.5 degrees around the up
            // axis. For example, i=0 gives -90 degrees (fully to one side) and i=25 about -1.8
            // degrees.
            Vector3 dir = Quaternion.AngleAxis((((float)i / (float)rayCount) * range * 2) - range, _character.transform.up) * _character.transform.forward * dist;
            RaycastHit hit;

            if (Physics.Raycast(new Ray(_character.transform.position, dir), out hit, dist))
            {
                if (hit.transform.GetComponent<Character>() && hit.transform.gameObject != _character.gameObject)
                {
                    // Another character in a ray's path subtracts that ray's share of
                    // speedWithChicken/51, steering away from it. Free rays and rays hitting other
                    // objects add their share.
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
            // Keeps the direction of the summed rays and rescales it to the carrying speed.
            return Vector3.Normalize(vectorRay) * _character.speedWithChicken;
        }
        else
        {
            return velo;
        }
        
    }
}
