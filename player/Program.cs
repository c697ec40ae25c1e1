using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The start: loads scene 0, then reads commands, one a line, from standard input (echoing each) and runs frames,
    /// until `quit`, the end of input or Application.Quit().
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "cube-tower"));
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (line.Trim() == "quit") break;
                Run(line);
            }
        }

        /// <summary>Starts the game afresh, keeping its saved data in dataPath.</summary>
        public static void Start(string dataPath)
        {
            EngineHost.Reset(dataPath);
            Scenes.Install();
            EngineHost.LoadFirstScene();
        }

        static Vector2 pointer = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);

        static void Frames(float seconds, bool pressed)
        {
            for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds * 60)) && !EngineHost.QuitRequested; i++) EngineHost.Frame(pointer, pressed);
        }

        static void Frame(bool pressed, KeyCode key = KeyCode.None) => EngineHost.Frame(pointer, pressed, key);

        public static void Run(string command)
        {
            var w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
            if (w.Length == 0) return;
            try
            {
                switch (w[0])
                {
                    case "wait": Frames(F(1), false); break;
                    case "click": Click(string.Join(" ", w.Skip(1))); break;
                    case "tap": pointer = new Vector2(F(1), F(2)); Frame(true); Frame(false); break;
                    case "swipe":
                        pointer = new Vector2(F(1), F(2)); Frame(true);
                        pointer = new Vector2(F(3), F(4)); Frame(true); Frame(false);
                        break;
                    case "hold": pointer = new Vector2(F(1), F(2)); Frames(F(3), true); Frame(false); break;
                    case "key": Frame(false, Enum.Parse<KeyCode>(w[1], true)); break;
                    case "send": EngineHost.UnitySendMessage(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : ""); break;
                    case "screen": ShowScreen(); break;
                    default: Console.WriteLine("commands: wait S | click NAME | tap X Y | swipe X1 Y1 X2 Y2 | hold X Y S | key NAME | send OBJECT METHOD [ARG] | screen | quit"); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("can't read that: " + command);
            }
        }

        static void Click(string name)
        {
            var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled);
            if (button == null) Console.WriteLine($"no active button {name}");
            else if (!button.interactable) Console.WriteLine($"button {name} can't be pressed");
            else { EngineHost.Press(button); Frame(false); }
        }

        /// <summary>What the player would see: each active text, each active button, each active animator's state.</summary>
        static void ShowScreen()
        {
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != ""))
                Console.WriteLine($"  text {text.name}: {text.text}");
            foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.enabled))
                Console.WriteLine($"  button {button.name}{(button.interactable ? "" : " (can't be pressed)")}");
            foreach (var animator in UnityEngine.Object.FindObjectsOfType<Animator>().Where(a => a.enabled && EngineHost.AnimatorState(a) != ""))
                Console.WriteLine($"  animator {animator.name}: {EngineHost.AnimatorState(animator)}");
        }
    }
}
