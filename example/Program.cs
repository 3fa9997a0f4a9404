using System;
using System.Globalization;
using System.Linq;
using PixelCrushers.DialogueSystem;
using StandIns;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does Unity's part and no more: registers the scenes, loads scene 0, steps frames of 1/60 s
    /// and reads typed commands, one a line, until quit or the end of input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            EngineHost.RegisterScene(0, Scenes.BuildStartMenu);
            EngineHost.RegisterScene(1, Scenes.BuildGame);
            EngineHost.RunBeforeSceneLoadMethods(typeof(SCGameMgr).Assembly);
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            EngineHost.Step();

            string line;
            while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                Console.WriteLine("> " + line);
                Run(line);
                EngineHost.Step();
            }
        }

        static void Run(string line)
        {
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "click": Click(arg); break;
                case "hover": Pointer<IPointerEnterHandler>(arg, (h, e) => h.OnPointerEnter(e)); break;
                case "unhover": Pointer<IPointerExitHandler>(arg, (h, e) => h.OnPointerExit(e)); break;
                case "slide":
                    int cut = arg.LastIndexOf(' ');
                    Find(arg.Substring(0, cut))?.GetComponent<Slider>().value = float.Parse(arg.Substring(cut + 1), CultureInfo.InvariantCulture);
                    break;
                case "wait":
                    int frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / EngineHost.FrameTime);
                    for (int i = 0; i < frames && !EngineHost.HasQuit; ++i) EngineHost.Step();
                    break;
                case "lua":
                    Lua.Result result = Lua.Run(arg);
                    Console.WriteLine("[Lua] " + (result.isNull ? "nil" : result.asString));
                    break;
                case "screen": PrintScreen(); break;
                default: Console.WriteLine("Unknown command: " + command); break;
            }
        }

        /// <summary>
        /// The active object named NAME; failing that, the first one showing the text NAME, or its
        /// nearest parent that takes the command.
        /// </summary>
        static GameObject Find(string name, Func<GameObject, bool> takes = null)
        {
            GameObject go = GameObject.Find(name);
            GameObject shown = go == null ? EngineHost.SceneObjects().FirstOrDefault(o => o.GetComponents<Graphic>()
                .Any(g => g.enabled && (g is TMP_Text tmp ? tmp.text : (g as Text)?.text) == name)) : null;
            for (Transform t = shown?.transform; t != null && go == null; t = t.parent)
            {
                if (takes == null || takes(t.gameObject)) go = t.gameObject;
            }
            if (go == null) Console.WriteLine("Nothing named " + name);
            return go;
        }

        static void Click(string name)
        {
            GameObject go = Find(name, g => g.GetComponent<Button>() != null || g.GetComponents<IPointerDownHandler>().Any());
            if (go == null) return;
            Button button = go.GetComponent<Button>();
            if (button != null) button.onClick.Invoke();
            else Send<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
        }

        static void Pointer<T>(string name, Action<T, PointerEventData> send) => Send(Find(name, g => g.GetComponents<T>().Any()), send);

        static void Send<T>(GameObject go, Action<T, PointerEventData> send)
        {
            if (go == null) return;
            foreach (T handler in go.GetComponents<T>())
            {
                send(handler, new PointerEventData(EventSystemChecker.menuEventSystem) { button = PointerEventData.InputButton.Left });
            }
        }

        /// <summary>Each active object that shows something, indented by depth, then the audio playing.</summary>
        static void PrintScreen()
        {
            Console.WriteLine("== screen ==");
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                string shows = "";
                if (go.GetComponent<Button>() != null) shows += " [button]";
                if (go.GetComponent<Slider>() is Slider slider) shows += $" [slider {slider.value:0.##}]";
                foreach (Graphic g in go.GetComponents<Graphic>().Where(g => g.enabled))
                {
                    if (g is TMP_Text tmp && tmp.text.Length > 0) shows += " \"" + tmp.text.Replace("\n", " | ") + "\"";
                    if (g is Text text && text.text.Length > 0) shows += " \"" + text.text.Replace("\n", " | ") + "\"";
                    if (g is Image image && image.sprite) shows += " [image " + image.sprite.name + (image.material ? " " + image.material.name : "") + "]";
                    if (g is RawImage raw && raw.texture) shows += " [video " + raw.texture.name + "]";
                }
                if (shows.Length > 0) Console.WriteLine(new string(' ', 2 * EngineHost.Depth(go)) + go.name + ":" + shows);
            }
            foreach (AudioSource source in EngineHost.SceneObjects().SelectMany(go => go.GetComponents<AudioSource>()).Where(s => s.isPlaying))
            {
                Console.WriteLine($"[playing] {source.name}: {source.clip.name} at volume {source.volume:0.##}");
            }
            EventSystem eventSystem = EventSystemChecker.menuEventSystem;
            if (eventSystem && eventSystem.currentSelectedGameObject)
            {
                Console.WriteLine("[selected] " + eventSystem.currentSelectedGameObject.name);
            }
        }
    }
}
