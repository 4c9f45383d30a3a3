// Stand-in for Essentials' Permissions on Android, as a phone whose user grants what the app asks:
// every permission's status is Granted, no rationale is to be shown, and every permission counts as
// declared in the manifest. Permissions has no hook, so Harmony patches the four methods of
// Permissions.BasePlatformPermission, which all of Essentials' permissions inherit (and which throw
// on plain net10.0). Harmony 2.4 patches on x64 and on arm64 (Linux, macOS; not Windows on Arm).
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;
using PlatformPermission = Microsoft.Maui.ApplicationModel.Permissions.BasePlatformPermission;

namespace Android.Device;

internal static class PermissionsStandIn
{
    public static void Install()
    {
        var harmony = new Harmony("Android.Device.Permissions");
        Patch(harmony, nameof(PlatformPermission.CheckStatusAsync), nameof(Granted));
        Patch(harmony, nameof(PlatformPermission.RequestAsync), nameof(Granted));
        Patch(harmony, nameof(PlatformPermission.ShouldShowRationale), nameof(NoRationale));
        Patch(harmony, nameof(PlatformPermission.EnsureDeclared), nameof(Declared));
    }

    static void Patch(Harmony harmony, string method, string prefix)
        => harmony.Patch(AccessTools.DeclaredMethod(typeof(PlatformPermission), method, Type.EmptyTypes),
            prefix: new HarmonyMethod(AccessTools.DeclaredMethod(typeof(PermissionsStandIn), prefix)));

    // Harmony prefixes: each sets the answer and skips the original.
    static bool Granted(ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(PermissionStatus.Granted);
        return false;
    }

    static bool NoRationale(ref bool __result)
    {
        __result = false;
        return false;
    }

    static bool Declared() => false;
}
