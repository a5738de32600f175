/*
 * Holds the name text, score text and background image of one row.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LineSetting : MonoBehaviour
{
    public TMP_Text nameP;
    public TMP_Text score;
    public Image background;
}
