using UnityEngine;

/// <summary>
/// Bonus asset that speeds up the target character for a while.
/// </summary>
[CreateAssetMenu(menuName = ("Bonus/SpeedBuff"))]
public class SpeedBuff : DelegateTest
{
    public override void Apply (GameObject _target)
    {
        // The target must carry a Character component; Character runs the buff timer.
        _target.GetComponent<Character>().isSpeedUp = true;
        AudioManager.Instance.SoundSuperSpeed();
    }
}
