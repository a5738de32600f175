/*
 * Bonus that flags the target character to spawn a tractor and plays the tractor sound.
 */
using UnityEngine;

[CreateAssetMenu(menuName = ("Bonus/TractorBuff"))]
public class TractorBuff : DelegateTest 
{
    public override void Apply (GameObject _target)
    {
        _target.GetComponent<Character>().tractorSpawn = true;
        AudioManager.Instance.SoundTracteur();
    }
}
