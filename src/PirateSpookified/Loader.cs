/*
 * BepInEx entry point that applies this assembly's Harmony patches and creates a GameObject kept
 * across scene loads, whose Main component starts loading the bundles.
 */
using BepInEx;
using HarmonyLib;
using UnityEngine;

namespace PirateSpookified;
[BepInPlugin("org.bepinex.plugins.PirateSpookified", "PirateSpookified", "1.0.0")]
internal class Loader : BaseUnityPlugin
{
    private void Awake()
    {
        new Harmony("PirateSpookified").PatchAll();
        GameObject gameObject;
        DontDestroyOnLoad(gameObject = new GameObject("PirateSpookified"));
        gameObject.AddComponent<LoadStuff>();
        gameObject.AddComponent<Main>();
    }
}
