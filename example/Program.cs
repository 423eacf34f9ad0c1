/*
 * Drives the game from standard input. Main applies the command-line options, loads the scene,
 * then echoes and runs each line through Execute until input ends or a quit is requested, and
 * saves PlayerPrefs last. Execute turns input commands into fake Input state and advances the
 * Engine. Show prints the GameManager's screen, its non-empty texts and, in a level, a character
 * grid filled by Put, where Rank decides which mark wins a shared cell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Firebase.RemoteConfig;
using GooglePlayGames.BasicApi.SavedGame;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: loads the scene and plays it frame by frame from typed commands. Each input command
/// (tap, swipe, press, key, net) lets one second of game time pass.
/// </summary>
public static class Program
{
    /// <summary>
    /// Options are applied in order and before the scene loads, so remote-config values and the
    /// cloud save path are already set when the scene's scripts start.
    /// </summary>
    public static void Main(string[] args)
    {
        string dataPath = FindSourceFolder();
        string prefsPath = "playerprefs.json";
        bool editor = false;
        for (int i = 0; i < args.Length; i++)
        {
            // Each option that takes a value consumes the next argument with ++i; such an option
            // given last, without its value, throws IndexOutOfRangeException.
            if (args[i] == "--data") dataPath = Path.GetFullPath(args[++i]);
            else if (args[i] == "--prefs") prefsPath = args[++i];
            else if (args[i] == "--editor") editor = true;
            else if (args[i] == "--cloud") SavedGameClient.FilePath = args[++i];
            else if (args[i] == "--remote-config")
            {
                foreach (KeyValuePair<string, object> value in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(args[++i])))
                {
                    FirebaseRemoteConfig.SetServerValue(value.Key, value.Value);
                }
            }
        }

        Scene.Load(dataPath, prefsPath, editor);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string output = Execute(line);
            if (output != null)
            {
                Console.Write(output);
            }
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Runs one command; returns what it prints, or null.
    /// </summary>
    public static string Execute(string line)
    {
        // Runs of spaces collapse, so a blank line returns null and no time passes.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        switch (words[0])
        {
            case "tap":
                // Coordinates are in world units and are turned into screen pixels through the
                // main camera; a missing word throws IndexOutOfRangeException.
                Input.SetMouseDown(ToScreen(Number(words[1]), Number(words[2])));
                break;
            case "swipe":
                // Any direction word other than up, down or left counts as right.
                Vector2 direction = words[3] == "up" ? Vector2.up : words[3] == "down" ? Vector2.down : words[3] == "left" ? Vector2.left : Vector2.right;
                Vector2 start = new Vector2(Number(words[1]), Number(words[2]));
                // The swipe spans three world units; for example, swipe 1 2 up begins at (1, 2)
                // and ends at (1, 5).
                Vector2 end = start + direction * 3f;
                Input.SetTouches(new Touch { position = ToScreen(start.x, start.y), phase = TouchPhase.Began });
                // A frame runs between the two touches, so Began and Ended fall on separate
                // frames.
                Engine.Step();
                Input.SetTouches(new Touch { position = ToScreen(end.x, end.y), phase = TouchPhase.Ended });
                break;
            case "press":
                // Takes the whole rest of the line, so press WRITE SOLUTION looks for the label
                // WRITE SOLUTION.
                string name = line.Substring(line.IndexOf(' ') + 1).Trim();
                Button button = FindButton(name);
                if (button == null)
                {
                    return "no button " + name + "\n";
                }
                button.onClick.Invoke();
                break;
            case "key":
                Input.SetKeyDown(KeyCode.Escape);
                break;
            case "net":
                Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "wait":
                Engine.Run(Number(words[1]));
                return null;
            case "show":
                return Show();
            case "quit":
                Application.Quit();
                return null;
            default:
                return "unknown command: " + words[0] + "\n";
        }
        // Only tap, swipe, press, key and net get here; wait, show, quit, unknown words and a
        // missing button return earlier.
        Engine.Run(1f);
        return null;
    }

    /// <summary>
    /// The screen as text: the screen state, every active text and, in a level, the board (digit =
    /// piece, # = block, G = goal, * = preview, . = empty).
    /// </summary>
    public static string Show()
    {
        GameManager gameManager = GameManager.instance;
        StringBuilder screen = new StringBuilder("screen: " + gameManager.screens + "\n");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (!string.IsNullOrEmpty(text.text))
            {
                screen.Append(text.transform.parent.name + "/" + text.name + ": " + text.text.Replace("\n", " ") + "\n");
            }
        }
        if (gameManager.screens == GameManager.Screens.level && gameManager.board != null)
        {
            char[,] cells = new char[gameManager.widthBoard, gameManager.heightBoard];
            // Previews are put first and level objects after, but Put keeps the higher-ranked
            // mark, so order alone does not decide a shared cell.
            foreach (GameObject preview in gameManager.previewGameObjects)
            {
                Put(cells, preview.transform, '*');
            }
            foreach (Transform levelObject in gameManager.levelGameObjectsHolder.transform)
            {
                Box box = levelObject.GetComponent<Box>();
                // A touchable piece shows its extendBox as a digit; for example, 3 becomes '3'.
                Put(cells, levelObject, levelObject.tag == "Finish" ? 'G' : levelObject.tag == "touchable" ? (char)('0' + box.extendBox) : '#');
            }
            for (int y = gameManager.heightBoard - 1; y >= 0; y--)
            {
                for (int x = 0; x < gameManager.widthBoard; x++)
                {
                    screen.Append(cells[x, y] == '\0' ? '.' : cells[x, y]);
                }
                screen.Append('\n');
            }
        }
        return screen.ToString();
    }

    /// <summary>
    /// The button of the active object with that name or path, else the active button whose label
    /// reads so.
    /// </summary>
    public static Button FindButton(string name)
    {
        GameObject named = GameObject.Find(name);
        if (named != null && named.GetComponent<Button>() != null)
        {
            return named.GetComponent<Button>();
        }
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            Text label = button.GetComponentInChildren<Text>();
            if (label != null && label.text == name)
            {
                return button;
            }
        }
        return null;
    }

    /// <summary>
    /// Rounds the object's world position to the nearest cell and drops it if it falls outside the
    /// grid.
    /// </summary>
    private static void Put(char[,] cells, Transform levelObject, char mark)
    {
        int x = Mathf.RoundToInt(levelObject.position.x);
        int y = Mathf.RoundToInt(levelObject.position.y);
        if (x >= 0 && y >= 0 && x < cells.GetLength(0) && y < cells.GetLength(1) && Rank(cells[x, y]) < Rank(mark))
        {
            cells[x, y] = mark;
        }
    }

    private static int Rank(char mark)
    {
        // Empty ranks 0, G 1, * 2, # 3 and any digit 9, so a piece beats a block, a block beats a
        // preview and a preview beats a goal; a goal and then a piece on one cell prints the
        // digit.
        return char.IsDigit(mark) ? 9 : "\0G*#".IndexOf(mark);
    }

    private static Vector3 ToScreen(float x, float y)
    {
        return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static string FindSourceFolder()
    {
        // Walks up from the program's folder to the first folder holding src/Resources; failing
        // that, it uses src under the current directory.
        for (DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory); folder != null; folder = folder.Parent)
        {
            if (Directory.Exists(Path.Combine(folder.FullName, "src", "Resources")))
            {
                return Path.Combine(folder.FullName, "src");
            }
        }
        return Path.GetFullPath("src");
    }
}
