// The host's part that Unity plays: builds the scene's one object, runs the player loop and takes typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using QFramework;
using QFramework.PerimeterGame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    // Every line the host itself prints starts with this, so it stands apart from the game's log.
    public const string Prefix = "> ";

    // Loads the scene: one object holding GameLogic (disabled), VersionCheck,
    // UmengAndroidLifeCycleCallBack and MyDebug. Nothing runs until the loop is run.
    public static GameObject Start(bool offline, string persistent)
    {
        // Reset is called first with the persistent directory; that directory is null when Main
        // got no --persistent argument. The reachability flag and the scene are set up after it.
        Engine.Reset(persistent);
        // --offline wins; else the engine's default (env UNITY_OFFLINE) holds, also after an offline run.
        Engine.InternetReachable = !offline && Environment.GetEnvironmentVariable("UNITY_OFFLINE") != "1";
        GameObject scene = new GameObject("GameLogic");
        // The object stays inactive while its components are added, so none of them gets Awake
        // before all four are attached. SetActive(true) below then activates them together.
        scene.SetActive(false);
        GameLogic gameLogic = scene.AddComponent<GameLogic>();
        gameLogic.enabled = false;
        scene.AddComponent<VersionCheck>();
        scene.AddComponent<UmengAndroidLifeCycleCallBack>();
        scene.AddComponent<MyDebug>();
        scene.SetActive(true);
        return scene;
    }

    // The QFramework UI root as soon as the UI manager exists (the loading panel opens before
    // GameLogic starts); null before.
    public static Transform UIRoot()
    {
        // Scene roots are scanned in Engine order and null entries are skipped; the first root
        // that holds a UIManager supplies the canvas.
        foreach (GameObject root in Engine.SceneObjects)
        {
            UIManager manager = root != null ? root.GetComponent<UIManager>() : null;
            if (manager != null)
            {
                return manager.RootCanvas.transform;
            }
        }
        return null;
    }

    // An object by its path under the UI root, else by a path that starts at a scene root. A
    // segment `Name#N` is the Nth (from 0) of the children named Name, as Show prints them.
    public static GameObject Find(string path)
    {
        // For example, " /Canvas/Panel#1/ " becomes ["Canvas", "Panel#1"]. A blank path gives a
        // single empty segment, which no object name matches.
        string[] names = path.Trim().Trim('/').Split('/');
        Transform uiRoot = UIRoot();
        // Under the UI root, names[0] is matched against the root's children, so a path never
        // includes the root canvas itself.
        Transform found = uiRoot != null ? Walk(uiRoot, names, 0) : null;
        foreach (GameObject root in Engine.SceneObjects)
        {
            // The scene-root fallback runs only when the UI lookup failed. The first root whose
            // name equals names[0] wins, because found is no longer null after it.
            if (found == null && root != null && root.name == names[0])
            {
                found = names.Length == 1 ? root.transform : Walk(root.transform, names, 1);
            }
        }
        return found != null ? found.gameObject : null;
    }

    private static Transform Walk(Transform node, string[] names, int from)
    {
        // The walk ends early when a segment matches no child; node is then null and the whole
        // lookup fails.
        for (int i = from; i < names.Length && node != null; i++)
        {
            int mark = names[i].LastIndexOf('#');
            int skip = 0;
            // Requiring mark > 0 keeps a name that starts with '#' whole. A suffix that is not a
            // number also leaves the segment whole, with skip 0. For example, "Item#2" gives name
            // "Item" and skip 2.
            string name = mark > 0 && int.TryParse(names[i].Substring(mark + 1), out skip) ? names[i].Substring(0, mark) : names[i];
            Transform next = null;
            for (int c = 0; c < node.childCount && next == null; c++)
            {
                // skip is counted down only on name matches, thanks to the short-circuit. With
                // skip 2, the first two "Item" children take it to 0, and the third is chosen.
                if (node.GetChild(c).name == name && skip-- == 0)
                {
                    next = node.GetChild(c);
                }
            }
            node = next;
        }
        return node;
    }

    // The segment Show prints for a child: its name, with `#N` when earlier siblings share it.
    private static string Segment(Transform node)
    {
        int same = 0;
        // Only earlier siblings with the same name are counted, just as Walk counts them, so a
        // path printed by Show leads Find back to the same object. The third "Item" prints as
        // "Item#2".
        for (int i = 0; i < node.GetSiblingIndex(); i++)
        {
            if (node.parent.GetChild(i).name == node.name)
            {
                same++;
            }
        }
        return same == 0 ? node.name : node.name + "#" + same;
    }

    // The screen: each active object under the UI root by path, with its text, toggle and sprite.
    public static List<string> Show()
    {
        List<string> lines = new List<string>();
        Transform uiRoot = UIRoot();
        if (uiRoot == null)
        {
            lines.Add("(no UI yet)");
            return lines;
        }
        for (int i = 0; i < uiRoot.childCount; i++)
        {
            // Children directly under the UI root are printed by their bare name, with no #N
            // suffix.
            AddShown(uiRoot.GetChild(i), "", lines);
        }
        return lines;
    }

    private static void AddShown(Transform node, string parentPath, List<string> lines)
    {
        // A node whose own active flag is off is skipped along with its whole subtree, because the
        // recursion stops here.
        if (!node.gameObject.activeSelf)
        {
            return;
        }
        string path = parentPath.Length == 0 ? node.name : parentPath + "/" + Segment(node);
        StringBuilder line = new StringBuilder(path);
        Text text = node.GetComponent<Text>();
        if (text != null)
        {
            // Newlines are escaped so each object stays on one output line; a null text prints as
            // empty quotes.
            line.Append(" text=\"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
        }
        Toggle toggle = node.GetComponent<Toggle>();
        if (toggle != null)
        {
            line.Append(toggle.isOn ? " toggle=on" : " toggle=off");
        }
        Image image = node.GetComponent<Image>();
        if (image != null)
        {
            line.Append(" sprite=").Append(image.sprite != null ? image.sprite.name : "(none)");
        }
        lines.Add(line.ToString());
        for (int i = 0; i < node.childCount; i++)
        {
            AddShown(node.GetChild(i), path, lines);
        }
    }

    public static List<string> Prefs()
    {
        List<string> lines = new List<string>();
        foreach (var pair in PlayerPrefs.All)
        {
            lines.Add(pair.Key + "=" + pair.Value);
        }
        return lines;
    }

    // Runs one typed command; its output goes to output. Returns false when the host should stop.
    public static bool Execute(string line, List<string> output)
    {
        // A blank line does nothing and keeps the host running.
        line = line.Trim();
        if (line.Length == 0)
        {
            return true;
        }
        // The command is the text before the first space. For example, "click  A/B" gives command
        // "click" and rest "A/B" once the rest is trimmed.
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "wait":
                float seconds;
                // InvariantCulture makes "0.5" parse the same under any locale. Text that is not a
                // number, or is negative, only prints the usage line.
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                {
                    output.Add("usage: wait SECONDS");
                    break;
                }
                Engine.Run(seconds);
                break;
            case "click":
                GameObject clicked = Find(rest);
                if (clicked == null)
                {
                    output.Add("not found: " + rest);
                }
                else if (!HostInput.Click(clicked))
                {
                    output.Add("not clickable: " + rest);
                }
                break;
            case "drag":
                // The last two tokens are DX and DY; the tokens before them are joined back into
                // the path. For example, "Panel/My Item 10 -5" gives path "Panel/My Item", dx 10
                // and dy -5. Runs of spaces inside the path shrink to one.
                string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                float dx, dy;
                if (parts.Length < 3
                    || !float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
                    || !float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                {
                    output.Add("usage: drag PATH DX DY");
                    break;
                }
                string dragPath = string.Join(" ", parts, 0, parts.Length - 2);
                GameObject dragged = Find(dragPath);
                if (dragged == null)
                {
                    output.Add("not found: " + dragPath);
                }
                else if (!HostInput.Drag(dragged, new Vector2(dx, dy)))
                {
                    output.Add("not draggable: " + dragPath);
                }
                break;
            case "show":
                output.AddRange(Show());
                break;
            case "prefs":
                output.AddRange(Prefs());
                break;
            case "pause":
                Engine.ApplicationPause(true);
                break;
            case "resume":
                Engine.ApplicationPause(false);
                break;
            case "quit":
                Engine.ApplicationQuit();
                // Returning false ends Main's loop after this line's output is printed.
                return false;
            default:
                output.Add("unknown command: " + command + " (wait, click, drag, show, prefs, pause, resume, quit)");
                break;
        }
        return true;
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        bool offline = false;
        string persistent = null;
        // Any other argument, or a --persistent with no value after it, prints the usage and exits
        // with code 2 before the scene is built.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--offline")
            {
                offline = true;
            }
            else if (args[i] == "--persistent" && i + 1 < args.Length)
            {
                // A relative directory is resolved against the current directory.
                persistent = Path.GetFullPath(args[++i]);
            }
            else
            {
                Console.Error.WriteLine("usage: Example [--offline] [--persistent DIR]");
                return 2;
            }
        }
        Host.Start(offline, persistent);
        string line;
        List<string> output = new List<string>();
        bool going = true;
        // Reading stops at the end of standard input or after quit. The output list is reused and
        // cleared for each line.
        while (going && (line = Console.ReadLine()) != null)
        {
            output.Clear();
            try
            {
                going = Host.Execute(line, output);
            }
            catch (Exception e)
            {
                // A command that throws adds one error line with the full exception text; going
                // stays as it was, so the host keeps reading.
                output.Add("error: " + e);
            }
            foreach (string outLine in output)
            {
                Console.WriteLine(Host.Prefix + outLine);
            }
        }
        return 0;
    }
}
