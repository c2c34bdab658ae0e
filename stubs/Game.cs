// Stand-in for the game's AudioMan, EnvMan and EnvSetup, which are not rebuilt here. The plugin looks
// the AudioMan methods and fields up as non-public, so they stay non-public.
using UnityEngine;

public class AudioMan
{
    private AudioSource m_windLoopSource = new();
    private AudioSource m_oceanAmbientSource = new();

    public AudioClip QueuedClip { get; private set; }
    public float QueuedVolume { get; private set; }
    public bool RandomClipPicked { get; private set; }
    public float WindVolume => m_windLoopSource.volume;
    public float OceanVolume => m_oceanAmbientSource.volume;

    public void QueueAmbientLoop(AudioClip clip, float vol)
    {
        QueuedClip = clip;
        QueuedVolume = vol;
    }

    /// <summary>The game's frame: wind and ocean at full volume, and a random clip always picked.</summary>
    public void Update(float dt)
    {
        UpdateWindAmbience(dt);
        UpdateOceanAmbiance(dt);
        RandomClipPicked = SelectRandomAmbientClip();
    }

    private void UpdateWindAmbience(float dt) => m_windLoopSource.volume = 1f;

    private void UpdateOceanAmbiance(float dt) => m_oceanAmbientSource.volume = 1f;

    private bool SelectRandomAmbientClip() => true;
}

public class EnvMan
{
    public static EnvMan instance;
    public EnvSetup m_currentEnv;

    public EnvSetup GetCurrentEnvironment() => m_currentEnv;
}

public class EnvSetup
{
    public string m_name;
}
