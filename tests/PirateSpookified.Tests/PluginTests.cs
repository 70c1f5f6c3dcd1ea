using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using DM;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace PirateSpookified.Tests;

// One class: its tests run one at a time on the stand-ins' static state.
public class PluginTests : IDisposable
{
    /// <summary>
    /// Bundle appends file names to this path without adding a separator.
    /// </summary>
    static string pluginFolder = AppContext.BaseDirectory; // beside PirateSpookified.dll
    StringWriter log = new();
    LandfallContentDatabase database = ContentDatabase.Instance().LandfallContentDatabase;

    public PluginTests()
    {
        Console.SetOut(log);
        // sceneLoaded is static, so handlers added by an earlier test's plug-in would otherwise
        // also fire here.
        SceneManager.sceneLoaded = null;
        database.SetMapAssets(new MapAsset { name = "Game" });
    }

    /// <summary>
    /// Deletes every .ab file in the folder so one test's bundles never reach the next.
    /// </summary>
    public void Dispose() => Array.ForEach(Directory.GetFiles(pluginFolder, "*.ab"), File.Delete);

    /// <summary>
    /// Each line of maps is one asset, "&lt;TypeName&gt; &lt;name&gt;", so "MapAsset Cove\nMapAsset
    /// Wreck" yields two MapAssets named Cove and Wreck.
    /// </summary>
    static void Bundle(string name, string maps) => File.WriteAllText(pluginFolder + name + ".ab", maps);

    // As BepInEx does: each [BepInPlugin] class is added to a GameObject.
    string[] StartPlugin()
    {
        // AddComponent calls Awake at once, so whatever the plug-in does in Awake is done before
        // the map names are read.
        foreach (var type in typeof(Main).Assembly.GetTypes().Where(t => t.IsDefined(typeof(BepInPlugin))))
            new GameObject("BepInEx").AddComponent(type);
        return database.OrderedMapAssets.Select(m => m.name).ToArray();
    }

    [Fact]
    public void StartLogsAndAppendsBundleMapsButSceneBundles()
    {
        Bundle("maps", "MapAsset Cove\nMapAsset Wreck");
        Bundle("PirateSpooky", "MapAsset Spooky");
        Bundle("ASIANIGHT", "MapAsset Night");
        // Only maps.ab adds maps; PirateSpooky.ab and ASIANIGHT.ab are left out, and the new maps
        // follow "Game" in file order.
        Assert.Equal(new[] { "Game", "Cove", "Wreck" }, StartPlugin());
        // The index lookup must match the new order (Game 0, Cove 1, Wreck 2).
        Assert.All(database.OrderedMapAssets, (m, i) => Assert.Equal(i, database.GetMapIndex(m.Entity.GUID)));
        Assert.Contains("Loaded PirateSpookified Successfully!", log.ToString());
    }

    [Fact]
    public void NoBundleLogsErrorAndKeepsMaps()
    {
        Assert.Equal(new[] { "Game" }, StartPlugin());
        Assert.Contains("No .ab files found", log.ToString());
    }

    // `scene` loads additively while `active` is active.
    [Theory]
    [InlineData("PirateSpookyAG", "PirateSpookyAG", true)]
    [InlineData("AsiaNight", "AsiaNight", true)]
    [InlineData("PirateSpookyAG", "Menu", false)]
    [InlineData("Menu", "PirateSpookyAG", false)]
    public void SceneMaterialsRelinkToGameShader(string active, string scene, bool relinked)
    {
        // Each material gets its own Shader named "Std", so m.shader == gameShader holds only
        // after the plug-in swaps in the loaded one.
        var gameShader = Shader.Loaded["Std"] = new Shader { name = "Std" };
        var materials = Enumerable.Range(0, 4).Select(_ => new Material { shader = new() { name = "Std" } }).ToArray();
        var root = new GameObject("Ship");
        root.AddComponent<Renderer>().sharedMaterials = new[] { materials[0] };
        root.AddComponent<PirateWaterManager>().WaterMaterial = materials[1];
        var child = new GameObject("Sail");
        child.transform.SetParent(root.transform);
        // The null slot checks that empty material slots are passed over without throwing.
        child.AddComponent<Renderer>().sharedMaterials = new[] { materials[2], null };
        child.AddComponent<PiratePlacementTransparency>().Materials.Add(new() { m_oldMaterial = materials[3] });

        StartPlugin();
        SceneManager.LoadScene(active, LoadSceneMode.Single);
        // By the data, materials relink only when the additive scene is the same PirateSpookyAG or
        // AsiaNight scene that is active; Menu on either side leaves all four as they were.
        SceneManager.LoadScene(scene, LoadSceneMode.Additive, root);
        Assert.All(materials, m => Assert.Equal(relinked, m.shader == gameShader));
    }

    [Fact]
    public void GhostBobsAroundItsStart()
    {
        var ghost = new GameObject("Ghost");
        ghost.AddComponent<GhostlyBob>();
        var heights = new float[20];
        for (var frame = 0; frame < 20; frame++)
        {
            // Frames are 0.3 s apart, covering 0 to 5.7 s.
            Time.time = frame * 0.3f;
            ghost.SendMessage("Update");
            var pos = ghost.transform.localPosition;
            Assert.Equal((0f, 0f), (pos.x, pos.z));
            Assert.InRange(heights[frame] = pos.y, -0.4f, 0.4f); // ± (randomHeightOffset + height)
        }
        // Different extremes show the ghost moves instead of holding one height.
        Assert.NotEqual(heights.Min(), heights.Max());
    }
}
