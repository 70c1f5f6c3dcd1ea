// Stand-in for Totally Accurate Battle Simulator (TABS).
using System.Collections.Generic;
using System.Linq;
using Landfall.TABS;
using UnityEngine;

namespace DM
{
    public class ContentDatabase
    {
        static ContentDatabase instance = new();
        public static ContentDatabase Instance() => instance;
        public LandfallContentDatabase LandfallContentDatabase = new();
    }
}

namespace Landfall.TABS
{
    public class LandfallContentDatabase
    {
        private MapAsset[] m_orderedMapAssets;
        private Dictionary<DatabaseID, int> m_mapAssetIndexLookup;

        public MapAsset[] OrderedMapAssets => m_orderedMapAssets;
        public int GetMapIndex(DatabaseID id) => m_mapAssetIndexLookup[id];

        // The game's own maps.
        public void SetMapAssets(params MapAsset[] maps)
        {
            m_orderedMapAssets = maps;
            m_mapAssetIndexLookup = maps.Select((map, i) => (map, i)).ToDictionary(p => p.map.Entity.GUID, p => p.i);
        }
    }

    public record struct DatabaseID(string Name);
    public class DatabaseEntity { public DatabaseID GUID; }

    public class MapAsset : Object
    {
        public int m_mapIndex;
        public DatabaseEntity Entity => new() { GUID = new(name) };
    }

    public class PirateWaterManager : MonoBehaviour { public Material WaterMaterial; }

    public class PiratePlacementTransparency : MonoBehaviour
    {
        public List<PlacementMaterial> Materials = new();
        public class PlacementMaterial { public Material m_oldMaterial; }
    }
}
