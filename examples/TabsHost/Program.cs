// Runs the plug-in, playing the game, BepInEx and Unity (stand-ins in stubs/).
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using DM;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.SceneManagement;

// The game has a map of its own.
var database = ContentDatabase.Instance().LandfallContentDatabase;
// Set first, so the plug-in's maps must follow this one in both the order and the lookup.
database.SetMapAssets(new MapAsset { name = "Game map" });

// BepInEx adds each [BepInPlugin] class of the plug-in to a GameObject.
var plugin = Assembly.LoadFrom(args[0] + "/PirateSpookified.dll");
// AddComponent calls Awake at once, so the plug-in starts here, before the loop below.
foreach (var type in plugin.GetTypes().Where(t => t.IsDefined(typeof(BepInPlugin))))
    new GameObject(type.Name).AddComponent(type);
foreach (var map in database.OrderedMapAssets)
    Console.WriteLine($"{map.name}: index {database.GetMapIndex(map.Entity.GUID)}, m_mapIndex {map.m_mapIndex}");

// Unity loads a map scene using copies of the game's shader.
var gameShader = Shader.Loaded["Standard"] = new Shader { name = "Standard" };
// Each material gets its own Shader object named "Standard", so the check below is true only where
// one was swapped for gameShader.
var materials = new[] { "hull", "water", "sail", "placement" }.Select(n => new Material { name = n, shader = new() { name = "Standard" } }).ToArray();
var root = new GameObject("Ship");
root.AddComponent<Renderer>().sharedMaterials = new[] { materials[0] };
root.AddComponent<PirateWaterManager>().WaterMaterial = materials[1];
var child = new GameObject("Sail");
child.transform.SetParent(root.transform);
child.AddComponent<Renderer>().sharedMaterials = new[] { materials[2] };
child.AddComponent<PiratePlacementTransparency>().Materials.Add(new() { m_oldMaterial = materials[3] });
var ghost = new GameObject("Ghost");
ghost.AddComponent(plugin.GetType("PirateSpookified.GhostlyBob"));
SceneManager.LoadScene(args[1], LoadSceneMode.Single, root, ghost);
foreach (var m in materials)
    Console.WriteLine($"{m.name} on game shader: {m.shader == gameShader}");

// Time is advanced by hand: six frames, at 0 to 2.5 seconds.
for (Time.time = 0; Time.time < 3; Time.time += 0.5f)
{
    ghost.SendMessage("Update");
    Console.WriteLine($"time {Time.time}: ghost height {ghost.transform.localPosition.y}");
}
