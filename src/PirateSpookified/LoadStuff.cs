/*
 * Adds custom maps from asset bundles to the game's content database, and re-resolves shaders when
 * certain scenes load. On startup Main calls LoadAssets. It loads every .ab file beside the plugin
 * assembly, skips bundles named piratespooky or asianight, and uses reflection to splice each
 * other bundle's MapAsset objects into the database's private map array and GUID lookup. Main then
 * calls SceneLoadHandler.Init. After that, whenever one of two named scenes loads while one of
 * them is active, each material's shader in that scene is swapped for the one Shader.Find returns
 * under the same name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DM;
using Landfall.TABS;
using UnityEngine;


namespace PirateSpookified;

public static class SceneLoadHandler
{
    public static void Init()
    {
        // Each call adds another subscription, so OnSceneLoaded runs once per call to Init.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private static void OnSceneLoaded(
        UnityEngine.SceneManagement.Scene scene,
        UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case "PirateSpookyAG":
            case "AsiaNight":


                // Both the loaded scene and the active scene must be one of the two names;
                // PirateSpookyAG is compared exactly and AsiaNight case-insensitively.
                if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "PirateSpookyAG" || (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower() == "AsiaNight".ToLower()))
                {


                    foreach (var root in scene.GetRootGameObjects())
                    {
                        var renderers = root.GetComponentsInChildren<Renderer>(true);

                        if(root.GetComponent<PirateWaterManager>() != null)
                        {

                            root.GetComponent<PirateWaterManager>().WaterMaterial.shader = Shader.Find(root.GetComponent<PirateWaterManager>().WaterMaterial.shader.name);
                        }

                        foreach (var r in renderers)
                        {
                            foreach (var mat in r.sharedMaterials)
                            {
                                if (mat == null)
                                {
                                    continue;
                                }

                                // Shaders are swapped for the runtime shader with the same name;
                                // if Shader.Find returns null, the current shader is kept.
                                mat.shader = Shader.Find(mat.shader.name) ?? mat.shader;
                            }


                            if (r.GetComponent<PiratePlacementTransparency>())
                            {
                                // Also re-resolves the shader of m_oldMaterial in the first entry
                                // of this component's Materials, with the same fallback.
                                r.GetComponent<PiratePlacementTransparency>().Materials[0].m_oldMaterial.shader = Shader.Find(r.GetComponent<PiratePlacementTransparency>().Materials[0].m_oldMaterial.shader.name) ?? r.GetComponent<PiratePlacementTransparency>().Materials[0].m_oldMaterial.shader;

                            }




                        }
                    }

                }

          

                break;

        }
    }
}


public class LoadStuff : MonoBehaviour
{
    public static void LoadAssets(bool reload)
    {
        LandfallContentDatabase contentDatabase = ContentDatabase.Instance().LandfallContentDatabase;
            
        // Only the top level of the folder holding this assembly is searched.
        var bundleFiles = Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "*.ab", SearchOption.TopDirectoryOnly);
       
        if (bundleFiles.Length == 0)
        {
            Debug.LogError("No .ab files found in current directory!");
        }
        else
        {
            foreach (var file in bundleFiles)
            {
                var bundle = AssetBundle.LoadFromFile(file);

                var bundleName = Path.GetFileNameWithoutExtension(file);

                string loweredKey =  bundleName.ToLower();

                // Names are compared lowercased, so any casing matches. These two bundles are
                // loaded but not scanned for maps, and continue moves on to the next file.
                switch (loweredKey)
                {
                    case "piratespooky":
                    case "asianight":
                        continue;
                    default:
                        var assets = bundle.LoadAllAssets<MapAsset>().ToList();

                        if (assets.Count > 0) { 
                             // The private array is read again for each bundle, so maps added from
                             // earlier bundles in this loop are kept.
                             MapAsset[] mapAssets = (MapAsset[])typeof(LandfallContentDatabase).GetField("m_orderedMapAssets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(contentDatabase);
                        Dictionary<DatabaseID, int> mapIndexLookup = new Dictionary<DatabaseID, int>();

                        var allMapAssets = new List<MapAsset>();

                        for (int i = 0; i <mapAssets.Count(); i++)
                        {
                            allMapAssets.Add(mapAssets[i]);

                        }

                        foreach (var mapAsset in assets)
                        {
                            if(mapAsset != null)
                            {

                            allMapAssets.Add(mapAsset);
                            mapAsset.m_mapIndex = allMapAssets.Count();
                            }

                        }

                        foreach (var asset in allMapAssets)
                        {
                            // The lookup is rebuilt from the combined list and maps each GUID to
                            // its position; with 10 existing maps and 2 new ones, the new GUIDs
                            // get 10 and 11. Dictionary.Add throws if two maps share a GUID.
                            mapIndexLookup.Add(asset.Entity.GUID, allMapAssets.IndexOf(asset));
                        }

                        typeof(LandfallContentDatabase).GetField("m_orderedMapAssets", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(contentDatabase, allMapAssets.ToArray());
                        // Because of the null-conditional, this write is skipped if the field is
                        // not found.
                        typeof(LandfallContentDatabase).GetField("m_mapAssetIndexLookup", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(contentDatabase, mapIndexLookup);
                        }
                        


                        break;
                    
                        
                }
                
            }
        }
        
       
        

      
    }
    
}
public class Main : MonoBehaviour
{
    public void Awake()
    {
        Debug.Log("Loaded PirateSpookified Successfully!");
        // Runs once, when Loader adds this component to its persistent object; bundles are loaded
        // before the scene hook is installed.
        LoadStuff.LoadAssets(false);
        SceneLoadHandler.Init();

    }

  
    

   
}
