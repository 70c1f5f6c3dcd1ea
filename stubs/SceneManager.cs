// Stand-in for Unity's scene manager.
using System;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single, Additive }

public class Scene
{
    public string name = "";
    internal GameObject[] roots;
    public GameObject[] GetRootGameObjects() => roots;
}

public static class SceneManager
{
    static Scene active = new();
    /// <summary>
    /// A settable field here; Unity's is an event.
    /// </summary>
    public static Action<Scene, LoadSceneMode> sceneLoaded;
    public static Scene GetActiveScene() => active;

    // For the host; a Single load makes the scene active.
    public static void LoadScene(string name, LoadSceneMode mode, params GameObject[] roots)
    {
        var scene = new Scene { name = name, roots = roots };
        if (mode == LoadSceneMode.Single) active = scene;
        sceneLoaded?.Invoke(scene, mode);
    }
}
