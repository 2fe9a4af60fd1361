// Stand-in for the Unity engine's scene manager, which can't be had here: the host registers how
// each build scene is laid out, and a load lays it out anew.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;

        public GameObject[] GetRootGameObjects() =>
            GameLoop.objects.Where(o => o.transform.parent is null).ToArray();
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> _layouts = new Dictionary<int, Action>();
        private static int _current = -1;
        private static int _pending = -1;
        internal static bool loading;

        /// <summary>
        /// Stand-in only: how the host lays out the scene with that build index.
        /// </summary>
        public static void AddScene(int buildIndex, Action layout) => _layouts[buildIndex] = layout;

        public static Scene GetActiveScene() => new Scene { buildIndex = _current };

        /// <summary>
        /// Loads at the end of the frame; called between frames, at once.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            _pending = sceneBuildIndex;
            if (!GameLoop.running) LoadPending();
        }

        /// <summary>
        /// The current scene's objects go, the new scene is laid out, then its objects wake.
        /// </summary>
        internal static void LoadPending()
        {
            if (_pending < 0) return;

            _current = _pending;
            _pending = -1;
            foreach (var gameObject in GameLoop.objects.ToList()) gameObject.Remove();
            Physics2D.contacts.Clear();
            loading = true;
            _layouts[_current]();
            loading = false;
            foreach (var root in GetActiveScene().GetRootGameObjects()) root.Wake();
        }
    }
}
