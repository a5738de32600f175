/*
 * Changes scenes behind the fade screen, going either straight to the target or through a Loading
 * scene first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader
{
    public static void ChangeScene(string sceneName)
    {
        // SceneLoader is a plain class, so the coroutine runs on GameManager.instance and needs
        // GameManager.instance.fadeScreen to be set.
        GameManager.instance.StartCoroutine(CoChangeScene(sceneName));
    }

    public static void ChangeSceneNoLoading(string sceneName)
    {
        GameManager.instance.StartCoroutine(CoChangeScene(sceneName, false));
    }

    static System.Collections.IEnumerator CoChangeScene(string sceneName, bool loading = true)
    {
        AsyncOperation sceneTransition = null;
        if (loading)
        {
            sceneTransition = SceneManager.LoadSceneAsync("Loading");
        }
        else
        {
            sceneTransition = SceneManager.LoadSceneAsync(sceneName);
        }

        // With activation held, Unity stops load progress at 0.9, which the waits below test for.
        // The 0.5 s realtime wait lets the 0.5 s fade to black finish first.
        sceneTransition.allowSceneActivation = false;
        GameManager.instance.fadeScreen.TriggerFadeScreen(FadeScreenTransition.FadeToBlack);
        yield return new WaitForSecondsRealtime(.5f);
        AsyncOperation sceneChange = sceneTransition;
        yield return new WaitUntil(() => sceneChange.progress >= .9f);
        sceneTransition.allowSceneActivation = true;

        if (!loading)
        {
            yield break;
        }

        sceneTransition = SceneManager.LoadSceneAsync(sceneName);

        sceneTransition.allowSceneActivation = false;
        sceneChange = sceneTransition;
        yield return new WaitUntil(() => sceneChange.progress >= .9f);
        // Keeps the Loading scene up for at least one more second after the target is ready, then
        // fades to black again before switching.
        yield return new WaitForSecondsRealtime(1f);
        GameManager.instance.fadeScreen.TriggerFadeScreen(FadeScreenTransition.FadeToBlack);
        yield return new WaitForSecondsRealtime(.5f);
        sceneTransition.allowSceneActivation = true;
    }
}
