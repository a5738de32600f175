using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

/// <summary>
/// The chicken with a fuse. Loose, it runs from the nearest character; a character touching it
/// catches it and carries it; thrown or slapped, it flies forward until it lands or meets a wall. When the fuse
/// runs out, or when it enters a cage, it explodes once, crediting the team in whose opponents'
/// camp it blew up.
/// </summary>
public class Poule : MonoBehaviour
{
    public delegate void ChickenCatched();
    public delegate void ChickenSoonBoom();
    public delegate void ChickenBoom(TeamColor team);

    /// <summary>
    /// Raised after capturedByChara is set, so listeners read the new holder.
    /// </summary>
    public static event ChickenCatched OnChickenCatched;
    /// <summary>
    /// Raised once per chicken, when the fuse gets below boomSoonTime.
    /// </summary>
    public static event ChickenSoonBoom OnChickenSoonBoom;
    /// <summary>
    /// Raised once per chicken, with the team credited for the explosion.
    /// </summary>
    public static event ChickenBoom OnChickenBoom;

    [Header("Components")]
    public NavMeshAgent agent;

    [Header("State")]
    public Character capturedByChara;
    public bool isOnGround = true;
    /// <summary>
    /// Seconds left on the fuse; MatchManager draws it at each new round.
    /// </summary>
    public float currentTimer;
    public bool isBoomSoon;
    /// <summary>
    /// Debug pause: a loose chicken stands still instead of running away.
    /// </summary>
    public bool isAIPause;

    [Header("Fuite")]
    [SerializeField] private float fleeSpeed = 14f;
    /// <summary>
    /// The chicken only runs from a character closer than this.
    /// </summary>
    [SerializeField] private float fleeDistance = 12f;

    [Header("Lancer")]
    [SerializeField] private float flightSpeed = 30f;
    /// <summary>
    /// A pass (force level 0) flies passDistance, as far as Character.PassChicken looks for a
    /// teammate; a throw flies distancePerForceLevel for each force level and one more.
    /// </summary>
    [SerializeField] private float passDistance = 20f;
    [SerializeField] private float distancePerForceLevel = 10f;
    [SerializeField] private float flightHeight = 2f;
    [SerializeField] private float slapDistance = 6f;
    [SerializeField] private float slapHeight = 1f;
    [SerializeField] private float minFlightDuration = 0.25f;

    [Header("Mèche")]
    [SerializeField] private float boomSoonTime = 3f;

    private SteeringTools _steering = new SteeringTools();
    private Character _lastHolder;
    private Character _thrower;
    private bool _isPass;
    private bool _isFlying;
    private bool _isBoomed;
    private Vector3 _flightStart;
    private Vector3 _flightVelocity;
    private float _flightDuration;
    private float _flightTime;
    private float _arcHeight;
    private float _groundHeight;

    private void Awake()
    {
        if (agent == null)
        {
            agent = GetComponent<NavMeshAgent>();
        }

        // The chicken is spawned on the ground; landings come back to this height.
        _groundHeight = transform.position.y;
    }

    #region Movement
    /// <summary>
    /// Called by MatchManager each Playing frame: carried, it follows the holder's hands; thrown,
    /// it flies on; loose, it runs from the nearest character.
    /// </summary>
    public void MoveChicken()
    {
        if (capturedByChara != null)
        {
            FollowHolder();
            return;
        }

        if (_isFlying)
        {
            Fly();
            return;
        }

        if (isAIPause)
        {
            agent.velocity = Vector3.zero;
            return;
        }

        RunAway();
    }

    private void FollowHolder()
    {
        transform.position = capturedByChara.holdChickenPosition.position;
        transform.rotation = capturedByChara.transform.rotation;

        // The agent is off while carried; its velocity mirrors the holder's for the AI's
        // predictions.
        agent.velocity = capturedByChara.agent.velocity;
    }

    /// <summary>
    /// Moves along a straight line at ground level with a parabolic height on top, from the
    /// launch height down to the ground, and lands at the end, or where it is when the next step
    /// would go into a wall.
    /// </summary>
    private void Fly()
    {
        _flightTime += Time.deltaTime;
        float t = Mathf.Clamp01(_flightTime / _flightDuration);

        Vector3 position = _flightStart + _flightVelocity * (_flightDuration * t);
        position.y = Mathf.Lerp(_flightStart.y, _groundHeight, t) + 4f * _arcHeight * t * (1f - t);
        if (Physics.OverlapSphere(position, 0.5f).Any(c => c.GetComponent<Wall>() != null))
        {
            Land();
            return;
        }
        transform.position = position;
        agent.velocity = _flightVelocity;

        if (t >= 1f)
        {
            Land();
        }
    }

    /// <summary>
    /// Flees the nearest character within fleeDistance; at the edge of the field (half the distance
    /// between the cages from the chicken spawn) the outward part of the run is dropped, so it runs
    /// along the edge.
    /// </summary>
    private void RunAway()
    {
        Character nearest = FindNearestCharacter();
        if (nearest == null || Vector3.Distance(nearest.transform.position, transform.position) > fleeDistance)
        {
            agent.velocity = Vector3.zero;
            return;
        }

        Vector3 desired = _steering.Flee(gameObject, nearest.transform.position, fleeSpeed);
        desired.y = 0f;

        Map map = MatchManager.instance.map;
        float fieldRadius = Vector3.Distance(map.blue.cage.position, map.red.cage.position) / 2f;
        Vector3 fromCentre = transform.position - map.chickenPos.position;
        fromCentre.y = 0f;
        if (fromCentre.magnitude > fieldRadius)
        {
            Vector3 outward = fromCentre.normalized;
            float outwardSpeed = Vector3.Dot(desired, outward);
            if (outwardSpeed > 0f)
            {
                desired -= outward * outwardSpeed;
            }
        }

        agent.velocity = desired;
    }

    private Character FindNearestCharacter()
    {
        List<Character> characters = new List<Character>(MatchManager.instance.blueTeam.myCharacters);
        characters.AddRange(MatchManager.instance.redTeam.myCharacters);

        Character nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (Character c in characters)
        {
            if (c.isOut)
            {
                continue;
            }

            float distance = Vector3.Distance(c.transform.position, transform.position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = c;
            }
        }

        return nearest;
    }

    /// <summary>
    /// The agent is off during the flight; the chicken moves itself from start along
    /// direction for distance, with the given arc height.
    /// </summary>
    private void StartFlight(Vector3 start, Vector3 direction, float distance, float height)
    {
        direction.y = 0f;
        direction = direction.normalized;

        _flightStart = start;
        _flightDuration = Mathf.Max(distance / flightSpeed, minFlightDuration);
        _flightVelocity = direction * (distance / _flightDuration);
        _flightTime = 0f;
        _arcHeight = height;
        _isFlying = true;
        isOnGround = false;

        transform.position = start;
        agent.enabled = false;
        agent.velocity = _flightVelocity;
    }

    private void Land()
    {
        _isFlying = false;
        _isPass = false;
        _thrower = null;
        isOnGround = true;

        Vector3 position = transform.position;
        position.y = _groundHeight;
        transform.position = position;

        agent.enabled = true;
        agent.velocity = Vector3.zero;
    }
    #endregion

    #region Fuse
    /// <summary>
    /// Called by MatchManager each Playing frame: counts the fuse down, warns once below
    /// boomSoonTime and explodes at zero.
    /// </summary>
    public void SetChickenTimer()
    {
        currentTimer -= Time.deltaTime;

        if (currentTimer <= boomSoonTime && !isBoomSoon)
        {
            isBoomSoon = true;
            OnChickenSoonBoom?.Invoke();
            AudioManager.Instance.SoundTimerPoule();
        }

        if (currentTimer <= 0f)
        {
            currentTimer = 0f;
            Boom();
        }
    }

    /// <summary>
    /// Explodes once. The team credited is the one whose opponents' cage is nearer; the last holder
    /// scores a goal if of that team, and the holder at the explosion, if any, counts one
    /// explosion.
    /// </summary>
    public void Boom()
    {
        if (_isBoomed)
        {
            return;
        }
        _isBoomed = true;

        Map map = MatchManager.instance.map;
        float toBlueCage = Vector3.Distance(transform.position, map.blue.cage.position);
        float toRedCage = Vector3.Distance(transform.position, map.red.cage.position);
        TeamColor team = toRedCage < toBlueCage ? TeamColor.Blue : TeamColor.Red;

        if (_lastHolder != null && _lastHolder.myTeam.team == team)
        {
            string playerName = _lastHolder.myPlayer.playerName;
            GamePlayerData p = DataManager.instance.gamePlayerDatas[playerName];
            p.goal++;
            p.goalSerie++;
            p.score += (int)ScoreData.Goal;
            DataManager.instance.gamePlayerDatas[playerName] = p;

            // The announcer list is read by index: one more goal, the next announce.
            List<UnityAction> annoncer = AudioManager.Instance.annoncer;
            annoncer[Mathf.Clamp(p.goalSerie - 1, 0, annoncer.Count - 1)]();
        }

        if (capturedByChara != null)
        {
            string playerName = capturedByChara.myPlayer.playerName;
            GamePlayerData p = DataManager.instance.gamePlayerDatas[playerName];
            p.explosed++;
            DataManager.instance.gamePlayerDatas[playerName] = p;
        }

        OnChickenBoom?.Invoke(team);
    }
    #endregion

    #region Player Interaction
    /// <summary>
    /// Sets both links (capturedByChara and the character's chickenHolded), then raises
    /// OnChickenCatched.
    /// </summary>
    public void CatchedByPlayer(Character chara)
    {
        if (chara == null || _isBoomed)
        {
            return;
        }

        _isFlying = false;
        _isPass = false;
        _thrower = null;
        isOnGround = false;

        capturedByChara = chara;
        _lastHolder = chara;
        chara.chickenHolded = this;

        agent.velocity = Vector3.zero;
        agent.enabled = false;
        FollowHolder();

        AudioManager.Instance.SoundChicken();

        OnChickenCatched?.Invoke();
    }

    /// <summary>
    /// Lets go at position: on the ground it stands there (at ground height); otherwise it falls
    /// from there to the ground.
    /// </summary>
    public void FreeByPlayer(Vector3 position, bool onGround)
    {
        Release();

        if (onGround)
        {
            position.y = _groundHeight;
            transform.position = position;
            isOnGround = true;
            agent.enabled = true;
            agent.velocity = Vector3.zero;
        }
        else
        {
            StartFlight(position, Vector3.zero, 0f, 0f);
        }
    }

    /// <summary>
    /// Throws the chicken forward (along its own forward, set by the thrower) from position; each
    /// force level adds distance. Force level 0 is a pass, which the thrower's teammates can catch
    /// in flight.
    /// </summary>
    public void ShootByPlayer(Vector3 position, int forceLevel)
    {
        Character thrower = capturedByChara;
        Release();

        _thrower = thrower;
        _isPass = forceLevel <= 0;
        float distance = _isPass ? passDistance : (forceLevel + 1) * distancePerForceLevel;
        StartFlight(position, transform.forward, distance, flightHeight);
    }

    /// <summary>
    /// Knocks a loose chicken along direction; a carried one stays in its holder's hands.
    /// </summary>
    public void Slapped(Vector3 direction)
    {
        if (capturedByChara != null || _isBoomed)
        {
            return;
        }

        _thrower = null;
        _isPass = false;
        Vector3 start = transform.position;
        StartFlight(start, direction, slapDistance, slapHeight);
    }

    /// <summary>
    /// Clears both links with the holder.
    /// </summary>
    private void Release()
    {
        if (capturedByChara != null && capturedByChara.chickenHolded == this)
        {
            capturedByChara.chickenHolded = null;
        }
        capturedByChara = null;
        _isFlying = false;
    }

    /// <summary>
    /// A standing character catches a loose chicken; in flight only a pass can be caught, by a
    /// teammate of the thrower.
    /// </summary>
    private void TryCatch(Character chara)
    {
        if (chara == null || capturedByChara != null || _isBoomed)
        {
            return;
        }

        if (chara.isHit || chara.isOut)
        {
            return;
        }

        if (MatchManager.instance.matchState != MatchState.Playing)
        {
            return;
        }

        if (_isFlying && (!_isPass || _thrower == null || chara == _thrower || chara.myTeam != _thrower.myTeam))
        {
            return;
        }

        CatchedByPlayer(chara);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Entering a cage, loose, thrown or carried, makes it explode.
        if (other.GetComponent<Cage>() != null)
        {
            Boom();
            return;
        }

        TryCatch(other.GetComponent<Character>());
    }

    private void OnCollisionEnter(Collision collision)
    {
        TryCatch(collision.collider.GetComponent<Character>());
    }
    #endregion
}
