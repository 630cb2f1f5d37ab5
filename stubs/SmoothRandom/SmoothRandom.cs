// Stand-in for the SmoothRandom helper script of Unity's standard assets: a plain stand-in, not the
// real script. It gives a vector that wanders smoothly and pseudo-randomly with the game time; each
// component stays within -1..1.
using UnityEngine;

public static class SmoothRandom
{
    // Frequencies whose ratios are irrational, so the sum never settles into a short period.
    private static readonly float[] Frequencies = { 1.0f, 1.6180339f, 2.7182818f, 0.7071068f };

    public static Vector3 GetVector3(float speed)
    {
        float time = Time.time * speed;
        return new Vector3(Wave(time, 0.0f), Wave(time, 1.3f), Wave(time, 2.9f));
    }

    // A sum of sines, one per frequency, each shifted by its own phase; divided so it stays in -1..1.
    private static float Wave(float time, float phase)
    {
        float sum = 0f;
        for (int i = 0; i < Frequencies.Length; i++)
        {
            sum += Mathf.Sin(time * Frequencies[i] + phase * (i + 1));
        }
        return sum / Frequencies.Length;
    }
}
