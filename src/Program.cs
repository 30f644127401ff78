/*
 * Drives the game without a player, from typed commands. The constructor points Engine's scene
 * builder and prefab factory at Scenes, loads Menu and runs one frame. Main then passes each input
 * line to run, which dispatches on the first word. Input commands either set Input's mouse and
 * touch fields across several Engine.Frame calls, or invoke a UI handler inside one frame, so the
 * game's scripts see them during an update. show and tree read the scene back through walk and
 * inSight, which skip inactive children and panels that their Animator hides.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: loads "Menu", then runs a player's typed commands, one a line, until the input
/// ends. Each command runs in frames, as a player's input would.
/// </summary>
public class Program
{
    /// <summary>
    /// Frames per simulated second, matching the 0.02 s a frame that Time reports; wait and drag
    /// turn seconds into frame counts with it.
    /// </summary>
    private const int FPS = 50;

    public static void Main()
    {
        Program game = new Program();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(game.run(line));
        }
    }

    public Program()
    {
        // Invariant culture makes float.Parse and ToString("0.##") use a dot, so commands and
        // output read the same on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.scenes = Scenes.build;
        Engine.prefabs = Scenes.prefab;
        SceneManager.LoadScene("Menu");
        // A scene load takes effect at the end of the frame, so this frame makes Menu exist before
        // the first command.
        Engine.Frame();
    }

    public string run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        string rest = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "click":
                    // Only a button with exactly this name and no hiding Animator on it or above
                    // it counts; the first such one found is clicked.
                    Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == rest && inSight(b.transform));
                    if (button == null) return "no active button " + rest + "\n";
                    Engine.Frame(() => button.onClick.Invoke());
                    return "";
                case "tap":
                    return tap(int.Parse(words[1]), int.Parse(words[2]));
                case "drag":
                    return drag(float.Parse(words[1]), float.Parse(words[2]));
                case "pinch":
                    return pinch(float.Parse(words[1]));
                case "slide":
                    Slider slider = UnityEngine.Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.name == words[1]);
                    if (slider == null) return "no active slider " + words[1] + "\n";
                    Engine.Frame(() => slider.value = float.Parse(words[2]));
                    return "";
                case "type":
                    InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.name == words[1]);
                    if (field == null) return "no active input field " + words[1] + "\n";
                    // The text is what follows the field name in rest, e.g. "type Name Player One"
                    // sets "Player One".
                    Engine.Frame(() => field.text = rest.Substring(words[1].Length).Trim());
                    return "";
                case "scroll":
                    GameObject list = GameObject.Find(words[1]);
                    if (list == null) return "no active object " + words[1] + "\n";
                    Engine.Frame(() => list.transform.localPosition += new Vector3(0, float.Parse(words[2]), 0));
                    return "";
                case "wait":
                    wait(float.Parse(words[1]));
                    return "";
                case "show":
                    return show();
                case "tree":
                    return tree(rest);
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            // A missing argument (IndexOutOfRangeException) or one that is not a number gives this
            // line; other exceptions pass on to the caller.
            return "usage: " + words[0] + " needs its numbers\n";
        }
        return "unknown command " + words[0] + "\n";
    }

    public void wait(float seconds)
    {
        // Rounds to whole frames, e.g. 1.5 s gives 75 frames; zero or a negative time runs none.
        for (int i = (int)Math.Round(seconds * FPS); i > 0; i--)
        {
            Engine.Frame();
        }
    }

    /// <summary>Press and release the mouse over a field cell, in two frames.</summary>
    private string tap(int col, int row)
    {
        if (Camera.main == null) return "no camera\n";
        // Cells are 4 world units square with rows going down the y axis, so the centre of column
        // 1, row 2 is (6, -10).
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(col * 4 + 2, -(row * 4 + 2)));
        Input.mouseHeld = true;
        Engine.Frame();
        Input.mouseHeld = false;
        Engine.Frame();
        return "";
    }

    /// <summary>Hold the mouse at the screen's centre and move it by dx, dy over half a second.</summary>
    private string drag(float dx, float dy)
    {
        // 25 steps: the loop runs 26 held frames from the start point (i = 0) to the full offset
        // (i = 25), then one released frame.
        int steps = FPS / 2;
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f);
        Input.mouseHeld = true;
        for (int i = 0; i <= steps; i++)
        {
            Input.mousePosition = start + new Vector3(dx, dy) * ((float)i / steps);
            Engine.Frame();
        }
        Input.mouseHeld = false;
        Engine.Frame();
        return "";
    }

    /// <summary>Two touches move d pixels apart (negative: together) over five frames.</summary>
    private string pinch(float d)
    {
        const int steps = 5;
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // The gap starts at 300 pixels, or wider when d is below -200, so it never closes: d =
        // -400 gives 500, shrinking by 80 a frame to 100; d = 200 gives 300, growing to 500.
        float apart = Math.Max(300, 100 - d), step = d / steps;
        for (int i = 1; i <= steps; i++)
        {
            // Each touch moves half a step, in opposite directions, so together they change the
            // gap by one step a frame.
            Vector2 half = new Vector2((apart + step * i) / 2, 0), move = new Vector2(step / 2, 0);
            Input.touches = new[]
            {
                new Touch { position = centre - half, deltaPosition = move * -1 },
                new Touch { position = centre + half, deltaPosition = move }
            };
            Engine.Frame();
        }
        Input.touches = new Touch[0];
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// The field map, one character a cell, then every active Text, button (marked when its Image
    /// is dimmed) and slider.
    /// </summary>
    public string show()
    {
        StringBuilder sb = new StringBuilder();
        FieldCreator fc = UnityEngine.Object.FindObjectOfType<FieldCreator>();
        if (fc != null && fc.tiles != null)
        {
            GridOfNodes gon = fc.GetComponent<GridOfNodes>();
            TowerInfo[,] towers = fc.GetComponent<TowerBuilder>().ti;
            Movement[] enemies = UnityEngine.Object.FindObjectsOfType<Movement>();
            for (int j = 0; j < fc.H; j++)
            {
                for (int i = 0; i < fc.W; i++)
                {
                    // Later marks override earlier ones, so the order sets priority: enemy over
                    // tower over end over spawn over path over wall or floor.
                    char c = !gon.nodes[i, j].walkable ? '#' : '.';
                    if (fc.globalPath.Contains(new Vector2(i, j))) c = '=';
                    if (i == fc.spawnX && j == fc.spawnY) c = 'S';
                    if (i == fc.endX && j == fc.endY) c = 'E';
                    if (towers[i, j] != null) c = 'T';
                    // An enemy's cell inverts tap's mapping, floor(x / 4) and floor(-y / 4): (6,
                    // -10) is column 1, row 2.
                    if (enemies.Any(m => (int)Math.Floor(m.transform.position.x / 4) == i && (int)Math.Floor(-m.transform.position.y / 4) == j)) c = '*';
                    sb.Append(c);
                }
                sb.Append('\n');
            }
        }
        Camera cam = Camera.main;
        if (cam != null && cam.GetComponent<CamController>() != null)
        {
            sb.Append("camera " + (Vector2)cam.transform.position + " size " + cam.orthographicSize.ToString("0.##"));
            sb.Append(", panels at " + cam.GetComponent<CamController>().movePanels.transform.localPosition.y.ToString("0") + "\n");
        }
        foreach (Transform root in roots())
        {
            walk(root, 0, (t, depth) =>
            {
                if (!inSight(t))
                {
                    // The walk stops at the first object out of sight, whose parent was in sight,
                    // so its own Animator hid it and is not null here; a refused build prints
                    // cant.
                    if (t.GetComponent<Animator>().GetBool("cant")) sb.Append("cant\n");
                    return false;
                }
                Text text = t.GetComponent<Text>();
                if (text != null && text.text != "") sb.Append(t.name + ": " + text.text + "\n");
                InputField input = t.GetComponent<InputField>();
                if (input != null) sb.Append(t.name + ": \"" + input.text + "\"\n");
                // A button whose Image alpha is below 1 is marked dimmed.
                if (t.GetComponent<Button>() != null) sb.Append("[" + t.name + "]" + (t.GetComponent<Image>().color.a < 1 ? " dimmed" : "") + "\n");
                Slider slider = t.GetComponent<Slider>();
                if (slider != null) sb.Append(t.name + " = " + slider.value.ToString("0.##") + "/" + slider.maxValue.ToString("0.##") + "\n");
                return true;
            });
        }
        return sb.ToString();
    }

    /// <summary>The active objects under name, or all, as an indented tree of names.</summary>
    public string tree(string name)
    {
        StringBuilder sb = new StringBuilder();
        Transform[] from = name == "" ? roots() : UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
        if (from.Length == 0) return "no active object " + name + "\n";
        foreach (Transform root in from)
        {
            // Append returns the builder, never null, so this visit always continues and the whole
            // active subtree is listed, two spaces of indent a level.
            walk(root, 0, (t, depth) => sb.Append(new string(' ', depth * 2) + t.name + "\n") != null);
        }
        return sb.ToString();
    }

    /// <summary>
    /// The tower info panel is out of sight until its Animator shows it, and a refused build button
    /// plays "cant" in place of its button.
    /// </summary>
    private static bool inSight(Transform t)
    {
        Animator animator = t.GetComponent<Animator>();
        // && binds tighter than ||: hidden when cant is set, or when the object has TowerInfoCamUI
        // and show is not set; a bool never set reads false.
        if (animator != null && (animator.GetBool("cant") || t.GetComponent<TowerInfoCamUI>() != null && !animator.GetBool("show"))) return false;
        return t.parent == null || inSight(t.parent);
    }

    private static Transform[] roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray();
    }

    /// <summary>Visits t and, where visit says so, its active children.</summary>
    private static void walk(Transform t, int depth, Func<Transform, int, bool> visit)
    {
        if (!visit(t, depth)) return;
        for (int i = 0; i < t.childCount; i++)
        {
            // Inactive children, and everything below them, are skipped.
            if (t.GetChild(i).gameObject.activeSelf) walk(t.GetChild(i), depth + 1, visit);
        }
    }
}
