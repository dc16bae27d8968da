/*
 * Drives the built scenes from typed text commands, one line at a time. The constructor registers
 * the Title and Game builders with Runtime and loads Title. Run splits each line into words and
 * dispatches on the first word. Commands that act on the scene call Runtime.Step afterwards. The
 * touch commands feed Input.touches one frame at a time through Touches, which clears them after
 * every step.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Does the engine's part: registers the scenes, loads the Title scene and plays typed commands on it.</summary>
public class Player
{
    public Player()
    {
        Runtime.RegisterScene("Title", Scenes.Title);
        Runtime.RegisterScene("Game", Scenes.Game);
        Runtime.LoadScene("Title");
    }

    public void Run(string line)
    {
        // Every line is echoed before it runs, including blank ones.
        Runtime.Print("> " + line);
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // The remaining words are rejoined with single spaces, so "click Play   Now" looks for a
        // button named "Play Now".
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "show": Show(); break;
            case "click": Click(rest); break;
            case "tap": Tap(rest); break;
            // drag takes two numbers, the x and y offsets in pixels; pinch takes one.
            case "drag": Drag(Number(words[1]), Number(words[2])); break;
            case "pinch": Pinch(Number(words[1])); break;
            // The field name is a single word; everything after it, spaces included, becomes the
            // text.
            case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
            case "wait": Runtime.RunFor(Number(words[1])); break;
            case "where": Where(rest); break;
            // The argument is parsed as an integer and passed to Win on SessionAssistant.main
            // inside Runtime.Guard.
            case "win": Runtime.Guard(() => SessionAssistant.main.Win(int.Parse(words[1]))); Runtime.Step(); break;
            case "lose": Runtime.Guard(SessionAssistant.main.Lose); Runtime.Step(); break;
            default: Runtime.Print("unknown command: " + words[0]); break;
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every system locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Show()
    {
        // Only buttons that are enabled and interactable are listed, which is the same test Click
        // uses.
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable && b.enabled))
            Runtime.Print("[button] " + b.name);
        // Both kinds of text print their hierarchy path and their text with tags removed; empty
        // texts are left out.
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
            Runtime.Print("[text] " + Runtime.PathOf(t.transform) + ": " + Runtime.StripTags(t.text));
        foreach (TMPro.TextMeshProUGUI t in UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
            Runtime.Print("[text] " + Runtime.PathOf(t.transform) + ": " + Runtime.StripTags(t.text));
        foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite != null))
            Runtime.Print("[image] " + Runtime.PathOf(i.transform) + ": " + i.sprite.name);
        // The camera line appears only when CameraHolder has an instance with a town camera.
        // Orthographic cameras report their size and perspective ones their field of view, to one
        // decimal place.
        Camera cam = CameraHolder.Instance ? CameraHolder.Instance.townCamera : null;
        if (cam) Runtime.Print("[camera] " + cam.transform.position + (cam.orthographic ? " size " + cam.orthographicSize.ToString("F1") : " fov " + cam.fieldOfView.ToString("F1")));
    }

    /// <summary>Where each object of that name is in the world, or that it is hidden.</summary>
    static void Where(string name)
    {
        // Matches by exact name over everything Runtime.AllObjects returns; objects that are not
        // active in the hierarchy print as hidden.
        GameObject[] found = Runtime.AllObjects().Where(g => g.name == name).ToArray();
        if (found.Length == 0) Runtime.Print("no object " + name);
        foreach (GameObject g in found)
            Runtime.Print("[where] " + Runtime.PathOf(g.transform) + ": " + (g.activeInHierarchy ? g.transform.position.ToString() : "hidden"));
    }

    static void Click(string name)
    {
        // When several clickable buttons share a name, LastOrDefault picks the last one found. The
        // press invokes onClick directly.
        Button b = UnityEngine.Object.FindObjectsOfType<Button>().LastOrDefault(x => x.name == name && x.interactable && x.enabled);
        if (b == null) { Runtime.Print("no button " + name); return; }
        Runtime.Guard(b.onClick.Invoke);
        Runtime.Step();
    }

    static void Type(string name, string text)
    {
        // The first field with that name gets the text assigned straight to its text property.
        InputField f = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(x => x.name == name);
        if (f == null) { Runtime.Print("no input field " + name); return; }
        f.text = text;
    }

    static void Tap(string name)
    {
        // Only active objects can be tapped. The screen point is the object's position projected
        // by the town camera, or by Camera.main when there is no CameraHolder instance.
        GameObject go = Runtime.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        Camera cam = CameraHolder.Instance ? CameraHolder.Instance.townCamera : Camera.main;
        if (go == null || cam == null) { Runtime.Print("no object " + name); return; }
        Vector2 p = cam.WorldToScreenPoint(go.transform.position);
        // Began and Ended are sent in separate frames, followed by one frame with no touches.
        Touches(new Touch { position = p, phase = TouchPhase.Began });
        Touches(new Touch { position = p, phase = TouchPhase.Ended });
        Touches();
    }

    static void Drag(float dx, float dy)
    {
        // The drag starts at the screen centre and moves in ten equal steps. "drag 100 50" moves
        // 10, 5 per frame and ends at the centre plus 100, 50.
        Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        const int steps = 10;
        Vector2 step = new Vector2(dx, dy) / steps;
        Touches(new Touch { position = start, phase = TouchPhase.Began });
        for (int i = 1; i <= steps; i++) Touches(new Touch { position = start + step * i, deltaPosition = step, phase = TouchPhase.Moved });
        Touches(new Touch { position = start + step * steps, phase = TouchPhase.Ended });
        Touches();
    }

    static void Pinch(float pixels)
    {
        // Two fingers start 200 pixels apart, each 100 from the centre along x, and each moves
        // outward by half the amount. "pinch 100" moves each finger 5 per frame and leaves them
        // 300 apart; a negative amount brings them together.
        Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f), half = new Vector2(100, 0);
        const int steps = 10;
        Vector2 step = new Vector2(pixels / 2 / steps, 0);
        // The second finger uses fingerId 1 so it can be told apart from the first, which keeps
        // the default 0.
        Touches(new Touch { position = c - half, phase = TouchPhase.Began }, new Touch { fingerId = 1, position = c + half, phase = TouchPhase.Began });
        for (int i = 1; i <= steps; i++)
            Touches(new Touch { position = c - half - step * i, deltaPosition = -step, phase = TouchPhase.Moved },
                new Touch { fingerId = 1, position = c + half + step * i, deltaPosition = step, phase = TouchPhase.Moved });
        // The gesture finishes with one frame that holds no touches.
        Touches();
    }

    static void Touches(params Touch[] touches)
    {
        // The touches last exactly one Step; the empty array afterwards keeps them from showing up
        // in later frames.
        Input.touches = touches;
        Runtime.Step();
        Input.touches = new Touch[0];
    }
}
