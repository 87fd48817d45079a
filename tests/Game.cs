using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine, the server and PlayerPrefs are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a new engine, an empty server and no PlayerPrefs, with the example's scenes.
public abstract class Game
{
    protected Game()
    {
        Engine.Reset();
        PhotonServer.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
    }

    // The scene is built at the end of this frame.
    protected static void Load(int scene = 0)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    // The menu, connected and in the lobby.
    protected static void Start()
    {
        Load();
        Engine.Run(1);
    }

    // A command as the example takes it, then the frames that deliver what it caused.
    protected static void Do(string command, float seconds = 0.1f)
    {
        Program.Do(command);
        Engine.Run(seconds);
    }

    protected static GameObject Find(string name, int n = 1) => Program.Find(name, n);

    protected static T Get<T>(string name, int n = 1) where T : class => Find(name, n).GetComponent<T>();

    protected static string Text(string name, int n = 1) => Get<Text>(name, n).text;

    protected static void RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds / Engine.Step && !done(); i++) Engine.Frame();
        Assert.True(done());
    }

    protected static string Printed(Action act)
    {
        TextWriter before = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(before);
        }
        return printed.ToString();
    }

    protected static string[] RoomRows() =>
        Find("roomListObj").transform.Cast<Transform>().Select(t => t.GetComponent<RoomInfoRef>().roomNameLbl.text).ToArray();

    protected static object Ready => PhotonNetwork.player.CustomProperties["Ready"];
}

// Added after a script's handler on the same object, it reads what that handler left in the middle of a
// gesture: during the drag, or on the press.
public class Probe : MonoBehaviour, IDragHandler, IPointerDownHandler
{
    public Func<object> read;
    public object seen;

    public void OnDrag(PointerEventData eventData) => seen = read();

    public void OnPointerDown(PointerEventData eventData) => seen = read();
}
