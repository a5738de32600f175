/*
 * Base for a player that owns a Character: subclasses supply MoveCharacter and DoActions, and
 * Update here runs the throw charge each frame. While isLoading is set and a chicken is held,
 * currentLoadingTime grows and launchForce climbs one level each time it passes the next
 * forceTimers entry. Meanwhile the carrying speed drops and the charge bar widens. Character reads
 * and resets this shared state when it throws, is hit or starts a round, and UseBonus spends the
 * bonus that Character.Update hands out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class GenericPlayer : MonoBehaviour
{
    #region Player Info

    public Team myTeam;
    public Character myCharacter;
    public string playerName;
    public DelegateTest currentBonusEquip;
    public Board board;
    #endregion

    #region Player Shoot State

    /// <summary>
    /// Current charge level, from 0 to maxLaunchForce. forceTimers needs at least maxLaunchForce
    /// entries: entry n is the loading time to reach level n+1, and the last entry is used as the
    /// full-charge time.
    /// </summary>
    public int launchForce;
    public int maxLaunchForce;
    public List <float> forceTimers = new List<float>();
    public bool isLoading;
    public float currentLoadingTime;
    #endregion

    #region VFX

    public Color color;
    public int playerIndex;
    public ParticleSystem chargeVFX;

    float maxDurationLerpColor;
    float lerpColorTimer;

    bool isDesc;
    #endregion

    #region Abstract Method
    public abstract void MoveCharacter();
    public abstract void DoActions();


    #endregion

    #region Unity Functions

    protected void Start()
    {
        myCharacter.launchVFX.SetActive(false);

        maxDurationLerpColor = .5f;

        currentLoadingTime = 0;
        isLoading = false;
    }

    [System.Obsolete]
    protected void Update()
    {
        ShootCharge();

        // Holding nothing ends any charge, so levels never carry over to the next catch.
        if (myCharacter.chickenHolded == null)
        {
            isLoading = false;
            launchForce = 0;
        }

        if (chargeVFX != null)
        {
            if (!isLoading && chargeVFX.gameObject.active == true)
            {
                chargeVFX.gameObject.SetActive(false);
            }
        }
    }


    #endregion

    #region Function

    public void Init()
    {
        isLoading = false;
        launchForce = 0;
        currentLoadingTime = 0;
        myCharacter.launchVFX.SetActive(false);
        chargeVFX = myCharacter.playerFx.ChargeVFX.GetComponent<ParticleSystem>();
        chargeVFX.gameObject.SetActive(false);
    }

    /// <summary>
    /// Spends the equipped bonus: its stats gain one bonus and 5 points, the UI slot is cleared and
    /// the bonus is applied to the character. The slot is then emptied, which lets Character.Update
    /// count down to the next bonus.
    /// </summary>
    public void UseBonus()
    {
        if(currentBonusEquip == null)
        {
            return;
        }
        //DataManager
        GamePlayerData p = DataManager.instance.gamePlayerDatas[playerName];
        p.bonus++;
        p.score += 5;
        DataManager.instance.gamePlayerDatas[playerName] = p;

        UiManager.instance.ChangeBonusImage(null, myCharacter.myPlayer);
        currentBonusEquip.Apply(myCharacter.gameObject);
        currentBonusEquip = null;

    }

    protected void ShootCharge()
    {
        LerpColorArrow();

        // Charge colours are indexed by level minus one, so level 1 uses chargeColors[0].
        if (launchForce >= 1)
        {
            chargeVFX.gameObject.SetActive(true);
            chargeVFX.GetComponent<ParticleSystemRenderer>().material.SetColor("_EmissionColor", myCharacter.playerFx.chargeColors[launchForce - 1]);
        }
        
        // Charging stops once maxLaunchForce is reached, so speed and bar keep their last values.
        if (isLoading && launchForce < maxLaunchForce)
        {
            if (myCharacter == null)
            {
                return;
            }

            myCharacter.launchVFX.SetActive(true);

            // Speed falls in equal steps per level: with speedWithChicken 18 and maxLaunchForce 3,
            // it is 12 at level 0, 6 at level 1 and 0 at level 2. The floor below turns that 0
            // into 1, so the agent never stops.
            float carriedChickenSpeed = myCharacter.speedWithChicken - ((launchForce + 1) * myCharacter.speedWithChicken / maxLaunchForce);
            if (carriedChickenSpeed <= 0.1f)
            {
                carriedChickenSpeed = 1f;
            }
            myCharacter.agent.speed = carriedChickenSpeed;
            currentLoadingTime += Time.deltaTime;

            Vector2 scale = myCharacter.launchVFX.GetComponent <RectTransform>().sizeDelta;
            // The bar fills over the full-charge time; Mathf.Lerp clamps its fraction, so the
            // width stays at 10 after that.
            float size = Mathf.Lerp(0f, 10f, currentLoadingTime/ forceTimers[forceTimers.Count - 1]);
            scale.x = size;
            myCharacter.launchVFX.GetComponent<RectTransform>().sizeDelta = scale;
            
            // At most one level per frame: a frame long enough to pass two thresholds still raises
            // launchForce by only one.
            if (currentLoadingTime >= forceTimers[launchForce])
            {
                launchForce++;
                if(launchForce >= maxLaunchForce)
                {
                    launchForce = maxLaunchForce;
                }
                if(launchForce == 1)
                {
                    AudioManager.Instance.SoundReload();
                }
            }
        }
    }

    /// <summary>
    /// From level 2 the arrow pulses between yellow and white; 0.5 + 0.5·sin(20t) stays within 0 to
    /// 1 and repeats about every 0.31 s.
    /// </summary>
    private void LerpColorArrow()
    {
        if(launchForce >= 2)
        {
            lerpColorTimer += Time.deltaTime;

            float x = lerpColorTimer*20f;

            Color c = Color.Lerp(myCharacter.yellowColor, Color.white, 0.5f + 0.5f * Mathf.Sin(x));
            myCharacter.arrowEnd.color = c;
            myCharacter.arrowBase.color = c;
        }
        else
        {
            myCharacter.arrowEnd.color = myCharacter.yellowColor;
            myCharacter.arrowBase.color = myCharacter.yellowColor;
        }
    }
    #endregion

}
