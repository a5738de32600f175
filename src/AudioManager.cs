/*
 * Drives the game's Wwise audio from a single shared instance. Start pushes the stored volume
 * levels and the starting mix as RTPCs on this object, then fills the announcer list and the
 * per-character slap table. Update ramps four mix levels (stadium, overtime, jingle, travelling)
 * toward AudioSettings.valueMusic or toward 0, depending on MatchManager's state and the local
 * isOvertime flag, and writes all four back every frame. When the match clock reaches 32 seconds
 * during play, it raises the static overtime event once, which plays the overtime cue. The many
 * public Sound methods post events that other objects call through Instance.
 */
using AK.Wwise;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AudioManager : MonoBehaviour
{
    public delegate void Overtime();

    /// <summary>
    /// Static, so handlers stay attached across instances until removed; OnEnable and OnDisable
    /// keep this object's handler paired, and TestEvent is the raiser here.
    /// </summary>
    public static event Overtime overtime;

    /// <summary>
    /// Filled by Start in a fixed order and empty before it runs; position is the only key, so
    /// inserting an entry shifts the index of every later one.
    /// </summary>
    public List<UnityAction> annoncer = new List<UnityAction>();

    /// <summary>
    /// Start fills this with Add, which throws on a repeated key; it holds only Ghost, Robot and
    /// Alien.
    /// </summary>
    public Dictionary<Charactere, UnityAction> slapChara = new Dictionary<Charactere, UnityAction>();

    private static AudioManager instance;

    /// <summary>
    /// These four levels are ramped in Update, clamped at 0 when falling and at
    /// AudioSettings.valueMusic when rising.
    /// </summary>
    private float volumeOvertime;

    private float volumeStade;

    private float volumeJingle;

    private float volumeTravelling;

    /// <summary>
    /// Latches after the 32-second alarm so the alarm and TestEvent fire once; Start clears it.
    /// </summary>
    private bool test;

    /// <summary>
    /// Mirrors whether MatchManager is in the Travelling state, refreshed every Update.
    /// </summary>
    private bool travelling;

    /// <summary>
    /// In this class only TestEvent sets it; while true during play, Update fades the overtime
    /// layer in and the stadium layer out.
    /// </summary>
    public bool isOvertime;

    public static AudioManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Keeps the first AudioManager as the shared instance; a later one destroys its own GameObject
    /// before registering, so Instance never points at the duplicate.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

            instance = this;
    }

  

    private void Start()
    {

        // Applies the stored user levels as RTPCs scoped to this game object.
        AkSoundEngine.SetRTPCValue("VolumeMusic", AudioSettings.valueMusic, gameObject);
        AkSoundEngine.SetRTPCValue("VolumeFX", AudioSettings.valueFx, gameObject);
        AkSoundEngine.SetRTPCValue("Main", AudioSettings.main, gameObject);

        // Starting mix with Stade at music level, though Update rewrites Stade from volumeStade,
        // which starts at 0, on the first frame.
        AkSoundEngine.SetRTPCValue("Paused", 0, gameObject);
       AkSoundEngine.SetRTPCValue("Overtime", 0, gameObject);
        AkSoundEngine.SetRTPCValue("Stade", AudioSettings.valueMusic, gameObject);
        AkSoundEngine.SetRTPCValue("Jingle", 0, gameObject);

        volumeOvertime = 0;
        volumeStade = 0;
        // Travelling starts at 5 and only fades down in Update, at 1.2 per second, reaching 0
        // after about 4.2 s of normal play.
        volumeTravelling = 5;


        // Index 0 is the single goal, indexes 1 to 3 are the double, triple and quadra goals, and
        // SoundCantCountAnymore is last, at index 11.
        annoncer.Add(SoundGoall);
        annoncer.Add(SoundGoall2);
        annoncer.Add(SoundGoall3);
        annoncer.Add(SoundGoall4);
        annoncer.Add(SoundGoallSpree);
        annoncer.Add(SoundGoallFrenzy);
        annoncer.Add(SoundGoallFestival);
        annoncer.Add(SoundGoallRetriever);
        annoncer.Add(SoundGoallDestruction);
        annoncer.Add(SoundGoallMaybe);
        annoncer.Add(SoundGoallThePolice);
        annoncer.Add(SoundCantCountAnymore);

        slapChara.Add(Charactere.Ghost,SoundSlapGhost);
        slapChara.Add(Charactere.Robot, SoundSlapRobot);
        slapChara.Add(Charactere.Alien, SoundSlapAlien);

        test = false;

        travelling = false;
    }

    private void Update()
    {
        // The ramps wait for a MatchManager; without one, Update still writes the current levels
        // unchanged.
        if (MatchManager.instance != null)
        {
            // During overtime play, the overtime layer rises and the stadium layer falls at 1 unit
            // per second each; with valueMusic at 5, overtime goes from 0 to full in 5 s.
            if (isOvertime && MatchManager.instance.matchState== MatchState.Playing)
            {
                volumeOvertime += Time.deltaTime;
                Mathf.Lerp(0, AudioSettings.valueMusic, volumeOvertime);

                if (volumeOvertime >= AudioSettings.valueMusic)
                {
                    volumeOvertime = AudioSettings.valueMusic;
                }

                volumeStade -= Time.deltaTime ;
                Mathf.Lerp(AudioSettings.valueMusic, 0, volumeStade);

                if (volumeStade <= 0)
                {
                    volumeStade = 0;
                }

            
            }
            else
            {
                // Every other case, including overtime while paused, fades overtime out 1.2 times
                // faster (5 to 0 in about 4.2 s) and raises the jingle layer toward valueMusic.
                volumeOvertime -= Time.deltaTime*1.2f;
                Mathf.Lerp(AudioSettings.valueMusic, 0, volumeOvertime);

                if (volumeOvertime <= 0)
                {
                    volumeOvertime = 0;
                }

                volumeJingle += Time.deltaTime; 
                Mathf.Lerp(0, AudioSettings.valueMusic, volumeJingle);

                if (volumeJingle >= AudioSettings.valueMusic)
                {
                    volumeJingle = AudioSettings.valueMusic;
                }
            }

        }

        // These RTPCs are rewritten every frame, so a value set elsewhere for Stade, Overtime or
        // Jingle lasts only until the next Update.
        StadeSoundValue(volumeStade);
        OvertimeSoundValue(volumeOvertime);
        JingleSoundValue(volumeJingle);
        Debug.Log("travelling" +travelling); ;

        if (MatchManager.instance != null)
        {
            // Example: when currentTime goes from 32.01 to 31.99 during play, the alarm and
            // TestEvent fire on that frame, and test stops any repeat.
            if (MatchManager.instance.currentTime <= 32 && !test && MatchManager.instance.matchState == MatchState.Playing)
            {
                SoundAlarm();
                TestEvent();
                test = true;
            }
            if(MatchManager.instance.matchState == MatchState.Travelling)
            {
                travelling = true;
            }
            else
            {
                travelling = false;
            }
            
            
            // In normal play outside overtime, the stadium layer rises to valueMusic at 1 unit per
            // second while the travelling layer fades.
            if (!travelling  && !isOvertime && MatchManager.instance.matchState == MatchState.Playing )
            {
                
                volumeStade += Time.deltaTime;
                Mathf.Lerp(0, AudioSettings.valueMusic, volumeStade);

                if (volumeStade >= AudioSettings.valueMusic)
                {
                    volumeStade = AudioSettings.valueMusic;
                }

                volumeTravelling -= Time.deltaTime * 1.2f;
                Mathf.Lerp(AudioSettings.valueMusic, 0, volumeTravelling);

                if (volumeTravelling <= 0)
                {
                    volumeTravelling = 0;
                }
            }
            
            
        }
        // This sits outside the MatchManager check, so Travelling is written even when no match is
        // running.
        TravelingSoundValue(volumeTravelling);
    }
    /// <summary>
    /// Subscribes to the static overtime event and to the start of camera travel; OnDisable removes
    /// both so a disabled manager is not called.
    /// </summary>
    private void OnEnable()
    {
        overtime += OvertimeSound;
        CameraTravellingsHandler.OnStartTravellings += SoundTraveling;
    }

    private void OnDisable()
    {
        overtime -= OvertimeSound;
        CameraTravellingsHandler.OnStartTravellings -= SoundTraveling;
    }

    /// <summary>
    /// Posts the Overtime cue on the same object whose Overtime RTPC Update ramps.
    /// </summary>
    private void OvertimeSound()
    {
        AkSoundEngine.PostEvent("Overtime", gameObject);
    }


    public IEnumerator OvertimeC()
    {
        yield return new WaitForSecondsRealtime(1f);
    }

    /// <summary>
    /// Marks overtime for Update's ramps, then raises the static event; the null-conditional call
    /// does nothing when no handler is attached.
    /// </summary>
    public void TestEvent()
    {
        isOvertime = true;
        overtime?.Invoke();
    }
    /// <summary>
    /// Handler for CameraTravellingsHandler.OnStartTravellings.
    /// </summary>
    public void SoundTraveling()
    {
        AkSoundEngine.PostEvent("Travelling", gameObject);
    }

    /// <summary>
    /// Update uses these four setters to push its ramped levels, passing each value through as
    /// given.
    /// </summary>
    void OvertimeSoundValue(float value)
    {
        AkSoundEngine.SetRTPCValue("Overtime", value, gameObject);
    }

    void StadeSoundValue(float value)
    {
        AkSoundEngine.SetRTPCValue("Stade", value, gameObject);
    }

    void JingleSoundValue(float value)
    {
        AkSoundEngine.SetRTPCValue("Jingle", value, gameObject);
    }
    void TravelingSoundValue(float value)
    {
        AkSoundEngine.SetRTPCValue("Travelling", value, gameObject);
    }

    /// <summary>
    /// Sets the same Paused RTPC that Start zeroes.
    /// </summary>
    public void LowPassActived(float value)
    {
        AkSoundEngine.SetRTPCValue("Paused", value , gameObject);
    }

    /// <summary>
    /// These set the same RTPCs that Start reads from AudioSettings, but they do not write
    /// AudioSettings back.
    /// </summary>
    public void SoundMusicActived(float value)
    {
        AkSoundEngine.SetRTPCValue("VolumeMusic", value, gameObject);
    }

    public void SoundFxActived(float value)
    {
        AkSoundEngine.SetRTPCValue("VolumeFX", value, gameObject);
    }

    /// <summary>
    /// Each Sound method from here down posts one named event on this game object, so the
    /// object-scoped RTPCs set above apply as the Wwise project maps them.
    /// </summary>
    public void SoundMissSlap()
    {
        AkSoundEngine.PostEvent("MissSlap", gameObject);
    }

    /// <summary>
    /// The three slap posts are the values slapChara maps from Robot, Ghost and Alien.
    /// </summary>
    public void SoundSlapRobot()
    {
        AkSoundEngine.PostEvent("SlapR", gameObject);
    }

    public void SoundSlapGhost()
    {
        AkSoundEngine.PostEvent("SlapG", gameObject);
    }

    public void SoundSlapAlien()
    {
        AkSoundEngine.PostEvent("SlapA", gameObject);
    }

    public void SoundShield()
    {
        AkSoundEngine.PostEvent("Shield", gameObject);
    }

    public void SoundDash()
    {
        AkSoundEngine.PostEvent("Dash", gameObject);
    }

    public void SoundSuperDash()
    {
        AkSoundEngine.PostEvent("Super_Dash", gameObject);
    }

    public void SoundSuperSpeed()
    {
        AkSoundEngine.PostEvent("Super_Speed", gameObject);
    }

    public void SoundTracteur()
    {
        AkSoundEngine.PostEvent("Tracteur", gameObject);
    }

    public void SoundShockwave()
    {
        AkSoundEngine.PostEvent("Shockwave", gameObject);
    }

    public void SoundMeteoEgg()
    {
        AkSoundEngine.PostEvent("Meteoroeuf", gameObject);
    }

    public void SoundButton()
    {
        AkSoundEngine.PostEvent("button", gameObject);
    }

    /// <summary>
    /// Also posted by Update's 32-second check.
    /// </summary>
    public void SoundAlarm()
    {
        AkSoundEngine.PostEvent("Alarm", gameObject);
    }

    /// <summary>
    /// MatchManager posts this when a chicken explodes.
    /// </summary>
    public void SoundExplosion()
    {
        AkSoundEngine.PostEvent("Explosion", gameObject);
    }

    public void SoundGoaalll()
    {
        AkSoundEngine.PostEvent("Goaaal", gameObject);
    }

    public void SoundChicken()
    {
        AkSoundEngine.PostEvent("Chicken", gameObject);
    }

    public void SoundReload()
    {
        AkSoundEngine.PostEvent("Reload", gameObject);
    }

    public void SoundFire()
    {
        AkSoundEngine.PostEvent("Fire", gameObject);
    }

    /// <summary>
    /// PouleExplosionTimeFX posts this as the time scale drops to 0.1; SoundSlowOut follows half a
    /// real second later.
    /// </summary>
    public void SoundSlowIn()
    {
        AkSoundEngine.PostEvent("Slow_In", gameObject);
    }

    public void SoundSlowOut()
    {
        AkSoundEngine.PostEvent("Slow_Out", gameObject);
    }

    public void SoundTimerPoule()
    {
        AkSoundEngine.PostEvent("Timer_Poule", gameObject);
    }

    public void SoundJingleWin()
    {
        AkSoundEngine.PostEvent("Jingle_Win", gameObject);
    }

    /// <summary>
    /// SecretCodeChecker calls this once per cube when the code is entered.
    /// </summary>
    public void SoundSecret()
    {
        AkSoundEngine.PostEvent("Misc", gameObject);
    }

    public void SoundChangeTeam()
    {
        AkSoundEngine.PostEvent("ChangeTeam", gameObject);
    }

    public void SoundChangeSkin()
    {
        AkSoundEngine.PostEvent("ChangeSkin", gameObject);
    }

    public void SoundJoin()
    {
        AkSoundEngine.PostEvent("Join", gameObject);
    }

    public void SoundMovePaper()
    {
        AkSoundEngine.PostEvent("MovePaper", gameObject);
    }

    public void SoundStart()
    {
        AkSoundEngine.PostEvent("Start", gameObject);
    }

    public void SoundFinished()
    {
        AkSoundEngine.PostEvent("Finished", gameObject);
    }

    /// <summary>
    /// MatchManager posts this from MatchTimeOut when the clock reaches zero.
    /// </summary>
    public void SoundEmitrevo()
    {
        AkSoundEngine.PostEvent("emitrevo", gameObject);
    }

    public void SoundComeBack()
    {
        AkSoundEngine.PostEvent("Come_Back", gameObject);
    }

    /// <summary>
    /// From here to the end are the announcer posts that Start loads into annoncer in this order.
    /// </summary>
    public void SoundGoall()
    {
        AkSoundEngine.PostEvent("Goalll", gameObject);
    }

    public void SoundGoall2()
    {
        AkSoundEngine.PostEvent("DoubleGoal", gameObject);
    }

    public void SoundGoall3()
    {
        AkSoundEngine.PostEvent("TripleGoal", gameObject);
    }

    public void SoundGoall4()
    {
        AkSoundEngine.PostEvent("QuadraGoal", gameObject);
    }

    public void SoundGoallSpree()
    {
        AkSoundEngine.PostEvent("Goal_In_Spree", gameObject);
    }

    public void SoundGoallFrenzy()
    {
        AkSoundEngine.PostEvent("Goal_Frenzy", gameObject);
    }

    public void SoundGoallFestival()
    {
        AkSoundEngine.PostEvent("Goal_Festival", gameObject);
    }

    public void SoundGoallRetriever()
    {
        AkSoundEngine.PostEvent("GoalDen_Retriever", gameObject);
    }

    public void SoundGoallDestruction()
    {
        AkSoundEngine.PostEvent("Destruction", gameObject);
    }

    public void SoundGoallMaybe()
    {
        AkSoundEngine.PostEvent("Goal_Maybe", gameObject);
    }

    public void SoundGoallThePolice()
    {
        AkSoundEngine.PostEvent("Goal_the_Police", gameObject);
    }

    public void SoundCantCountAnymore()
    {
        AkSoundEngine.PostEvent("Cant_count_Anymore", gameObject);
    }

}
