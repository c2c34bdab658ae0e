/*
 * Quiets the game's cave ambience through config settings and Harmony patches on AudioMan. Awake
 * binds the settings and then patches every patch class in this assembly. Each frame, Update moves
 * the shared volumeFade factor toward 1 while the current environment is named "Crypt" and back
 * toward 0 elsewhere. The wind and ocean postfixes use that factor to blend their source volumes
 * toward the configured targets. Eerie loop volume is replaced when the clip is queued, and random
 * ambient clips are refused in the Crypt.
 */
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace CaveSoundsBeGone;
public static class PluginInfo
{
    public const string PLUGIN_GUID = "CaveSoundsBeGone";
    public const string PLUGIN_NAME = "CaveSoundsBeGone";
    public const string PLUGIN_VERSION = "1.0.0";
}

[BepInPlugin("CaveSoundsBeGone", "CaveSoundsBeGone", "1.0.0")]
public class CaveSoundsBeGonePlugin : BaseUnityPlugin
{
    /// <summary>
    /// These are static so the static patch methods can read them; each patch checks enableMod
    /// before its own override flag.
    /// </summary>
    public static ConfigEntry<bool> enableMod;
    public static ConfigEntry<bool> doWindOverride;
    public static ConfigEntry<int> windVol;
    public static ConfigEntry<bool> doOceanOverride;
    public static ConfigEntry<int> oceanVol;
    public static ConfigEntry<bool> doEerieOverride;
    public static ConfigEntry<int> eerieVol;
    public static ConfigEntry<bool> disableRandomSounds;

    /// <summary>
    /// Update writes this and the wind and ocean postfixes read it. At 0 those postfixes leave the
    /// game's volume untouched, and at 1 they set the target outright.
    /// </summary>
    public static float volumeFade = 0f;
    public static bool volumeFadeUp = true;

    private static ManualLogSource logger;

    void Awake()
    {
        logger = Logger;

        enableMod = Config.Bind<bool>("General", "EnableMod", true, "Enable the mod?");

        doWindOverride = Config.Bind<bool>("Volume Controls", "WindSoundOverride", true, "Override wind volume in caves (0-100%)");
        // The range keeps the percentage within 0 to 100, and the patches divide it by 100 to get
        // a 0 to 1 volume, so 25 becomes 0.25.
        windVol = Config.Bind<int>("Volume Controls", "WindVolumePercentage", 0, new ConfigDescription("New wind volume", new AcceptableValueRange<int>(0, 100)));

        doOceanOverride = Config.Bind<bool>("Volume Controls", "OceanSoundOverride", true, "Override ocean volume in caves (0-100%)");
        oceanVol = Config.Bind<int>("Volume Controls", "OceanVolumePercentage", 0, new ConfigDescription("New ocean volume", new AcceptableValueRange<int>(0, 100)));

        doEerieOverride = Config.Bind<bool>("Volume Controls", "EerieSoundOverride", true, "Override ghost-like eerie ambience volume in caves (0-100%)");
        eerieVol = Config.Bind<int>("Volume Controls", "EerieVolumePercentage", 0, new ConfigDescription("Override ghost-like eerie ambience volume in caves", new AcceptableValueRange<int>(0, 100)));

        disableRandomSounds = Config.Bind<bool>("Volume Controls", "DisableRandomSounds", true, "Disable random 3d sounds in caves");

        Logger.LogInfo("Plugin CaveSoundsBeGone is loaded!");
        // Patching comes after every Bind because the patch methods read the config entries'
        // Value.
        Harmony.CreateAndPatchAll(Assembly.GetExecutingAssembly());
    }

    [HarmonyPatch(typeof(AudioMan), "QueueAmbientLoop")]
    public class AudioMan_QueueAmbientLoop_Patch
    {
        /// <summary>
        /// The volume is changed by ref before the original method runs. Only a clip with this
        /// exact name is affected, in any environment, and the change applies each time the clip is
        /// queued.
        /// </summary>
        public static void Prefix(AudioClip clip, ref float vol)
        {
            if (!enableMod.Value) return;
            if (!doEerieOverride.Value) return;
            if (clip.name == "Amb_Eerie_GraveIntLoop")
            {
                vol = eerieVol.Value / 100f;
            }
        }
    }

    [HarmonyPatch]
    public class AudioMan_UpdateWindAmbience_Patch
    {
        static System.Reflection.MethodBase TargetMethod()
        {
            // The method is looked up by name because it is non-public.
            return typeof(AudioMan).GetMethod("UpdateWindAmbience", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>
        /// This runs after the game has set its own wind volume each update, so the blend starts
        /// from the game's value.
        /// </summary>
        public static void Postfix(AudioMan __instance, float dt)
        {
            if (!enableMod.Value) return;
            if (!doWindOverride.Value) return;
            AudioSource a = (AudioSource)typeof(AudioMan).GetField("m_windLoopSource", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(__instance);

            // With volume 0.8, a target of 0% and volumeFade 0.5, the result is 0.4. At volumeFade
            // 0 the volume stays 0.8.
            a.volume = Mathf.Lerp(a.volume, (windVol.Value / 100f), volumeFade);
        }
    }

    [HarmonyPatch]
    public class AudioMan_UpdateOceanAmbiance_Patch
    {
        static System.Reflection.MethodBase TargetMethod()
        {
            return typeof(AudioMan).GetMethod("UpdateOceanAmbiance", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public static void Postfix(AudioMan __instance)
        {
            if (!enableMod.Value) return;
            if (!doOceanOverride.Value) return;
            AudioSource a = (AudioSource)typeof(AudioMan).GetField("m_oceanAmbientSource", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(__instance);

            a.volume = Mathf.Lerp(a.volume, (oceanVol.Value / 100f), volumeFade);
        }
    }

    [HarmonyPatch]
    public class AudioMan_SelectRandomAmbientClip_Patch
    {
        static System.Reflection.MethodBase TargetMethod()
        {
            return typeof(AudioMan).GetMethod("SelectRandomAmbientClip", BindingFlags.Instance | BindingFlags.NonPublic);
        }
        /// <summary>
        /// Returning false skips the original method, and the caller receives the false placed in
        /// __result, so no random clip is chosen.
        /// </summary>
        public static bool Prefix(ref bool __result)
        {
            if (!enableMod.Value) return true;
            if (!disableRandomSounds.Value) return true;
            if (EnvMan.instance != null && EnvMan.instance.GetCurrentEnvironment().m_name == "Crypt")
            {
                __result = false;
                return false;
            }

            return true;
        }
    }

    void Update()
    {
        // This environment name alone decides the fade direction, so areas with other names fade
        // back to the game's own volumes.
        if (EnvMan.instance != null && EnvMan.instance.GetCurrentEnvironment().m_name == "Crypt")
        {
            volumeFadeUp = true;
        }
        else
        {
            volumeFadeUp = false;
        }

        // From 0, fading in reaches 1 after about 4 seconds. From 1, fading out reaches 0 after
        // about 5 seconds.
        if (volumeFadeUp && volumeFade < 1f)
        {
            volumeFade += Time.deltaTime / 4f; // Adjust the speed of fade-in by changing the denominator
        }
        else if (!volumeFadeUp && volumeFade > 0f)
        {
            volumeFade -= Time.deltaTime / 5f; // Adjust the speed of fade-out by changing the denominator
        }

        volumeFade = Mathf.Clamp(volumeFade, 0f, 1f); // Ensure fade value stays within [0, 1]
    }
}
