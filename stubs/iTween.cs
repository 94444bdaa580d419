// Stand-in for the iTween plugin: only the easing function the game calls.
using UnityEngine;

public class iTween
{
    public static float easeInOutSine(float start, float end, float value)
    {
        end -= start;
        return -end * 0.5f * (Mathf.Cos(Mathf.PI * value) - 1f) + start;
    }
}
