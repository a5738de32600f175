/*
 * Empty marker; SkinPaintStain finds its hover highlight through this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverObject : MonoBehaviour
{

}
