/*
 * Points the Cinemachine virtual camera at a transform, both following it and aiming at it.
 */
using UnityEngine;
using Cinemachine;

public class CameraMouvement : MonoBehaviour
{
    [SerializeField] CinemachineVirtualCamera vcam;

    public void setVCamFollow(Transform trs)
    {
        vcam.m_Follow = trs;
        vcam.m_LookAt = trs;
    }
}
