/*
 * Binds the settings UI to URP post-processing overrides and screen options, and saves each choice
 * in PlayerPrefs. Start fetches the overrides from the Volume profile, then restores every control
 * from its saved key. For contrast, saturation and motion-blur quality it falls back to the
 * profile's current values. The public handlers take the controls' values, apply them to the
 * screen, QualitySettings or an override, and save them under the same key that Start reads. The
 * override fields are only assigned in Start, so handlers that touch them need Start to have run.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using TMPro;


public class GeneralSettings : MonoBehaviour
{
    [SerializeField] private Volume postProcess;
    [SerializeField] private Slider sliderContrast;
    [SerializeField] private Slider sliderSaturation;
    [SerializeField] private TMP_Dropdown screenResolution;
    [SerializeField] private TMP_Dropdown motionBlurQuality;
    [SerializeField] private Toggle toggleBloom;
    [SerializeField] private Toggle toggleDepthOfField;
    [SerializeField] private Toggle toggleFilmGrain;
    [SerializeField] private Toggle toggleVsync;
    [SerializeField] private Toggle toggleFullScreen;
    [SerializeField] private Toggle toggleMotionBlur;

    /// <summary>
    /// Filled by TryGet in Start. A field stays null when the profile has no such override.
    /// </summary>
    private DepthOfField DepthOfField;
    private Bloom Bloom;
    private FilmGrain FilmGrain;
    private ColorAdjustments ColorAdjustement;
    private MotionBlur MotionBlur;
    private void Start()
    {
        postProcess.profile.TryGet(out Bloom);
        postProcess.profile.TryGet(out DepthOfField);
        postProcess.profile.TryGet(out FilmGrain);
        postProcess.profile.TryGet(out ColorAdjustement);
        postProcess.profile.TryGet(out MotionBlur);

        // Assigning a new slider value or toggle state raises that control's change event, so any
        // handler bound to it also runs here and saves the value again.
        if (PlayerPrefs.HasKey("Contrast"))
        {
            sliderContrast.value = PlayerPrefs.GetFloat("Contrast");
        }
        else
        {
            sliderContrast.value = ColorAdjustement.contrast.value;
        }

        if (PlayerPrefs.HasKey("Saturation"))
        {
            sliderSaturation.value = PlayerPrefs.GetFloat("Saturation");
        }
        else
        {
            sliderSaturation.value = ColorAdjustement.saturation.value;
        }

        // Dropdowns and toggles without a saved key keep the state the scene gives them.
        if (PlayerPrefs.HasKey("ResolutionDropDownValue"))
        {
            screenResolution.value = PlayerPrefs.GetInt("ResolutionDropDownValue");
        }
        if (PlayerPrefs.HasKey("FullscreenIsActive"))
        {
            // Booleans are stored as 1 for on and 0 for off.
            toggleFullScreen.isOn = PlayerPrefs.GetInt("FullscreenIsActive")==1?true:false;
        }
        if (PlayerPrefs.HasKey("DepthOfFieldIsActive"))
        {
            toggleDepthOfField.isOn = PlayerPrefs.GetInt("DepthOfFieldIsActive") == 1 ? true : false;
        }
        if (PlayerPrefs.HasKey("FilmGrainIsActive"))
        {
            toggleFilmGrain.isOn = PlayerPrefs.GetInt("FilmGrainIsActive") == 1 ? true : false;
        }
        if (PlayerPrefs.HasKey("VsyncIsActive"))
        {
            toggleVsync.isOn = PlayerPrefs.GetInt("VsyncIsActive") == 1 ? true : false;
        }
        if (PlayerPrefs.HasKey("BloomIsActive"))
        {
            toggleBloom.isOn = PlayerPrefs.GetInt("BloomIsActive") == 1 ? true : false;
        }
        if (PlayerPrefs.HasKey("MotionBlurIsActive"))
        {
            toggleMotionBlur.isOn = PlayerPrefs.GetInt("MotionBlurIsActive") == 1 ? true : false;
        }
        // Example: with no saved index and the profile quality at High (enum value 2), the
        // dropdown shows index 0.
        if (PlayerPrefs.HasKey("MotionBlurDropDownValue"))
        {
            motionBlurQuality.value = PlayerPrefs.GetInt("MotionBlurDropDownValue");
        }
        else
        {
            // The dropdown lists High first, the quality enum Low first.
            motionBlurQuality.value = 2 - (int)MotionBlur.quality.value;
        }
    }

    public void EnableFullScreen(bool val)
    {
        PlayerPrefs.SetInt("FullscreenIsActive", val?1:0);
        Screen.fullScreen = val;
    }

    public void SwitchScreenResolution(int val)
    {
        // Any val outside 0 to 4 matches no case, so the size stays as last saved.
        int width = PlayerPrefs.GetInt("screenWidth");
        int height = PlayerPrefs.GetInt("screenHeight");

        // Example: val 1 gives 1920x1080, which is saved; Menu.startSettings applies this saved
        // size again at the next start.
        switch (val)
        {
            case 0:
                width = 2560; height = 1440;
                break;
            case 1:
                width= 1920; height = 1080;
                break;
            case 2:
                width = 1280; height = 720;
                break;
            case 3:
                width = 854; height = 480;
                break;
            case 4:
                width = 640; height = 360;
                break;
        }

        // The current fullscreen mode is kept.
        Screen.SetResolution(width, height, Screen.fullScreen);
        PlayerPrefs.SetInt("screenWidth", width);
        PlayerPrefs.SetInt("screenHeight", height);
        PlayerPrefs.SetInt("ResolutionDropDownValue", val);
    }

    public void SetVSync(bool val)
    {
        if (val)
        {
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }
        // vSyncCount is 1 or 0 here, which matches the 1/0 encoding that Start reads back.
        PlayerPrefs.SetInt("VsyncIsActive", QualitySettings.vSyncCount);
    }

    public void SwitchMotionBlurQuality(int val)
    {
        // Dropdown order runs from High to Low, against the enum's; Start turns the enum back into
        // an index the same way.
        switch (val)
        {
            case 0:
                MotionBlur.quality.value = MotionBlurQuality.High;
                break;
            case 1:
                MotionBlur.quality.value = MotionBlurQuality.Medium;
                break;
            case 2:
                MotionBlur.quality.value = MotionBlurQuality.Low;
                break;
        }
        // The index is saved even when val matched no case above.
        PlayerPrefs.SetInt("MotionBlurDropDownValue", val);
    }

    public void EnableDepthOfField(bool val)
    {
        // Switching the override's active flag turns the effect on or off without touching its
        // parameters.
        DepthOfField.active = val;
        PlayerPrefs.SetInt("DepthOfFieldIsActive", val?1:0);
    }

    public void EnableMotionBlur(bool val)
    {
        MotionBlur.active = val;
        PlayerPrefs.SetInt("MotionBlurIsActive", val ? 1 : 0);
    }

    public void EnableFilmGrain(bool val)
    {
        FilmGrain.active = val;
        PlayerPrefs.SetInt("FilmGrainIsActive", val?1:0);
    }

    public void EnableBloom(bool val)
    {
        Bloom.active = val;
        PlayerPrefs.SetInt("BloomIsActive", val? 1 : 0);
    }

    public void SlideContrast(float val)
    {
        ColorAdjustement.contrast.value = val;
        // Saves the value read back from the parameter after the assignment, not the raw argument.
        PlayerPrefs.SetFloat("Contrast", ColorAdjustement.contrast.value);
    }

    public void SlideSaturation(float val)
    {
        ColorAdjustement.saturation.value = val;
        PlayerPrefs.SetFloat("Saturation", ColorAdjustement.saturation.value);
    }
}
