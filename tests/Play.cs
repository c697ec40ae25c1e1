using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Drives the game through the player's own scenes and commands, as a user types them.</summary>
    public static class Play
    {
        public static string Data;
        static StringWriter output;

        /// <summary>Starts the player afresh in a folder of its own, with these values saved beforehand.</summary>
        public static void Start(bool tutorialsDone = true, params (string key, int value)[] saved)
        {
            Data = Path.Combine(Path.GetTempPath(), "cube-tower-tests", Guid.NewGuid().ToString("N"));
            EngineHost.Reset(Data);
            if (tutorialsDone) saved = saved.Concat(new[] { "SwipeLeft", "SwipeRight", "Tap", "Border" }.Select(t => ("isTutorial" + t + "Shown", 1))).ToArray();
            foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
            SetStatic(typeof(AdsManager), "m_StoreController", null);
            SetStatic(typeof(AdsManager), "m_StoreExtensionProvider", null);
            Restart();
        }

        /// <summary>Starts the player again on the same saved data, as a new run of the program.</summary>
        public static void Restart()
        {
            output = new StringWriter();
            Console.SetOut(output);
            Player.Program.Start(Data);
            Run("wait 2.5");
        }

        public static void Run(params string[] commands)
        {
            foreach (var c in commands) Player.Program.Run(c);
        }

        /// <summary>What the program printed since the last call.</summary>
        public static string Said()
        {
            var s = output.ToString();
            output.GetStringBuilder().Clear();
            return s;
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
        public static GameObject Active(string name) => GameObject.Find(name);
        public static Transform Child(Component parent, string name) => Child(parent.gameObject, name);
        public static Transform Child(GameObject parent, string name) => parent.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
        public static string Text(string name) => UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
        public static MainBlock Tower => Gameplay.Instance.tower;
        public static int Coins => SaveManager.GetInstance().GetCoins();
        public static Block Falling => UnityEngine.Object.FindObjectsOfType<Block>().FirstOrDefault(b => b.transform.parent == null);

        /// <summary>Presses a button whether or not the game shows it, as its handler would run on a press.</summary>
        public static void Press(string name)
        {
            var button = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null)
                .SelectMany(g => g.GetComponentsInChildren<Button>(true)).First(b => b.name == name);
            EngineHost.Press(button);
            Run("wait 0.02");
        }

        /// <summary>Turns the tower so that the falling piece fits, then drops it; false when no piece falls.</summary>
        public static bool DropAligned()
        {
            var piece = Falling;
            if (piece == null) { Run("wait 0.2"); return false; }
            int turns = ((int)Math.Round((piece.transform.eulerAngles.y - 180 - Tower.transform.eulerAngles.y) / 90) % 4 + 4) % 4;
            if (turns == 3) Run("key RightArrow", "wait 0.3");
            else for (int i = 0; i < turns; i++) Run("key LeftArrow", "wait 0.3");
            Run("key DownArrow", "wait 1");
            return true;
        }

        public static int Score => (int)Get(Gameplay.Instance, "score");

        public static object Get(object target, string field) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

        public static void SetStatic(Type type, string field, object value) =>
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);

        public static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }
}
