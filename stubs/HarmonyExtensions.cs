// Stand-in for the loader's own Harmony build, whose CreateAndPatchAll(Assembly) Lib.Harmony lacks;
// it hands on to Lib.Harmony, which does the patching.
using System.Reflection;

namespace HarmonyLib;

public static class HarmonyExtensions
{
    extension(Harmony)
    {
        public static Harmony CreateAndPatchAll(Assembly assembly)
        {
            Harmony harmony = new(assembly.GetName().Name);
            harmony.PatchAll(assembly);
            return harmony;
        }
    }
}
