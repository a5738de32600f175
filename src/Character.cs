/*
 * Drives one player's character: each frame Update runs the bonus, expulsion, speed, shield,
 * tackle-cooldown and slap-counter timers, then pushes state to the animator. Normal movement goes
 * through the NavMeshAgent, but Dash, Hit and Stun hand the body to the Rigidbody by making it
 * non-kinematic and the capsule a trigger, and EndDash and HitUpdate hand it back. Dropping,
 * throwing, passing and stealing all act on the Poule in chickenHolded, and the owning
 * GenericPlayer shares the charge state (isLoading, launchForce, currentLoadingTime) that Hit,
 * Stun and ShootChicken reset. InitCharacter has to run first, since it is what fetches _rb.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
    /// <summary>
    /// Pool that Update draws a random bonus from; it needs at least one entry by the time the
    /// bonus timer runs out.
    /// </summary>
    public List<DelegateTest> allBonus = new List<DelegateTest>();

    /// <summary>
    /// Number of slaps within the reset window after which Hit escalates to Stun; with 3, the third
    /// slap stuns.
    /// </summary>
    public int slapResistance = 3;

    #region Components
    [Header("Components")]
    public NavMeshAgent agent;
    private Rigidbody _rb;
    public Image bonusIm;
    public Image bonusBand;
    public Animator anim;
    public GameObject SlapVFX;
    #endregion

    #region External Objects
    [Header("ExternObjects")]
    public Poule chickenHolded;
    public Team myTeam;
    public CameraShake shaker;
    public GenericPlayer myPlayer;
    public Transform visuelRoot;
    public GameObject visual;
    public UiPlayer uiPlayer;
    public Board board;
    public GameObject launchVFX;
    public Color yellowColor;
    public Image arrowBase;
    public Image arrowEnd;
    public PlayersFx playerFx;
    #endregion

    #region State
    [Header("Booleans")]
    public bool isTacle;
    public bool isEndDash;
    public bool isAttack;
    public bool isdrop;
    public bool isShield;
    public bool isHit;
    public bool isLaunching;
    public bool isSlow;
    public bool isSpeedUp;
    public bool dashBuff;
    public bool isMeteorite;
    /// <summary>
    /// Slaps taken since the last reset; Hit increments it and Update zeroes it once
    /// currentTimeToResetTank runs out.
    /// </summary>
    public int currentSlapTanked;
    public bool tractorSpawn;
    public bool isOut;
    public bool turnOut;
    /// <summary>
    /// Force level recorded by StartShootChicken and read by ShootChicken when the throw is
    /// released; zeroed after each throw and each round.
    /// </summary>
    private int _launchForceLevel;
    #endregion

    #region Timers
    [Header("Timers")]
    public  float timeToResetSlapTanked = 2f;
    public float currentTimeToResetTank;
    public float stunTimer = 1f;
    public float tackleCd = 1f;
    private float currentStunTime;
    private float currentTackleCd;
    [SerializeField] private float currentShieldTime;
    public float shieldTimer = 3f;
    public float SpeedBuffTimer = 5f;
    public float ExplusionTimer = 3f;
    /// <summary>
    /// Seconds left before a random bonus is handed out; after each grant it is refilled to 5, not
    /// to its starting value.
    /// </summary>
    public float GenerateBonus = 7f;
    #endregion

    #region Configuration
    [Header("Configuration")]
    [SerializeField] private Transform dropChickenPos;
    [SerializeField] private MeshRenderer visualColor;
    public float speed;
    public float speedWithChicken;
    public float slowSpeed;
    public Transform holdChickenPosition;
    public Transform chargeHand;
    public float dashForce;
    public float dashForceWithBonus;
    [SerializeField] private SphereCollider dashCollider;
    #endregion

    #region Dev Tools
    [Header("Outils Dev")]
    [SerializeField] private float knockBackForce = 2f;
    #endregion

    private void Update()
    {
        #region Bonus Generation
        // Counts down only while no bonus is held and the match is in play, so the timer pauses
        // while a bonus waits to be used and outside play.
        if (myPlayer.currentBonusEquip == null && MatchManager.instance.matchState == MatchState.Playing)
        {
            GenerateBonus -= Time.deltaTime;
        }

        if(GenerateBonus <= 0 && myPlayer.currentBonusEquip == null)
        {
            // Random.Range with int arguments excludes the upper bound, so i covers the valid
            // indexes 0 to Count-1.
            int i = Random.Range(0, allBonus.Count);
            myPlayer.currentBonusEquip = allBonus[i];
            UiManager.instance.ChangeBonusImage(allBonus[i].bonusImage, myPlayer);
            GenerateBonus = 5;
        }
        #endregion

        #region Chicken Management
        // Clears the local reference once the match's current chicken has been caught by another
        // character, so this one no longer counts or animates as its holder.
        if (chickenHolded != null && MatchManager.instance.currentChicken.capturedByChara != this)
        {
            chickenHolded = null;
        }
        #endregion

        #region Expulsion Handling
        // While expelled, the character is kept stunned every frame until ExplusionTimer runs out,
        // which then starts again for the next expulsion.
        if (isOut && MatchManager.instance.matchState == MatchState.Playing && ExplusionTimer >= 0)
        {
            isHit = true;
            turnOut = true;
            ExplusionTimer -= Time.deltaTime;
            if(ExplusionTimer <= 0)
            {
                isOut = false;
                ExplusionTimer = 3;
            }
            
        }
        #endregion

        #region Activate Special Effect 
        if (isMeteorite)
        {
            // Each flag is consumed on the next frame: the request is handed on and the flag
            // cleared so it fires only once.
            board.meteoreufActive = true;
            isMeteorite = false;
        }

        if (tractorSpawn)
        {
            // Finds the TractorSpawn child under the Terrain object by name on every use; both
            // objects must exist under exactly those names.
            GameObject.Find("Terrain").transform.Find("TractorSpawn").gameObject.transform.GetComponent<TractorSpawn>().isTractorActivate = true;
            tractorSpawn = false;
        }

        if(isSpeedUp)
        {
            // The buff writes fixed speeds over the configured ones, and expiry writes 23 and 18,
            // so after a buff the character runs at those values whatever speed and
            // speedWithChicken held before. The timer refills to 4 s, so only the first buff can
            // run the full 5 s default.
            speed = 35;
            speedWithChicken = 35;
            SpeedBuffTimer -= Time.deltaTime;
            if(SpeedBuffTimer <= 0)
            {
                SpeedBuffTimer = 4f;
                speed = 23;
                speedWithChicken = 18;
                isSpeedUp = false;
            }
        }

        if (isShield)
        {
            // The countdown runs only while shielded; otherwise the timer is held at shieldTimer
            // so every shield starts with its full duration, and the Shield child's renderer is
            // hidden each frame.
            currentShieldTime -= Time.deltaTime;
            if (currentShieldTime <= 0)
            {
                isShield = false;
                currentShieldTime = shieldTimer;
            }
        }
        else
        {
            transform.Find("Shield").GetComponent<MeshRenderer>().enabled = false;
            currentShieldTime = shieldTimer;
        }
        #endregion

        // Dash refuses to start until this cooldown, set by EndDash and InitNewRound, reaches
        // zero.
        if (currentTackleCd > 0)
        {
            currentTackleCd -= Time.deltaTime;
        }

        if (currentSlapTanked > 0)
        {
            // Hit refills currentTimeToResetTank on every slap, so the counter clears only after
            // timeToResetSlapTanked seconds with no slap; with the default 2 s, three slaps each
            // less than 2 s apart reach a resistance of 3.
            currentTimeToResetTank -= Time.deltaTime;
            if (currentTimeToResetTank <= 0)
            {
                currentSlapTanked = 0;
            }
        }

        // The stun icon follows isHit, which covers slap knockback, stuns and expulsion alike.
        uiPlayer.visuelStun.SetActive(isHit);

        SetAnimationParameters();
    }

    /// <summary>
    /// Pushes movement, holding, stun and charge state to the animator each frame; Charge is first
    /// copied from the player's loading flag, then forced off when nothing is held or the character
    /// is stunned, so a leftover isLoading cannot play the charge pose.
    /// </summary>
    public void SetAnimationParameters()
    {
        anim.SetFloat("Speed", agent.velocity.magnitude);
        anim.SetBool("Hold", chickenHolded != null);
        anim.SetBool("Stun", isHit);
        anim.SetBool("Charge", myPlayer.isLoading);

        if(chickenHolded == null || isHit)
        {
            anim.SetBool("Charge", false);
        }

        if(MatchManager.instance.currentChicken != null)
        {
            // Distance is refreshed only while a chicken exists; otherwise the animator keeps its
            // last value.
            anim.SetFloat("Distance", Vector3.Distance(MatchManager.instance.currentChicken.transform.position, transform.position));
        }
        
    }

    #region Mouvement

    /// <summary>
    /// Must run before InitNewRound and the per-frame methods, because it resolves _rb, board and
    /// the hand transforms they use. The last forceTimers entry is the full-charge time that sets
    /// the charge animation speed, so forceTimers may not be empty.
    /// </summary>
    public void InitCharacter()
    {
        playerFx = GetComponentInChildren<PlayersFx>();
        uiPlayer = GetComponentInChildren<UiPlayer>();
        board = MatchManager.instance.map.board.GetComponent<Board>();
        agent = GetComponent<NavMeshAgent>();
        _rb = GetComponent<Rigidbody>();
        holdChickenPosition = visual.GetComponent<AnimationControler>().holdChicken;
        chargeHand = visual.GetComponent<AnimationControler>().chargeHand;
        float x = myPlayer.forceTimers[myPlayer.forceTimers.Count - 1];
        visual.GetComponent<AnimationControler>().SetChargeAnimSpeed(x);
        InitNewRound();
    }

    /// <summary>
    /// Returns every per-round flag, timer and velocity to its starting value so no dash, throw,
    /// buff or stun carries over; the Rigidbody is made kinematic again so the NavMeshAgent drives
    /// the body.
    /// </summary>
    public void InitNewRound()
    {
        isEndDash = false;
        isShield = false;
        isLaunching = false;
        isTacle = false;
        isAttack = false;
        dashCollider.enabled = false;
        myPlayer.isLoading = false;
        isAttack = false;
        isSlow = false;
        if (isSpeedUp)
        {
            // A speed bonus cut short by the round gives back the speeds its expiry gives back.
            speed = 23;
            speedWithChicken = 18;
        }
        isSpeedUp = false;
        dashBuff = false;
        // Assigned after the speed-buff reset so the agent starts the round at the restored speed.
        agent.speed = speed;
        chickenHolded = null;
        myPlayer.launchForce = 0;
        _launchForceLevel = 0;
        currentSlapTanked = 0;
        currentStunTime = stunTimer;
        currentShieldTime = shieldTimer;
        currentTackleCd = tackleCd;
        agent.velocity = Vector3.zero;
        _rb.velocity = Vector3.zero;
        _rb.isKinematic = true;
    }

    /// <summary>
    /// Ignores input while expelled or mid-dash, when the Rigidbody owns the motion. agent.speed is
    /// left alone while charging a throw, because GenericPlayer.ShootCharge lowers it per charge
    /// level, and right after a dash, where EndDash set slowSpeed until SetNormalSpeed clears
    /// isEndDash.
    /// </summary>
    public void Move(Vector3 movVec)
    {
        if(isOut)
        {
            return;
        }

        if (isTacle)
        {
            return;
        }

        if (chickenHolded != null)
        {
            if (!myPlayer.isLoading)
            {
                agent.speed = speedWithChicken;
            }
        }
        else
        {
            if(!isEndDash)
            {
                agent.speed = speed;
            }

        }

        // Input magnitude scales the result: a half-tilted input (0,0,0.5) at speed 23 gives a
        // velocity of 11.5.
        agent.velocity = movVec * agent.speed;

    }
    /// <summary>
    /// Counts the stun down and, when it runs out, gives the body back to the NavMeshAgent:
    /// kinematic Rigidbody, agent enabled, solid capsule. The timer refills to stunTimer, so a slap
    /// after a finished stun lasts stunTimer, while Stun sets twice that.
    /// </summary>
    public void HitUpdate()
    {

        currentStunTime -= Time.deltaTime;
        // Clearing isTacle keeps a stunned character's contacts from counting as a tackle in the
        // collision handlers.
        isTacle = false;
        if (currentStunTime <= 0)
        {

            _rb.isKinematic = true;
            isHit = false;
            agent.enabled = true;
            currentStunTime = stunTimer;
            GetComponent<CapsuleCollider>().isTrigger = false;
        }
    }

    /// <summary>
    /// Leaves the chicken on the ground at dropChickenPos; does nothing without a chicken or while
    /// isdrop is false.
    /// </summary>
    public void DropChicken()
    {
        if (chickenHolded == null)
        {
            return;
        }
        if (!isdrop)
        {
            return;
        }
        chickenHolded.isOnGround = true;
        chickenHolded.FreeByPlayer(dropChickenPos.position, true);
        chickenHolded = null;
        UpdateAgentAngularSpeed();
    }

    /// <summary>
    /// Ends a throw begun by StartShootChicken. The chicken is fired at the stored force level only
    /// if it is still held and isdrop is set, but time scale, slow-motion sound, charge bar and
    /// launch state are reset in every case.
    /// </summary>
    public void ShootChicken()
    {
        if (chickenHolded != null && isdrop)
        {
            if (_launchForceLevel >= 1)
            {
                AudioManager.Instance.SoundFire();
            }
            // The chicken takes the character's facing before it is handed to ShootByPlayer along
            // with dropChickenPos and the force level.
            chickenHolded.gameObject.transform.rotation = transform.rotation;
            chickenHolded.gameObject.transform.forward = transform.forward;
            chickenHolded.ShootByPlayer(dropChickenPos.position, _launchForceLevel);
            chickenHolded = null;
            UpdateAgentAngularSpeed();
        }
        Time.timeScale = 1;

        AudioManager.Instance.SoundSlowOut();

        launchVFX.SetActive(false);
        _launchForceLevel = 0;
        myPlayer.currentLoadingTime = 0;
        isLaunching = false;
    }

    /// <summary>
    /// Starts the throw animation and records forceLevel for ShootChicken; isLaunching stops
    /// repeated calls from restarting the throw. Levels 2 and up slow the whole game to a fifth of
    /// normal speed until ShootChicken, Hit or Stun sets timeScale back to 1.
    /// </summary>
    public void StartShootChicken(int forceLevel)
    {
        if (chickenHolded == null)
        {
            return;
        }

        if (!isdrop)
        {
            return;
        }

        if (!isLaunching)
        {
            if(forceLevel >= 2)
            {
                Time.timeScale = 0.2f;
            }
            AudioManager.Instance.SoundSlowIn();
            anim.SetTrigger("Throw");
            isLaunching = true;
            _launchForceLevel = forceLevel;
        }
    }

    /// <summary>
    /// Turns toward the first teammate found within 20 units, in OverlapSphere order and not
    /// necessarily the nearest, then fires the chicken at force level 0; with no teammate in range
    /// it goes straight ahead.
    /// </summary>
    public void PassChicken()
    {
        if (chickenHolded == null)
        {
            return;
        }

        if (!isdrop)
        {
            return;
        }
        launchVFX.SetActive(false);
        Collider[] colliders = Physics.OverlapSphere(transform.position, 20f);

        foreach (Collider c in colliders)
        {
            // OverlapSphere also returns colliders that only touch the sphere, so the centre
            // distance is checked again. The root test skips this character's own colliders when
            // it is a root object.
            if (Vector3.Distance(transform.position, c.transform.position) < 20f && c.GetComponent<Character>() != null && c.transform.root != transform && myTeam == c.GetComponent<Character>().myTeam)
            {
                transform.LookAt(c.transform.position);

                break;
            }
        }
        chickenHolded.gameObject.transform.rotation = transform.rotation;
        chickenHolded.gameObject.transform.forward = transform.forward;
        chickenHolded.ShootByPlayer(dropChickenPos.position, 0);
        chickenHolded = null;
        UpdateAgentAngularSpeed();
    }

    /// <summary>
    /// Starts a tackle, refused while expelled, slapping, holding a chicken, already dashing or on
    /// cooldown. The character faces its current movement, the agent is stopped and the Rigidbody
    /// takes over at dashForce, or once at dashForceWithBonus when dashBuff is set. The capsule
    /// becomes a trigger so OnTriggerEnter reports tackled characters; EndDash undoes all of this.
    /// </summary>
    public void Dash()
    {
        if(isOut)
        {
            return;
        }

        if (isAttack)
        {
            return;
        }

        if(chickenHolded != null)
        {
            return;
        }

        if (isTacle)
        {
            return;
        }

        if (currentTackleCd > 0)
        {
            return;
        }

        if(AudioManager.Instance != null && !dashBuff)
        {
            AudioManager.Instance.SoundDash();
        }
        else if(AudioManager.Instance != null && dashBuff)
        {
            AudioManager.Instance.SoundSuperDash();
        }


        isAttack = false;

        // Facing is taken from the agent velocity before that velocity is zeroed below, so these
        // steps must stay in this order.
        Vector3 toLook = transform.position + agent.velocity;

        transform.LookAt(toLook);

        anim.SetTrigger("Dash");

        agent.velocity = Vector3.zero;
        _rb.isKinematic = false;
        if (dashBuff)
        {
           
            _rb.velocity = dashForceWithBonus * transform.forward;
            dashBuff = false;
        }
        else
        {
            _rb.velocity = dashForce * transform.forward;
        }

        isTacle = true;
        dashCollider.enabled = true;

        GetComponent<CapsuleCollider>().isTrigger = true;
    }

    /// <summary>
    /// Returns motion to the agent, starts the tackle cooldown and leaves the character at
    /// slowSpeed; isEndDash keeps Move from restoring normal speed until SetNormalSpeed runs.
    /// </summary>
    public void EndDash()
    {
        _rb.isKinematic = true;
        _rb.velocity = Vector3.zero;
        _rb.angularVelocity = new Vector3(0f, 0f, 0f);
        currentTackleCd = tackleCd;
        agent.speed = slowSpeed;
        dashCollider.enabled = false;
        isTacle = false;
        isEndDash = true;

        GetComponent<CapsuleCollider>().isTrigger = false;
    }

    public void SetNormalSpeed()
    {
        isAttack = false;
        isTacle = false;
        isEndDash = false;
    }
    #endregion

    #region Steal and capture chicken
    /// <summary>
    /// Moves the victim's chicken to this character unless the victim has none or is shielded: the
    /// chicken is first freed at the victim's drop point, then caught by this character. The
    /// stealer's stats entry is read, given one more steal and 40 points, and stored back.
    /// </summary>
    public void TryStealChicken(Character victim)
    {
        if (victim.chickenHolded == null || victim.isShield)
        {
            return;
        }

        Poule ch = victim.chickenHolded;
        ch.FreeByPlayer(victim.dropChickenPos.position, true);
        ch.CatchedByPlayer(this);

        //DataManager
        GamePlayerData p = DataManager.instance.gamePlayerDatas[myPlayer.playerName];
        p.steal++;
        p.score += 40;
        DataManager.instance.gamePlayerDatas[myPlayer.playerName] = p;
    }
    #endregion

    #region Slap
    /// <summary>
    /// Only starts the slap. It plays the miss sound and the animation and sets isAttack, which
    /// blocks dashes and further slaps until EndSlap clears it. The hit test itself is done by
    /// Slap.
    /// </summary>
    public void StartSlap()
    {
        if (isAttack)
        {
            return;
        }

        if(chickenHolded != null)
        {
            return;
        }

        if (isTacle)
        {
            return;
        }

        if(isOut)
        { 
            return; 
        }

        AudioManager.Instance.SoundMissSlap();
        anim.SetTrigger("Attaque");
        isAttack = true;
        isTacle = false;
        isEndDash = false;
    }

    public void EndSlap()
    {
        isAttack = false;
        isTacle = false;
        isEndDash = false;
    }

    /// <summary>
    /// Hits everything in front of the character: colliders within 5 units whose direction is at
    /// most 90° from the facing, a half-disc. Enemy characters that are neither stunned nor dashing
    /// are knocked away from the slapper. Every other collider, teammates included, is tested as a
    /// chicken to push or a bonus container to damage.
    /// </summary>
    public void Slap()
    {
        isTacle = false;
        isEndDash = false;

        Collider[] colliders = Physics.OverlapSphere(transform.position, 5f);



        foreach (Collider c in colliders)
        {

            if (Vector3.Distance(transform.position, c.transform.position) < 12f && Vector3.Angle(transform.forward, c.transform.position - transform.position) <= 90f)
            {
                if (c.GetComponent<Character>() != null && !c.GetComponent<Character>().isHit && c.transform.root != transform && myTeam != c.GetComponent<Character>().myTeam && !c.GetComponent<Character>().isTacle)
                {
                    c.GetComponent<Character>().Hit(c.transform.position - transform.position, myPlayer.playerName);
                }
                else
                {
                    if (c.GetComponent<Poule>() != null)
                    {
                        c.GetComponent<Poule>().Slapped(transform.forward);
                    }
                    if (c.GetComponent<BonusContainer>() != null)
                    {
                        c.GetComponent<BonusContainer>().hp--;
                    }
                }
            }
        }
    }
    #endregion

    #region UV Status

    /// <summary>
    /// Handles one slap; dashing or shielded characters ignore it. A character charging a throw is
    /// stunned at once. Any other character is knocked back at knockBackForce, its slap counter
    /// goes up and the counter's reset window refills. With slapResistance 3, the third slap in a
    /// row calls Stun with isFromHit true, which keeps this knockback instead of replacing it.
    /// </summary>
    public void Hit(Vector3 direction, string attackerName)
    {
        if (isTacle)
        {
            return;
        }
        if (isShield)
        {
            return;
        }
        // Plays the per-character slap sound picked by uiPlayer.charactere; ?. skips it when no
        // delegate is stored at that index.
        AudioManager.Instance.slapChara[uiPlayer.charactere]?.Invoke();
        Instantiate(SlapVFX, transform.position, transform.rotation);
        isAttack = false;
        launchVFX.SetActive(false);
        if (isLaunching)
        {
            // Cut short, the throw animation never calls ShootChicken, so its slow motion ends here.
            Time.timeScale = 1;
            AudioManager.Instance.SoundSlowOut();
            isLaunching = false;
        }
        if (myPlayer.isLoading)
        {
            // Returning here leaves the slap counter untouched, so a stun taken while charging
            // does not count toward slapResistance.
            Stun(direction, attackerName, false);
            return;
        }
        anim.SetTrigger("StunT");
        myPlayer.launchForce = 0;
        myPlayer.isLoading = false;
        myPlayer.currentLoadingTime = 0;
        isEndDash = false;
        isTacle = false;
        isAttack = false;
        agent.velocity = Vector3.zero;
        // Same hand-over as Dash: a dynamic Rigidbody and a trigger capsule let the knockback
        // carry the body until HitUpdate makes it kinematic again.
        _rb.isKinematic = false;
        GetComponent<CapsuleCollider>().isTrigger = true;
        isHit = true;
        _rb.velocity = ((direction.normalized) * knockBackForce);
        currentTimeToResetTank = timeToResetSlapTanked;
        ++currentSlapTanked;
        if(currentSlapTanked >= slapResistance)
        {
            Stun(direction, attackerName, true);
        }
    }

    /// <summary>
    /// Longer incapacitation used by tackles, slaps during a charge and the slapResistance limit;
    /// shields and dashing still block it. It cancels any throw and charge, drops a held chicken
    /// when an attacker is named, credits that attacker with a stun and 15 points, and sets the
    /// stun to twice stunTimer.
    /// </summary>
    public void Stun(Vector3 direction, string attackerName, bool isFromHit)
    {
        if (isTacle)
        {
            return;
        }
        if (isShield)
        {
            return;
        }

        launchVFX.SetActive(false);
        if (isLaunching)
        {
            // Cut short, the throw animation never calls ShootChicken, so its slow motion ends here.
            Time.timeScale = 1;
            AudioManager.Instance.SoundSlowOut();
            isLaunching = false;
        }
        isAttack = false;
        anim.SetTrigger("StunT");
        anim.SetBool("Charge", false);
        isTacle = false;
        isEndDash = false;
        isAttack = false;
        isTacle = false;
        myPlayer.currentLoadingTime = 0;
        myPlayer.launchForce = 0;
        myPlayer.isLoading = false;
        _rb.isKinematic = false;
        GetComponent<CapsuleCollider>().isTrigger = true;
        // A stun from Hit keeps the full slap knockback; other stuns push at a tenth of
        // knockBackForce, 0.2 with the default of 2.
        if (!isFromHit)
        {
            _rb.velocity = ((direction.normalized) * (knockBackForce / 10));
        }
        isHit = true;

        // With a null attackerName the chicken stays held and no stats are credited.
        if (chickenHolded != null && attackerName != null)
        {
            DropChicken();
        }

        //DataManager
        if(attackerName != null)
        {
            GamePlayerData p = DataManager.instance.gamePlayerDatas[attackerName];
            p.stun++;
            p.score += 15;
            DataManager.instance.gamePlayerDatas[attackerName] = p;
        }


        currentStunTime = 2 * stunTimer;
    }
    #endregion


    /// <summary>
    /// Sets a turn rate so high that the agent faces its heading almost at once; it runs on every
    /// chicken catch and after each drop, throw and pass.
    /// </summary>
    private void UpdateAgentAngularSpeed()
    {
        agent.angularSpeed = 100000f;
    }

    /// <summary>
    /// The event is static, so the handler is removed in OnDisable to keep disabled characters from
    /// reacting. isdrop, set here, gates dropping, throwing and passing.
    /// </summary>
    private void OnEnable()
    {
        Poule.OnChickenCatched += UpdateAgentAngularSpeed;
        isdrop = true;
    }

    private void OnDisable()
    {
        Poule.OnChickenCatched -= UpdateAgentAngularSpeed;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Vector3 cone = Vector3.forward * 3;
        Quaternion angle = Quaternion.Euler(0, 90, 0);
        cone = transform.rotation * angle * cone;
        Gizmos.DrawLine(transform.position, transform.position + cone);

        cone = Vector3.forward * 3;
        angle = Quaternion.Euler(0, -90, 0);
        cone = transform.rotation * angle * cone;
        Gizmos.DrawLine(transform.position, transform.position + cone);
        Gizmos.color = Color.yellow;

        cone = Vector3.forward * 25;
        angle = Quaternion.Euler(0, 45, 0);
        cone = transform.rotation * angle * cone;
        Gizmos.DrawLine(transform.position, transform.position + cone);

        cone = Vector3.forward * 25;
        angle = Quaternion.Euler(0, -45, 0);
        cone = transform.rotation * angle * cone;
        Gizmos.DrawLine(transform.position, transform.position + cone);
    }

    /// <summary>
    /// Tackle contact: while dashing, an enemy that is not already stunned has its chicken stolen
    /// and is then stunned. The steal must come first, because Stun with an attacker name drops the
    /// victim's chicken. OnTriggerEnter repeats the rule because the capsule is a trigger during a
    /// dash.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (isTacle && collision.collider.GetComponent<Character>() != null && !collision.collider.GetComponent<Character>().isHit && myTeam != collision.collider.GetComponent<Character>().myTeam)
        {
            TryStealChicken(collision.collider.GetComponent<Character>());
            collision.collider.GetComponent<Character>().Stun(collision.transform.position - transform.position, myPlayer.playerName, false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Carrying a chicken into a Cage trigger calls Boom on it and empties the character's
        // hands.
        if (other.GetComponent<Cage>())
        {
            if(chickenHolded != null)
            {
                chickenHolded.GetComponent<Poule>().Boom();
                chickenHolded = null;
            }
            
        }
        // Same tackle rule as in OnCollisionEnter.
        if (isTacle && other.GetComponent<Character>() != null && !other.GetComponent<Character>().isHit && myTeam != other.GetComponent<Character>().myTeam)
        {
            TryStealChicken(other.GetComponent<Character>());
            other.GetComponent<Character>().Stun(other.transform.position - transform.position, myPlayer.playerName, false);
        }
    }
}
