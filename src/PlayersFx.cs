/*
 * Forwards slap, dash and chicken-shooting calls to the Character in scriptChara, and spawns the
 * dash effect itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayersFx : MonoBehaviour
{
    public Character scriptChara;

    [Header("VFX Prefabs")]

    public GameObject DashVFX;
    public GameObject SlapVFX;
    public GameObject ChargeVFX;
    public List<Color> chargeColors = new List<Color>();
    public Material matColorCharge;

    public void Attack()
    {
        scriptChara.Slap();
    }

    public void EndAttack()
    {
        scriptChara.EndSlap();
    }

    public void StartDash()
    {
        //instanciation VFX

        if(DashVFX != null)
        {
            // Parented to this transform so the effect moves with the character; a missing prefab
            // is skipped.
            Instantiate(DashVFX, transform.position, transform.rotation, transform);
        }
    }

    public void EndDash()
    {
        scriptChara.EndDash();
    }

    public void EndAnimDash()
    {
        scriptChara.SetNormalSpeed();

    }

    public void ShootChicken()
    {

        scriptChara.ShootChicken();
    }




}
