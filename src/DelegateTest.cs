using UnityEngine;

/// <summary>
/// Base of the bonus assets: the image shown in the HUD while the bonus is held, and the effect
/// applied to the character that uses it.
/// </summary>
public abstract class DelegateTest : ScriptableObject
{
    public Material bonusImage;

    /// <summary>
    /// Applies the bonus to the target, a GameObject carrying a Character.
    /// </summary>
    public abstract void Apply(GameObject _target);
}
