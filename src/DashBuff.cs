using UnityEngine;

/// <summary>
/// Bonus asset that makes the target character's next dash a super dash.
/// </summary>
[CreateAssetMenu(menuName = ("Bonus/DashBuff"))]
public class DashBuff : DelegateTest
{
    public override void Apply (GameObject _target)
    {
        // The target must carry a Character component; its next Dash uses dashForceWithBonus and
        // consumes the buff.
        _target.GetComponent<Character>().dashBuff = true;
    }
}
