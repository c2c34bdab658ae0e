// Stand-in for the Unity engine, which is not rebuilt here: only what the plugin and the game stand-in call.
using System;

namespace UnityEngine;

public class MonoBehaviour
{
}

public class AudioClip
{
    public string name;
}

public class AudioSource
{
    public float volume;
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
}

public static class Time
{
    public static float deltaTime;
}
