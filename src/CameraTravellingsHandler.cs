using System.Collections;
using Cinemachine;
using UnityEngine;

/// <summary>
/// Match intro: once the match is Travelling it shows each travelling camera in CameraType order,
/// from IntroFromSky to OutroFromSky, for travellingDuration seconds, then the game camera, and
/// hands the match over to MatchState.Start, which starts the countdown.
/// </summary>
public class CameraTravellingsHandler : MonoBehaviour
{
    public delegate void StartTravellings();

    /// <summary>
    /// Raised once, when the intro starts; AudioManager plays the travelling music on it.
    /// </summary>
    public static event StartTravellings OnStartTravellings;

    /// <summary>
    /// Indexed by (int)CameraType, IntroFromSky to OutroFromSky; a missing entry is skipped.
    /// </summary>
    [SerializeField] CinemachineVirtualCamera[] travellingCameras = new CinemachineVirtualCamera[(int)CameraType.OutroFromSky + 1];
    [SerializeField] CinemachineVirtualCamera gameCamera;
    [SerializeField] float travellingDuration = 3f;
    /// <summary>
    /// Priority of the camera on show; kept below the victory camera's 10 so the end of the match
    /// still switches to it.
    /// </summary>
    [SerializeField] int shownPriority = 9;
    [SerializeField] int hiddenPriority = 0;

    bool _isStarted;

    void Update()
    {
        if (_isStarted || MatchManager.instance == null)
        {
            return;
        }

        if (MatchManager.instance.matchState == MatchState.Travelling)
        {
            _isStarted = true;
            OnStartTravellings?.Invoke();
            StartCoroutine(Travellings());
        }
    }

    /// <summary>
    /// Each camera is raised while on show and lowered after, so the next one or the game camera
    /// takes over.
    /// </summary>
    IEnumerator Travellings()
    {
        if (gameCamera != null)
        {
            gameCamera.Priority = hiddenPriority;
        }

        for (int i = (int)CameraType.IntroFromSky; i <= (int)CameraType.OutroFromSky; i++)
        {
            if (travellingCameras == null || i >= travellingCameras.Length || travellingCameras[i] == null)
            {
                continue;
            }

            travellingCameras[i].Priority = shownPriority;
            yield return new WaitForSeconds(travellingDuration);
            travellingCameras[i].Priority = hiddenPriority;
        }

        if (gameCamera != null)
        {
            gameCamera.Priority = shownPriority;
        }

        MatchManager.instance.matchState = MatchState.Start;
    }
}
