// The example does the engine's part: it registers the scene builder, loads the main menu, runs
// 1/50 s frames and reads one command a line from standard input (see README).
using System;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public const float FrameTime = 0.02f;

    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Console.Write(Run(line));
    }

    public static void Start()
    {
        Engine.quit = false;
        Engine.sceneLoader = Scenes.Load;
        SceneManager.LoadScene("MainMenu");
        Engine.Frame(FrameTime);
    }

    // Runs one command and returns what it prints besides the log.
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        bool right = words.Length > 1 && words[1] == "right";
        switch (words[0])
        {
            case "wait": Wait(Number(words[1])); return "";
            case "key":
                if (!Enum.TryParse(words[1], out KeyCode key)) return "no key " + words[1] + "\n";
                Engine.Key(key);
                Engine.Frame(FrameTime);
                return "";
            case "point": return Point(words);
            case "down": Mouse(right ? 1 : 0, true); return "";
            case "up": Mouse(right ? 1 : 0, false); return "";
            case "click":
                string missing = Point(words);
                if (missing != "") return missing;
                Mouse(0, true);
                Mouse(0, false);
                return "";
            case "show": return Show();
        }
        return "unknown command: " + words[0] + "\n";
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !Engine.quit; i--) Engine.Frame(FrameTime);
    }

    static void Mouse(int button, bool down)
    {
        Engine.MouseButton(button, down);
        Engine.Frame(FrameTime);
    }

    // point NAME [FX FY]: to a point of the object's rect (default the centre), for one frame.
    static string Point(string[] words)
    {
        GameObject go = Find(words[1]);
        if (go == null) return "no active object " + words[1] + "\n";
        float fx = words.Length > 3 ? Number(words[2]) : 0.5f, fy = words.Length > 3 ? Number(words[3]) : 0.5f;
        RectTransform rt = (RectTransform)go.transform;
        Rect r = rt.rect;
        Engine.Pointer((Vector2)rt.position + new Vector2(r.xMin + fx * r.width, r.yMin + fy * r.height));
        Engine.Frame(FrameTime);
        return "";
    }

    // NAME is the topmost active object of that name; NAME#N the N-th in hierarchy order.
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        GameObject found = null;
        foreach (GameObject go in Engine.All())
            if (go.name == parts[0] && go.activeInHierarchy)
            {
                found = go;
                if (--n == 0) break;
            }
        return n > 0 ? null : found;
    }

    // Every active text as "name: text", and the usable buttons, sliders and toggles in brackets.
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject go in Engine.All())
        {
            if (!go.activeInHierarchy || Hidden(go.transform)) continue;
            TMP_Text text = go.GetComponent<TMP_Text>();
            if (text != null && text.enabled && text.text != "") sb.Append(go.name + ": " + text.text + "\n");
            Selectable s = go.GetComponent<Selectable>();
            if (s == null || !s.enabled || !s.interactable) continue;
            if (s is Slider slider) sb.Append("[" + go.name + " " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "]\n");
            else if (s is Toggle toggle) sb.Append("[" + go.name + (toggle.isOn ? " on" : " off") + "]\n");
            else sb.Append("[" + go.name + "]\n");
        }
        return sb.ToString();
    }

    // Under a fully transparent canvas group.
    static bool Hidden(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            if (g != null && g.alpha <= 0f) return true;
        }
        return false;
    }
}
