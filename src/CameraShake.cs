/*
 * Shakes a Cinemachine virtual camera for a set time by raising the amplitude and frequency of its
 * Perlin noise component and then silencing it. Start sets the amplitude to zero so the camera
 * stays still until a shake is requested.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class CameraShake : MonoBehaviour
{
    private CinemachineVirtualCamera currentCamera;

    private void Start()
    {
        currentCamera = GetComponent<CinemachineVirtualCamera>();

        if(currentCamera != null)
            currentCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0f;
    }

    /// <summary>
    /// Run it with StartCoroutine. When it ends, the amplitude goes back to 0, but the frequency
    /// keeps the value set here.
    /// </summary>
    public IEnumerator ShakeVCam(CinemachineVirtualCamera vCam, float amp, float freq, float duration)
    {
        CinemachineBasicMultiChannelPerlin noise = vCam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        noise.m_AmplitudeGain = amp;
        noise.m_FrequencyGain = freq;

        yield return new WaitForSeconds(duration);

        noise.m_AmplitudeGain = 0f;
    }
}
