/*
 * A full-screen black Image fades in and out, blocking UI raycasts while it covers or fades. On
 * enable it registers itself as GameManager.instance.fadeScreen and turns opaque. Start then waits
 * 0.2 s and fades it to clear, and other code can call TriggerFadeScreen for later fades.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FadeScreen : MonoBehaviour
{
    private Image _fadeScreen;
    
    private void Awake()
    {
        _fadeScreen = GetComponent<Image>();
    }

    private void OnEnable()
    {
        GameManager.instance.fadeScreen = this;
        _fadeScreen.color = Color.black;
        _fadeScreen.raycastTarget = true;
    }

    private System.Collections.IEnumerator Start()
    {
        // Resets the time scale so the scaled 0.2 s wait below cannot stall on a zero time scale
        // left over from before.
        Time.timeScale = 1f;
        yield return new WaitForSeconds(.2f);
        TriggerFadeScreen(FadeScreenTransition.FadeToClear);
    }

    public void TriggerFadeScreen(FadeScreenTransition transition)
    {
        StartCoroutine(CoTriggerFadeScreen(transition));
    }

    System.Collections.IEnumerator CoTriggerFadeScreen(FadeScreenTransition transition)
    {
        Color color = Color.clear;
        float timer = 0f;
        _fadeScreen.raycastTarget = true;


        if (transition == FadeScreenTransition.FadeToBlack || transition == FadeScreenTransition.FadeToBlackThenClear)
        {
            while (color.a < 1)
            {
                // Unscaled time keeps fades running while the game is paused; alpha reaches 1
                // after 0.5 s, so 0.25 s in gives alpha 0.5.
                timer += Time.unscaledDeltaTime;
                color.a = timer / .5f;
                _fadeScreen.color = color;
                yield return null;
            }
        }

        if (transition == FadeScreenTransition.FadeToClear || transition == FadeScreenTransition.FadeToBlackThenClear)
        {
            color = Color.black;
            // Starting the timer at 0.5 makes the fade out mirror the fade in, taking alpha from 1
            // down to 0 over 0.5 s.
            timer = .5f;
            while (color.a > 0)
            {
                timer -= Time.unscaledDeltaTime;
                color.a = timer / .5f;
                _fadeScreen.color = color;
                yield return null;
            }
        }

        _fadeScreen.raycastTarget = false;
    }
}
