// Stand-in for the Unity player, the host program: it loads the scene "Game", turns each typed command
// into the input that the game's scripts receive, runs the engine stand-in's frames and prints the state.
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using static System.FormattableString;

public static class Host
{
    public static void Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "--seed") Random.InitState(int.Parse(args[1]));
        Start();
        string line;
        while (!Application.quitCalled && (line = System.Console.ReadLine()) != null) System.Console.Write(Command(line));
    }

    /// <summary>Registers the scene "Game", as the build settings list it, and loads it.</summary>
    public static void Start()
    {
        SceneManager.scenes["Game"] = GameScene.Build;
        SceneManager.LoadScene("Game");
        PlayerLoop.LoadPendingScene();
    }

    /// <summary>Gives the command's input, runs its frames and returns the state.</summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        PlayerMovement player = Object.FindObjectOfType<PlayerMovement>();
        GameObject menu = GameManager.instance.menuPanel;
        int frames = 1;
        try
        {
            switch (words[0])
            {
                case "move": player.OnMoveInput(new InputAction.CallbackContext { value = new Vector2(Number(words[1]), Number(words[2])) }); break;
                case "aim": Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2]), 0)); break;
                case "press": player.OnShoot(new InputAction.CallbackContext { started = true }); break;
                case "hold": player.OnShoot(new InputAction.CallbackContext { performed = true }); break;
                case "release": player.OnShoot(new InputAction.CallbackContext { canceled = true }); break;
                case "esc": Input.Press(KeyCode.Escape); break;
                case "wait": frames = int.Parse(words[1]); break;
                case "restart": if (menu.activeInHierarchy) menu.GetComponent<SceneController>().RestartGame(); break;
                case "exit": if (menu.activeInHierarchy) menu.GetComponent<SceneController>().ExitGame(); break;
                default: throw new System.FormatException();
            }
        }
        catch (System.Exception e) when (e is System.FormatException || e is System.IndexOutOfRangeException)
        {
            return "commands: move X Y, aim X Y, press, hold, release, esc, wait N, restart, exit\n";
        }
        for (int i = 0; i < frames; i++) PlayerLoop.Frame();
        return State();
    }

    private static float Number(string word) => float.Parse(word, System.Globalization.CultureInfo.InvariantCulture);

    public static string State()
    {
        var state = new StringBuilder();
        PlayerMovement player = Object.FindObjectOfType<PlayerMovement>();
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        state.AppendLine(Invariant($"frame {Time.frameCount} scale {Time.timeScale:F2}"));
        state.AppendLine(Invariant($"player {body.position.x:F2} {body.position.y:F2} rot {body.rotation:F2} flip {player.transform.localScale.y} vel {body.velocity.x:F2} {body.velocity.y:F2} lens {player.cM_vC.m_Lens.OrthographicSize:F2}"));
        foreach (QuestType quest in Mission.instance.questTypes.Where(q => q.gameObject.activeInHierarchy))
        {
            state.AppendLine($"quest {quest.fishtypes} {quest.text.text}/{quest.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text}");
        }
        state.AppendLine($"remaining {Mission.instance.remainingFish}");
        state.AppendLine("menu " + (GameManager.instance.menuPanel.activeSelf ? "shown" : "hidden"));
        foreach (AudioClip clip in AudioSource.played) state.AppendLine("sound " + clip.name);
        AudioSource.played.Clear();
        foreach (GameObject fish in GameObject.FindGameObjectsWithTag("Fish"))
        {
            state.AppendLine(Invariant($"fish {fish.GetComponent<FishController>().fish} {fish.transform.position.x:F2} {fish.transform.position.y:F2}"));
        }
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            state.AppendLine(Invariant($"enemy {enemy.GetComponent<FishController>().fish} {enemy.transform.position.x:F2} {enemy.transform.position.y:F2} face {enemy.transform.localScale.x}"));
        }
        if (Application.quitCalled) state.AppendLine("quit");
        return state.ToString();
    }
}
