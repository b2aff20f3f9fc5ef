using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Does Unity's part: registers the scenes, builds the prefabs, loads the menu, and turns typed
/// commands into the clicks, keys and taps a player makes.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Start();
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    public static void Start()
    {
        Engine.RegisterScene("Menu", Scenes.Menu);
        Engine.RegisterScene("Gameplay", Scenes.Gameplay);
        Prefabs.BuildAll();
        SceneManager.LoadScene("Menu");
        // The scene loads at the end of the first frame; its Start calls run in the second.
        Engine.RunFrame();
        Engine.RunFrame();
    }

    public static void Run(string line)
    {
        int hash = line.IndexOf('#');
        string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "call":
                // A click reaches only an active object, and one with colliders (its own or its children's)
                // only while one of them is on.
                GameObject target = Find(words[1]);
                Collider[] colliders = target.transform.Cast<Transform>().Append(target.transform)
                    .SelectMany(t => t.GetComponents<Collider>()).ToArray();
                if (!target.activeInHierarchy || colliders.Length > 0 && !colliders.Any(c => c.enabled && c.gameObject.activeInHierarchy))
                {
                    Console.WriteLine(words[1] + " cannot be pressed now");
                    break;
                }
                object[] args = words.Length > 3 ? new[] { Arg(string.Join(" ", words.Skip(3))) } : null;
                if (Engine.Send(target, words[2], args) == 0) Console.WriteLine("nothing on " + words[1] + " has " + words[2]);
                Engine.RunFrame();
                Engine.RunFrame();
                break;
            case "wait":
                Engine.RunSeconds(float.Parse(words[1]));
                break;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Engine.RunFrame();
                break;
            case "tap":
                UICamera.lastEventPosition = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
                break;
            case "show":
                Console.Write(words.Length > 1 ? Describe(Find(words[1])) : ShowAll());
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static object Arg(string text)
    {
        if (int.TryParse(text, out int i)) return i;
        if (float.TryParse(text, out float f)) return f;
        return text;
    }


    /// <summary>Object names from a scene root joined by "/"; a number picks a child by index.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        GameObject go = Engine.AllObjects().FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
        foreach (string part in parts.Skip(1))
        {
            if (go == null) break;
            Transform t = go.transform;
            go = int.TryParse(part, out int index) ? (index < t.childCount ? t.GetChild(index).gameObject : null)
                : t.Cast<Transform>().Select(c => c.gameObject).FirstOrDefault(c => c.name == part);
        }
        if (go == null) throw new ArgumentException("no object at " + path);
        return go;
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>Every active label with its text and every active sprite with its sprite name.</summary>
    public static string ShowAll()
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        foreach (UIWidget w in Object.FindObjectsOfType<UIWidget>())
        {
            if (w is UILabel label) text.AppendLine(PathOf(w.transform) + ": \"" + label.text + "\"");
            else if (w is UISprite sprite) text.AppendLine(PathOf(w.transform) + " [" + sprite.spriteName + "]");
        }
        return text.ToString();
    }

    /// <summary>An object's active state, position, children and the public fields of its components.</summary>
    public static string Describe(GameObject go)
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        text.AppendLine(PathOf(go.transform) + (go.activeInHierarchy ? " (active)" : " (inactive)") + " at " + go.transform.position);
        text.AppendLine("  children: " + string.Join(", ", go.transform.Cast<Transform>().Select(c => c.name)));
        foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            text.AppendLine("  " + c.GetType().Name);
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                text.AppendLine("    " + f.Name + " = " + Value(f.GetValue(c)));
        }
        return text.ToString();
    }
    static string Value(object v)
    {
        if (v is Object o) return o ? o.name : "null";
        if (v is System.Collections.IEnumerable e && !(v is string)) return "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]";
        return v == null ? "null" : v.ToString();
    }
}
