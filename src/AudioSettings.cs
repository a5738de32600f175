/*
 * Holds shared music, effects and main volume levels, all starting at 5.
 */
using UnityEngine;

public static class AudioSettings 
{
    public static float valueMusic = 5f;
    public static float valueFx = 5f;

    public static float main =5f;

}
