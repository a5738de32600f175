/*
 * Options screen controller. Each frame it copies three volume sliders into the static
 * AudioSettings values, pushes them to Wwise as RTPCs, and saves the music and effects volumes to
 * PlayerPrefs. It also switches between three option tabs, and between the gamepad and
 * keyboard-and-mouse control layouts.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsSettings : MonoBehaviour
{
    /// <summary>
    /// The same slot order is used when writing values back in ChangeSoundValue.
    /// </summary>
    [SerializeField] private Slider[] sliderValue = new Slider[3];
    /// <summary>
    /// Tab panels: 0 for rebind, 1 for sound, 2 for general, as the IsActive methods switch them.
    /// </summary>
    [SerializeField] private GameObject[] empty = new GameObject[3];
    [SerializeField] private GameObject MainValue;
    [SerializeField] private GameObject FxValue;
    [SerializeField] private GameObject Music;
    
    [Header("Controls")]
    [SerializeField] private GameObject _gamepad;
    [SerializeField] private GameObject _keybourdAndMouse;
    [SerializeField] private Button buttonSwitchGamePadAndMouse;
    [SerializeField] private Sprite spriteGamepadButton;
    [SerializeField] private Sprite spriteKeyboardAndMouseButton;
    
    private Options options = Options.Rebind;
    enum Options
    {
        Rebind,
        Sound,
        General
    }

    void Start()
    {

       // Slider 0 starts at the Main volume, slider 1 at the music, slider 2 at the effects.
       sliderValue[0].value = AudioSettings.main;
       sliderValue[1].value = AudioSettings.valueMusic;
       sliderValue[2].value = AudioSettings.valueFx;
        
       

    }

    void Update()
    {
        ChangeSoundValue();
    }

    /// <summary>
    /// Runs every frame whether or not a slider moved, so the RTPCs always match the sliders. The
    /// main volume is not written to PlayerPrefs here.
    /// </summary>
    private void ChangeSoundValue()
    {
        AudioSettings.main = sliderValue[0].value;
        // Each RTPC is set on its own serialized holder object: MainValue, Music and FxValue.
        AkSoundEngine.SetRTPCValue("Main",AudioSettings.main, MainValue);
        
        AudioSettings.valueMusic = sliderValue[1].value;
        AkSoundEngine.SetRTPCValue("VolumeMusic",AudioSettings.valueMusic, Music);
        PlayerPrefs.SetFloat("VolumeMusic", AudioSettings.valueMusic);
        
        AudioSettings.valueFx = sliderValue[2].value;
        AkSoundEngine.SetRTPCValue("VolumeFX",AudioSettings.valueFx, FxValue);
        PlayerPrefs.SetFloat("VolumeFX", AudioSettings.valueFx);
    }

    public void RebindIsActive()
    {
        empty[0].gameObject.SetActive(true); empty[1].gameObject.SetActive(false); empty[2].gameObject.SetActive(false);
    }
    public void SoundIsActive()
    {
        empty[1].gameObject.SetActive(true); empty[0].gameObject.SetActive(false); empty[2].gameObject.SetActive(false);
    }

    public void GeneralIsActive()
    {
        empty[1].gameObject.SetActive(false); empty[0].gameObject.SetActive(false); empty[2].gameObject.SetActive(true);
    }


    /// <summary>
    /// Swaps which layout is shown and gives the button the sprite of the layout now shown; if
    /// neither layout is active, nothing changes.
    /// </summary>
    public void SwitchGamePad_Mouse()
    {
        if (_gamepad.activeInHierarchy)
        {
            _keybourdAndMouse.SetActive(true);
            buttonSwitchGamePadAndMouse.image.sprite = spriteKeyboardAndMouseButton;
            _gamepad.SetActive(false);
        }
        else if (_keybourdAndMouse.activeInHierarchy)
        {
            _gamepad.SetActive(true);
            buttonSwitchGamePadAndMouse.image.sprite = spriteGamepadButton;
            _keybourdAndMouse.SetActive(false);
        }
    }
}
