/*
 * Shakes the Cinemachine virtual camera on this object whenever Poule.OnChickenBoom fires. The
 * handler starts a coroutine that sets the Perlin noise gains to the serialized intensity and
 * frequency, then lowers both linearly to zero over timing seconds. The noise component is fetched
 * in Start, and the event subscription lasts only while the component is enabled.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    CinemachineBasicMultiChannelPerlin noise;

    [SerializeField] float shakeIntensity;
    [SerializeField] float shakeFrequency;

    public float timing;

    void Start()
    {
        noise = gameObject.GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }

    private void OnEnable()
    {
        Poule.OnChickenBoom += TriggerNoise;
    }

    private void OnDisable()
    {
        Poule.OnChickenBoom -= TriggerNoise;
    }

    IEnumerator ProcessShake()
    {
        float timer = 0f;
        float tempAllKindOfName = shakeIntensity;
        float tempAllKindOfName2 = shakeFrequency;
        Noise(tempAllKindOfName, tempAllKindOfName2);

        while(timer < timing)
        {
            yield return null;

            timer += Time.deltaTime;

            // Linear decay: with intensity 2 and timing 0.5, at timer 0.25 the gain is 2 - 0.25 *
            // 2 / 0.5 = 1.
            tempAllKindOfName = shakeIntensity - timer * shakeIntensity / timing;
            tempAllKindOfName2 = shakeFrequency - timer * shakeFrequency / timing;
            Noise(tempAllKindOfName, tempAllKindOfName2);
        }

        Noise(0f, 0f);
        
    }

    void Noise(float amplitudeGain, float frequencyGain)
    {
        noise.m_AmplitudeGain = amplitudeGain;
        noise.m_FrequencyGain = frequencyGain;
    }

    /// <summary>
    /// The team argument is ignored, and every explosion starts its own shake coroutine.
    /// </summary>
    void TriggerNoise(TeamColor useless)
    {
        StartCoroutine(ProcessShake());
    }
}
