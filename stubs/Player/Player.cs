// Stand-in for Unity's player: it loads the scenes (built in code in Scenes.cs), calls Awake and
// Start, runs one frame for each typed command and prints what is on screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public partial class Player
{
    class CommandError : Exception
    {
        public CommandError(string message) : base(message) { }
    }

    const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static readonly Dictionary<string, string> usage = new Dictionary<string, string>
    {
        ["show"] = "show",
        ["click"] = "click METHOD [ARG] [on PATH]",
        ["drag"] = "drag PATH ZONE",
        ["hover"] = "hover PATH",
        ["leave"] = "leave PATH",
        ["type"] = "type PATH TEXT",
        ["select"] = "select PATH N",
        ["pixels"] = "pixels PATH",
        ["scene"] = "scene N",
        ["quit"] = "quit",
    };

    readonly StringBuilder output = new StringBuilder();
    public bool quit;

    // A fresh start, as a new run of the player: with nothing kept, loading scene 0 leaves nothing
    // of an earlier run.
    public Player(string dataFolder)
    {
        Object.kept.Clear();
        Object.pendingDestroy.Clear();
        GUI.labels.Clear();
        SceneManager.pending = null;
        Application.quitting = false;
        Application.persistentDataPath = dataFolder;
        load(0);
    }

    public string TakeOutput()
    {
        string text = output.ToString();
        output.Clear();
        return text;
    }

    // One command, then the end of the frame; returns what it printed.
    public string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        try
        {
            if (!usage.TryGetValue(words[0], out string form))
                throw new CommandError("unknown command: " + words[0] + " (" + string.Join(", ", usage.Keys) + ")");
            if (words.Length < form.Split(' ').Count(w => !w.StartsWith("[") && !w.EndsWith("]")))
                throw new CommandError("usage: " + form);
            command(words, line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
        }
        catch (CommandError e)
        {
            output.AppendLine(e.Message);
        }
        catch (Exception e)
        {
            error(e);
        }
        endFrame();
        return TakeOutput();
    }

    void command(string[] w, string[] three)
    {
        switch (w[0])
        {
            case "show":
                show();
                break;
            case "click":
                click(w);
                break;
            case "drag":
                drag(find(w[1]), find(w[2]));
                break;
            case "hover":
                send<IPointerEnterHandler>(find(w[1]), h => h.OnPointerEnter(pointer(null)));
                break;
            case "leave":
                send<IPointerExitHandler>(find(w[1]), h => h.OnPointerExit(pointer(null)));
                break;
            case "type":
                InputField field = need<InputField>(find(w[1]));
                field.text = three[2];
                field.onEndEdit.Invoke(three[2]);
                break;
            case "select":
                need<Dropdown>(find(w[1])).value = int.Parse(w[2]);
                break;
            case "pixels":
                pixels(need<Image>(find(w[1])).sprite.texture);
                break;
            case "scene":
                SceneManager.LoadScene(int.Parse(w[1]));
                break;
            case "quit":
                quit = true;
                break;
        }
    }

    // PATH: names joined by "/", each a child's name or index; the first names any object.
    public GameObject Find(string path)
    {
        string[] names = path.Split('/');
        GameObject obj = GameObject.all.Where(o => o.name == names[0]).OrderBy(o => !onScreen(o)).FirstOrDefault();
        foreach (string name in names.Skip(1))
        {
            if (obj == null)
                break;
            List<Transform> children = obj.transform.children;
            obj = (int.TryParse(name, out int i) ? children.ElementAtOrDefault(i) : children.FirstOrDefault(c => c.gameObject.name == name))?.gameObject;
        }
        return obj;
    }

    GameObject find(string path)
    {
        GameObject obj = Find(path);
        if (obj == null)
            throw new CommandError("no such object: " + path);
        if (!onScreen(obj))
            throw new CommandError("not on screen: " + path);
        return obj;
    }

    static bool onScreen(GameObject obj)
    {
        Transform root = obj.transform;
        while (root.parent != null)
            root = root.parent;
        return obj.activeInHierarchy && root.gameObject.name == "Canvas";
    }

    static T need<T>(GameObject obj) where T : Component
    {
        return obj.GetComponent<T>() ?? throw new CommandError("no " + typeof(T).Name + " on " + obj.name);
    }

    // A button press: the public method of the scene's script that has it.
    void click(string[] w)
    {
        int on = Array.IndexOf(w, "on");
        if (on > 0)
        {
            if (on + 1 >= w.Length)
                throw new CommandError("usage: " + usage["click"]);
            EventSystem.current.SetSelectedGameObject(find(w[on + 1]));
        }
        int count = on > 0 ? on : w.Length;
        // Unity's Button calls the listeners set on that button; here the first active script, in
        // object order, that has a public method of that name is called, whatever button is meant,
        // and every parameter is converted from the same one word.
        foreach (GameObject obj in GameObject.all.Where(o => o.activeInHierarchy).ToArray())
            foreach (MonoBehaviour script in obj.components.OfType<MonoBehaviour>())
            {
                MethodInfo method = script.GetType().GetMethod(w[1], BindingFlags.Instance | BindingFlags.Public);
                if (method == null || method.DeclaringType.Assembly == typeof(Object).Assembly)
                    continue;
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length != count - 2)
                    throw new CommandError("usage: click " + w[1] + string.Concat(parameters.Select(p => " " + p.ParameterType.Name.ToUpperInvariant())));
                invoke(script, method, parameters.Select(p => Convert.ChangeType(w[2], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                return;
            }
        throw new CommandError("no such method: " + w[1]);
    }

    // Begin drag on the card, the pointer enters the zone, drag, drop on the zone, end drag.
    void drag(GameObject card, GameObject zone)
    {
        if (card.GetComponent<IDragHandler>() == null)
            return;
        PointerEventData e = pointer(card);
        // Unity sends these as the pointer moves and passes pointer enter and drop up to parents
        // that have a handler; here each goes only to the named object, with one OnDrag and no
        // pointer down, up or exit.
        send<IBeginDragHandler>(card, h => h.OnBeginDrag(e));
        send<IPointerEnterHandler>(zone, h => h.OnPointerEnter(e));
        send<IDragHandler>(card, h => h.OnDrag(e));
        send<IDropHandler>(zone, h => h.OnDrop(e));
        send<IEndDragHandler>(card, h => h.OnEndDrag(e));
    }

    static PointerEventData pointer(GameObject dragged) => new PointerEventData(EventSystem.current) { pointerDrag = dragged };

    static void send<T>(GameObject obj, Action<T> handle)
    {
        // Unity's event dispatch skips behaviours that are disabled or on inactive objects; this
        // calls every matching component.
        foreach (T handler in obj.components.OfType<T>().ToArray())
            handle(handler);
    }

    void show()
    {
        drawGui();
        GameObject canvas = GameObject.all.FirstOrDefault(o => o.name == "Canvas" && o.transform.parent == null);
        if (canvas != null)
            print(canvas.transform, 0);
        foreach (string label in GUI.labels)
            output.AppendLine("label: " + label);
    }

    void print(Transform t, int depth)
    {
        GameObject obj = t.gameObject;
        StringBuilder line = new StringBuilder(new string(' ', 2 * depth) + obj.name);
        CardID card = obj.GetComponent<CardID>();
        if (card != null)
            line.Append(" [card " + card.cardID + "]");
        Image image = obj.GetComponent<Image>();
        if (image != null && image.sprite != null && image.sprite.name != "")
            line.Append(" sprite=" + image.sprite.name);
        if (image != null && !image.color.Equals(Color.white))
            line.Append(" color=" + image.color);
        Text text = obj.GetComponent<Text>();
        if (text != null && text.text != "")
            line.Append(" \"" + text.text.Replace("\n", " / ") + "\"");
        Dropdown dropdown = obj.GetComponent<Dropdown>();
        if (dropdown != null)
            line.Append(" options=" + string.Join("|", dropdown.options.Select(o => o.text)) + " value=" + dropdown.value);
        InputField input = obj.GetComponent<InputField>();
        if (input != null)
            line.Append(" input=\"" + input.text + "\"");
        output.AppendLine(line.ToString());
        foreach (Transform child in t.children)
            if (child.gameObject.activeSelf)
                print(child, depth + 1);
    }

    // The centres of the nine cells that SpriteRecolor paints, top row first.
    void pixels(Texture2D texture)
    {
        foreach (int y in new[] { 420, 250, 100 })
            output.AppendLine(string.Join("  ", new[] { 100, 250, 420 }.Select(x => texture.GetPixel(x, y))));
    }

    // The end of the frame: OnGUI, pending Destroy calls, a pending LoadScene, then Quit.
    void endFrame()
    {
        // Unity calls Update and LateUpdate each frame and OnGUI once or more per event; here a
        // frame runs no Update, and OnGUI runs once through drawGui.
        drawGui();
        Object.DestroyPending();
        if (SceneManager.pending is int scene)
        {
            SceneManager.pending = null;
            load(scene);
        }
        if (Application.quitting)
            quit = true;
    }

    void drawGui()
    {
        GUI.labels.Clear();
        foreach (MonoBehaviour script in scripts(GameObject.all.ToArray()))
            invoke(script, "OnGUI");
    }

    static IEnumerable<MonoBehaviour> scripts(IEnumerable<GameObject> objects)
    {
        return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
    }

    // Every object not kept by DontDestroyOnLoad goes, the scene is built, its scripts get their
    // fields, then Awake and Start.
    void load(int scene)
    {
        Func<Dictionary<string, object>>[] scenes = { menu, () => match(false), builder, tutorial, () => match(true) };
        if (scene < 0 || scene >= scenes.Length)
        {
            output.AppendLine("error: no scene " + scene);
            return;
        }
        foreach (GameObject obj in GameObject.all.ToArray())
            if (obj != null && obj.transform.parent == null && !Object.kept.Contains(obj))
                obj.DestroyNow();
        HashSet<GameObject> before = new HashSet<GameObject>(GameObject.all);
        EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
        Dictionary<string, object> assets = scenes[scene]();
        GameObject[] made = GameObject.all.Where(o => !before.Contains(o)).ToArray();
        foreach (MonoBehaviour script in made.SelectMany(o => o.components.OfType<MonoBehaviour>()))
            wire(script, assets);
        // Unity calls OnEnable after each Awake and holds Start until just before the first
        // Update; here OnEnable is never called and Start runs within the same load.
        foreach (MonoBehaviour script in scripts(made))
            invoke(script, "Awake");
        foreach (MonoBehaviour script in scripts(made))
            invoke(script, "Start");
        Object.DestroyPending();
    }

    void invoke(object target, string name)
    {
        MethodInfo method = target.GetType().GetMethod(name, members, Type.EmptyTypes);
        if (method != null)
            invoke(target, method, null);
    }

    void invoke(object target, MethodInfo method, object[] args)
    {
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            error(e);
        }
    }

    // As Unity logs an exception from game code, and goes on.
    void error(Exception e)
    {
        // Unity's log also keeps the stack trace; only the type name and message are printed here.
        while (e is TargetInvocationException && e.InnerException != null)
            e = e.InnerException;
        output.AppendLine("error: " + e.GetType().Name + ": " + e.Message);
    }
}
