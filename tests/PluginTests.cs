/*
 * Drives the plugin as the loader and game would. One plugin and one AudioMan are built once, and
 * settings come from a cfg written before Awake. Each test feeds frames through Run and checks the
 * volumes and the random-clip flag that the patched AudioMan leaves.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using CaveSoundsBeGone;
using HarmonyLib;
using UnityEngine;
using Xunit;
using static CaveSoundsBeGone.CaveSoundsBeGonePlugin;

public class PluginTests
{
    static readonly CaveSoundsBeGonePlugin plugin;
    static readonly AudioMan audio = new();

    static PluginTests()
    {
        // The cfg must exist before the plugin is built, since the base constructor reads its
        // config.
        Directory.CreateDirectory("BepInEx/config");
        File.WriteAllText("BepInEx/config/CaveSoundsBeGone.cfg", "[Volume Controls]\nWindVolumePercentage = 30\nEerieVolumePercentage = 150\n");
        plugin = new CaveSoundsBeGonePlugin();
        Call("Awake");
        Time.deltaTime = 0.1f;
    }

    /// <summary>
    /// Plugin, AudioMan and settings are static and outlive each test, so every test starts from no
    /// fade with both switches on.
    /// </summary>
    public PluginTests()
    {
        volumeFade = 0f;
        enableMod.Value = true;
        doWindOverride.Value = true;
    }

    static void Call(string method) => typeof(CaveSoundsBeGonePlugin).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);

    static void Run(string environment, int frames)
    {
        EnvMan.instance = environment == null ? null : new EnvMan { m_currentEnv = new EnvSetup { m_name = environment } };
        for (int i = 0; i < frames; i++)
        {
            Call("Update");
            audio.Update(Time.deltaTime);
        }
    }

    static float Queue(string clip)
    {
        audio.QueueAmbientLoop(new AudioClip { name = clip }, 0.5f);
        return audio.QueuedVolume;
    }

    [Fact]
    public void LoadBindsSettingsFromFileAndPatches()
    {
        Assert.Equal(30, windVol.Value);
        Assert.Equal(0, oceanVol.Value);
        // The file asks for 150, and the test expects the bound range to clamp it to 100.
        Assert.Equal(100, eerieVol.Value);
        Assert.Equal(4, Harmony.GetAllPatchedMethods().Count());
    }

    [Fact]
    public void EerieLoopTakesItsPercentage()
    {
        Assert.Equal(1f, Queue("Amb_Eerie_GraveIntLoop"));
        Assert.Equal(0.5f, Queue("Amb_MeadowsDay"));
    }

    [Fact]
    public void WindAndOceanFadeInInCryptAndOutAfter()
    {
        Run("Crypt", 20);
        // After 2 s in the crypt, 0.65 is halfway from the game's 1 to the file's 30 %, and 0.5 is
        // halfway from the ocean's 1 to 0.
        Assert.Equal(0.65f, audio.WindVolume, 3);
        Assert.Equal(0.5f, audio.OceanVolume, 3);
        Run("Meadows", 25);
        Assert.Equal(1f, audio.OceanVolume);
    }

    [Fact]
    public void RandomClipsOffInCryptOnOutside()
    {
        Run("Crypt", 1);
        Assert.False(audio.RandomClipPicked);
        Run("Meadows", 1);
        Assert.True(audio.RandomClipPicked);
    }

    [Fact]
    public void SwitchesLeaveTheGamesValues()
    {
        volumeFade = 1f;
        doWindOverride.Value = false;
        Run("Crypt", 1);
        Assert.Equal(1f, audio.WindVolume);
        Assert.Equal(0f, audio.OceanVolume);
        enableMod.Value = false;
        Run("Crypt", 1);
        Assert.Equal(1f, audio.OceanVolume);
        Assert.True(audio.RandomClipPicked);
        Assert.Equal(0.5f, Queue("Amb_Eerie_GraveIntLoop"));
    }

    [Fact]
    public void NoEnvManCountsAsOutsideTheCrypt()
    {
        volumeFade = 1f;
        Run(null, 5);
        // Half a second with no EnvMan takes the fade from 1 down to 0.9.
        Assert.Equal(0.9f, volumeFade, 3);
        Assert.True(audio.RandomClipPicked);
    }
}
