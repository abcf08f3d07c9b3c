// A plain stand-in for Unity's UI, scenes and TextMesh Pro, written from the scripts' calls; not Unity's code.
using System;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI
{
    public class RawImage : Component
    {
        public Color color;
        public Texture2D texture;
        public Rect uvRect;
        public RectTransform rectTransform = new();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        // The stand-in's own: the host builds the named scene's objects here.
        public static Action<string> buildScene;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Loads at once, unlike Unity, which loads in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            GameObject.all.Where(g => !g.kept).ToList().ForEach(Object.DestroyImmediate);
            active.name = sceneName;
            buildScene?.Invoke(sceneName);
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                b.Call("OnLevelWasLoaded");
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text;
    }
}
