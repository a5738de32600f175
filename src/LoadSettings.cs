/*
 * Applies saved settings from PlayerPrefs to the post-processing Volume and to VSync, once, in
 * Start. Each effect override is first pulled from the Volume's profile. Each setting is then
 * applied only when its key exists, so a missing key leaves the profile's own value in place.
 */
using UnityEngine;

using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class LoadSettings : MonoBehaviour
{
    //On menu and each scene
    [SerializeField] Volume postProcess;

    DepthOfField DepthOfField;
    Bloom Bloom;
    FilmGrain FilmGrain;
    ColorAdjustments ColorAdjustement;
    MotionBlur MotionBlur;



    void Start()
    {
        //Post process
        postProcess.profile.TryGet(out Bloom);
        postProcess.profile.TryGet(out DepthOfField);
        postProcess.profile.TryGet(out FilmGrain);
        postProcess.profile.TryGet(out ColorAdjustement);
        postProcess.profile.TryGet(out MotionBlur);

        //Contrast
        if (PlayerPrefs.HasKey("Contrast"))
        {
            // Contrast and Saturation are stored as floats and copied straight onto the Color
            // Adjustments override.
            ColorAdjustement.contrast.value = PlayerPrefs.GetFloat("Contrast");
        }
        //Saturation
        if (PlayerPrefs.HasKey("Saturation"))
        {
            ColorAdjustement.saturation.value = PlayerPrefs.GetFloat("Saturation");
        }

        

        //Depth of Field
        if (PlayerPrefs.HasKey("DepthOfFieldIsActive"))
        {
            // On/off settings are stored as ints: 1 turns the effect on, and any other stored
            // value turns it off.
            if(PlayerPrefs.GetInt("DepthOfFieldIsActive") == 1)
            {
                DepthOfField.active = true;
            }
            else
            {
                DepthOfField.active = false;
            }
        }

        //Film Grain
        if (PlayerPrefs.HasKey("FilmGrainIsActive"))
        {
            if (PlayerPrefs.GetInt("FilmGrainIsActive") == 1)
            {
                FilmGrain.active = true;
            }
            else
            {
                FilmGrain.active = false;
            }
        }

        //Vsync
        if (PlayerPrefs.HasKey("VsyncIsActive"))
        {           
                // The stored int is used as the VSync count as is: 0 turns VSync off, 1 waits for
                // every vertical blank and 2 for every second one.
                QualitySettings.vSyncCount = PlayerPrefs.GetInt("VsyncIsActive");          
        }


        //glow
        if (PlayerPrefs.HasKey("BloomIsActive"))
        {
            if (PlayerPrefs.GetInt("BloomIsActive") == 1)
            {
                Bloom.active = true;
            }
            else
            {
                Bloom.active = false;
            }
        }


        //blur
        if (PlayerPrefs.HasKey("MotionBlurIsActive"))
        {
            if (PlayerPrefs.GetInt("MotionBlurIsActive") == 1)
            {
                MotionBlur.active = true;
            }
            else
            {
                MotionBlur.active = false;
            }
        }

        

        //quality motion blur
        if (PlayerPrefs.HasKey("MotionBlurDropDownValue"))
        {
            // Maps the dropdown index to quality: 0 is High, 1 Medium and 2 Low; any other index
            // leaves the profile's quality unchanged.
            int qualite = PlayerPrefs.GetInt("MotionBlurDropDownValue");

            switch (qualite)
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

                default:
                    break;
            }
        }
    }
}
