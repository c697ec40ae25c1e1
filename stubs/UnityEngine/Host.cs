// Stand-in for the Unity engine (UnityEngine): the part that the host (player/) drives. Not Unity API: it registers
// scenes, assets and layers, marks prefabs, feeds input and runs frames.
using System;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Clears the world and starts afresh, saving preferences in dataPath, which exists from then on.</summary>
        public static void Reset(string dataPath)
        {
            Engine.Clear();
            SceneManager.scenes.Clear();
            SceneManager.Reset();
            Resources.assets.Clear();
            Application.persistentDataPath = dataPath;
            System.IO.Directory.CreateDirectory(dataPath);
            Application.quitRequested = false;
            PlayerPrefs.Reload();
            AudioListener.volume = 1;
            Input.held = Input.wasHeld = false;
            Input.key = KeyCode.None;
        }

        public static void NameLayer(int layer, string name) => LayerMask.names[layer] = name;
        public static void AddScene(string name, Action build) => SceneManager.scenes.Add((name, build));

        /// <summary>Builds an asset: it gets no messages and is not found by Find.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            GameObject prefab = null;
            Engine.Batch(() =>
            {
                prefab = new GameObject(name) { isAsset = true };
                build(prefab);
            });
            return prefab;
        }

        /// <summary>Resources.Load(path) returns the asset.</summary>
        public static void AddResource(string path, Object asset) => Resources.assets[path] = asset;

        /// <summary>Builds objects as a scene does: they wake after the build, in creation order.</summary>
        public static void Build(Action build) => Engine.Batch(build);

        public static void LoadFirstScene()
        {
            SceneManager.LoadScene(0);
            SceneManager.LoadPending();
        }

        public static bool QuitRequested => Application.quitRequested;

        /// <summary>Runs one frame with the pointer at position, pressed or not, and a key down for this frame.</summary>
        public static void Frame(Vector2 pointer, bool pressed, KeyCode key = KeyCode.None)
        {
            Input.wasHeld = Input.held;
            Input.held = pressed;
            Input.mousePosition = pointer;
            Input.key = key;
            Engine.Frame();
            Input.key = KeyCode.None;
        }

        /// <summary>Presses a button as a finger does: down (which selects it), up, click.</summary>
        public static void Press(Button button)
        {
            var data = new PointerEventData(EventSystem.current);
            button.OnPointerDown(data);
            button.OnPointerUp(data);
            button.onClick.Invoke();
        }

        public static void UnitySendMessage(string objectName, string method, string arg)
        {
            var target = GameObject.Find(objectName);
            if (target == null) Console.WriteLine($"UnitySendMessage: no object {objectName}");
            else target.SendMessage(method, arg);
        }

        public static string AnimatorState(Animator animator) => animator.state;
    }
}
