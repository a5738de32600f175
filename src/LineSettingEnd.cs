/*
 * Holds one row's name, score, goal, steal and explosed texts.
 */
using UnityEngine;
using TMPro;

public class LineSettingEnd : MonoBehaviour
{
    public TMP_Text nameP;
    public TMP_Text score;
    public TMP_Text goal;
    public TMP_Text steal;
    public TMP_Text explosed;
}
