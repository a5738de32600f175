using UnityEngine;

/// <summary>
/// Bonus asset that shields the target character: slaps, stuns and steals miss it until the
/// shield time runs out.
/// </summary>
[CreateAssetMenu(menuName = ("Bonus/ShieldBuff"))]
public class ShieldBuff : DelegateTest
{
    public override void Apply (GameObject _target)
    {
        // The target must carry a Character component and a "Shield" child with a MeshRenderer;
        // Character hides the mesh again once the shield ends.
        _target.GetComponent<Character>().isShield = true;
        _target.transform.Find("Shield").GetComponent<MeshRenderer>().enabled = true;
        AudioManager.Instance.SoundShield();
    }
}
