// The host's loop: loads scene 0, then reads commands, one a line, until standard input ends or the game quits;
// one second of frames runs after each command.
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class Program
{
    public static void Main()
    {
        // Setting the invariant culture as the default makes numbers that Show and Describe print
        // use a dot as the decimal mark, as in "value 0.5", whatever the machine's locale is.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadScene(0);
        // A second of frames runs before the first command is read, so that command meets scene 0
        // after it has run for a while.
        Engine.Run(1);
        string line;
        // QuitRequested is tested before reading, so a quit during the previous command's frames
        // ends the loop without taking another line; ReadLine gives null when input ends.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                // Removing a trailing carriage return lets input with Windows line ends work.
                // Otherwise the last word keeps it and no longer matches object names, numbers or
                // key names.
                Do(line.TrimEnd('\r'));
            }
            catch (Exception e)
            {
                // A failing command, such as a number that does not parse, an unknown key name or
                // a missing component, is printed and skipped, and the frames below still run.
                Console.WriteLine("error: " + e.Message);
            }
            Engine.Run(1);
        }
        if (Engine.QuitRequested) Console.WriteLine("Quit.");
    }

    // The nth active object of that name, in the order that show prints them; the first by default.
    public static GameObject Find(string name, int n = 1) =>
        Tree().Select(o => o.go).Where(g => g.name == name).Skip(n - 1).FirstOrDefault();

    // The active objects, each root followed by its active children, with their depth.
    static IEnumerable<(GameObject go, int depth)> Tree() => UnityEngine.Object.FindObjectsOfType<GameObject>()
        .Where(g => g.transform.parent == null).SelectMany(g => Tree(g, 0));

    /// <summary>
    /// This walks depth first: the object at its depth comes first, then each child whose
    /// activeSelf is true, each at depth + 1. A root with one child that has one child gives depths
    /// 0, 1 and 2, and an inactive child hides its whole subtree.
    /// </summary>
    static IEnumerable<(GameObject go, int depth)> Tree(GameObject go, int depth) => new[] { (go, depth) }.Concat(
        go.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).SelectMany(t => Tree(t.gameObject, depth + 1)));

    public static void Do(string line)
    {
        string[] w = line.Split(' ');
        string arg(int i) => i < w.Length ? w[i] : "";
        // Every command with a second word looks that word up as an object name, even peer or
        // wait, whose target then goes unused. For click, a third word is the match index, so
        // "click joinBut 2" takes the second joinBut in show's order.
        GameObject target = w.Length > 1 ? Find(w[1], w[0] == "click" && w.Length > 2 ? int.Parse(w[2]) : 1) : null;
        switch (w[0])
        {
            // An IMGUI button is clicked by its label. When no object has that name, the text
            // after "click " (six characters) is looked for as "[label]" among the frame's GUI
            // lines. This case must stay above the one at 70, which would otherwise report the
            // object as missing.
            case "click" when target == null && Engine.GuiLines.Contains("[" + line.Substring(6) + "]"):
                Engine.PressButton(line.Substring(6));
                break;
            case "peer":
                // For example, "peer bob create r1 private" gives Peer("bob", "create", "r1",
                // true). Any fourth word other than "private" gives false.
                Peer(arg(1), arg(2), arg(3), arg(4) == "private");
                break;
            case "key":
                // The key name is matched against KeyCode ignoring case, so "key escape" presses
                // KeyCode.Escape.
                Engine.Press(Enum.Parse<KeyCode>(arg(1), true));
                break;
            case "wait":
                // The wait comes on top of the second that follows every command, so "wait 2"
                // advances three seconds in all.
                Engine.Run(float.Parse(arg(1), CultureInfo.InvariantCulture));
                break;
            case "load":
                SceneManager.LoadScene(int.Parse(arg(1)));
                break;
            case "show":
                Show();
                break;
            // This is reached only for these commands when the lookup failed and, for click, no
            // GUI label matched.
            case "click" or "type" or "slide" or "hover" or "drag" when target == null:
                Console.WriteLine("no active object named " + arg(1));
                break;
            case "click":
                Engine.Click(target);
                break;
            case "type":
                // Typing changes the text, then ends the edit.
                InputField field = target.GetComponent<InputField>();
                // The text is everything after the command, the name and the two single spaces
                // between them, so inner spaces are kept: "type roomNameInf my room" sets "my
                // room". With no third word the field is emptied.
                field.text = w.Length > 2 ? line.Substring(w[0].Length + w[1].Length + 2) : "";
                // This runs the end-of-edit listeners, such as SetName, which Scenes adds to
                // playerNameInf.
                field.onEndEdit.Invoke(field.text);
                break;
            case "slide":
                target.GetComponent<Slider>().value = float.Parse(arg(2), CultureInfo.InvariantCulture);
                break;
            case "hover":
                Engine.Hover(target);
                break;
            case "drag":
                // The two numbers become the x and y of a vector whose z is 0, as in "drag Card
                // 100 0".
                Engine.Drag(target, new Vector3(float.Parse(arg(2), CultureInfo.InvariantCulture), float.Parse(arg(3), CultureInfo.InvariantCulture), 0));
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    static void Peer(string name, string action, string room, bool isPrivate)
    {
        // Only create and join can report failure. Ready, leave and an unknown action keep done
        // true, and an unknown action has already printed its own message.
        bool done = true;
        switch (action)
        {
            case "create":
                done = PhotonServer.Create(name, room, isPrivate);
                break;
            case "join":
                done = PhotonServer.Join(name, room);
                break;
            case "ready":
                // Only the Ready key is sent, and it is merged into the peer's existing
                // properties.
                PhotonServer.SetProperties(name, new Hashtable { { "Ready", true } });
                break;
            case "leave":
                PhotonServer.Leave(name);
                break;
            default:
                Console.WriteLine("unknown peer action: " + action);
                break;
        }
        if (!done) Console.WriteLine("peer " + name + " could not " + action + " " + room);
    }

    // The active objects, indented, with what each shows; then the frame's IMGUI lines and the scene's index.
    static void Show()
    {
        // Each level of depth indents two spaces, so a grandchild of a root starts with four.
        foreach ((GameObject go, int depth) in Tree()) Console.WriteLine(new string(' ', depth * 2) + go.name + Describe(go));
        foreach (string gui in Engine.GuiLines) Console.WriteLine("gui: " + gui);
        Console.WriteLine("scene " + Engine.SceneIndex);
    }

    /// <summary>
    /// This joins one fragment per component, in GetComponents order, each fragment starting with a
    /// space. Components not listed, interactable buttons and transforms at the origin add nothing;
    /// the table's Card adds " at 100,50" for its transform.
    /// </summary>
    static string Describe(GameObject go)
    {
        string shown = "";
        foreach (Component c in go.GetComponents<Component>())
        {
            shown += c switch
            {
                Text t => " \"" + t.text + "\" " + Colour(t.color),
                Image i => " fill " + i.fillAmount.ToString("0.###") + " " + Colour(i.color),
                Toggle t => t.isOn ? " on" : " off",
                Slider s => " value " + s.value,
                InputField f => " [" + f.text + "]",
                CanvasGroup g => " alpha " + g.alpha.ToString("0.##"),
                AudioSource a => " volume " + a.volume.ToString("0.##"),
                Button b when !b.interactable => " not interactable",
                Transform t when t.position != Vector3.zero => " at " + t.position.x + "," + t.position.y,
                _ => ""
            };
        }
        return shown;
    }

    /// <summary>
    /// Exact colours get names, including (0,1,0,1) as green, which is the ready colour Scenes
    /// sets. Any other colour prints its channels to at most two decimals, for example
    /// rgba(0.5,0.25,0,1).
    /// </summary>
    static string Colour(Color c) => c == Color.white ? "white" : c == Color.black ? "black" : c == Color.red ? "red"
        : c == new Color(0, 1, 0, 1) ? "green" : $"rgba({c.r:0.##},{c.g:0.##},{c.b:0.##},{c.a:0.##})";
}
