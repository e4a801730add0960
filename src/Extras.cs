/*
 * Builds an OnModsInit hook that runs the game's own handler first and then calls the given loader
 * at most once. The flag is set before the call, so a loader that throws is not retried, and its
 * exception is only logged.
 */
using System;
using Menu;
using UnityEngine;
using BepInEx;
using MoreSlugcats;
using System.Runtime.CompilerServices;

static class Extras
{
    private static bool _initialized;
    public static On.RainWorld.hook_OnModsInit WrapInit(Action<RainWorld> loadResources)
    {
        return new On.RainWorld.hook_OnModsInit((orig, self) =>
        {
            orig(self);
            try
            {
                if (!_initialized)
                {
                    _initialized = true;
                    loadResources(self);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        });
    }
}
