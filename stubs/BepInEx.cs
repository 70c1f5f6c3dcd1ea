// Stand-in for BepInEx, the plug-in loader.
using System;
using UnityEngine;

namespace BepInEx;

public abstract class BaseUnityPlugin : MonoBehaviour { }

/// <summary>
/// Arguments are dropped here; BepInEx keeps them as GUID, Name and Version.
/// </summary>
public class BepInPlugin : Attribute { public BepInPlugin(string GUID, string Name, string Version) { } }
