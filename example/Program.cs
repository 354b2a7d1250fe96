/*
 * Main registers the scenes, loads the one named by the first argument, runs one frame and prints
 * its log before reading any command. Each later line is split into words and handed to Execute,
 * which finds its target through Named or Part. A command then sets UI state, moves an object,
 * advances time with Engine.Run, or feeds keys and touches to Input. After every command, Flush
 * prints the Debug.logs entries added since the last call. The printed and lastLine fields carry
 * that position between calls.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads a scene (MainMenu unless the first argument names another), then plays the
/// commands read from standard input, one a line, printing the game's own output as it comes.
/// </summary>
public static class Program
{
    /// <summary>
    /// Length of one simulated frame, 60 per second; wait, key and drag all advance time in steps
    /// of this size.
    /// </summary>
    const float Frame = 1f / 60f;
    /// <summary>
    /// Index of the first Debug.logs entry not yet printed; lastLine holds the last text printed,
    /// so a repeat is dropped even across commands.
    /// </summary>
    static int printed;
    static string lastLine;

    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        Engine.Step(Frame);
        Flush();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so command files can hold
            // comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Runs of spaces collapse, so "click   Play" gives two words. A missing word raises
            // IndexOutOfRangeException, a bad number FormatException, an unknown name
            // ArgumentException. These are reported and the loop goes on; any other exception ends
            // the program.
            try { Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException)
            {
                Console.WriteLine("? " + line + ": " + e.Message);
            }
            Flush();
        }
    }

    /// <summary>Prints what the game logged since the last command; a line repeated frame after frame shows once.</summary>
    static void Flush()
    {
        for (; printed < Debug.logs.Count; printed++)
            if (Debug.logs[printed] != lastLine) Console.WriteLine(lastLine = Debug.logs[printed]);
        // If Debug.logs became shorter than printed, for example by being cleared, the loop above
        // prints nothing and the next Flush starts again from entry 0.
        if (printed > Debug.logs.Count) printed = 0;
    }

    /// <summary>
    /// Invariant culture keeps "0.5" parsing the same on every locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static GameObject Named(string name)
    {
        GameObject go = Scenes.Find(name);
        if (go == null) throw new ArgumentException("no object named " + name);
        return go;
    }

    /// <summary>
    /// Unlike Named, only active objects that carry a T qualify; the first match in
    /// Engine.AllObjects order wins.
    /// </summary>
    static T Part<T>(string name) where T : Component
    {
        GameObject go = Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.GetComponent<T>() != null);
        if (go == null) throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
        return go.GetComponent<T>();
    }

    static void Execute(string[] w)
    {
        switch (w[0])
        {
            case "click": Part<Button>(w[1]).onClick.Invoke(); break;
            // Only ever turns a toggle on; no command turns one off.
            case "toggle": Part<Toggle>(w[1]).isOn = true; break;
            case "slide": Part<Slider>(w[1]).value = Number(w[2]); break;
            case "move": Named(w[1]).transform.position = new Vector3(Number(w[2]), Number(w[3]), Number(w[4])); break;
            case "wait": Engine.Run(Number(w[1]), Frame); break;
            case "key":
                // Key names match case-insensitively, so "space" gives KeyCode.Space. The key is
                // held for w[2] seconds, then released.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                Input.SetKey(key, true);
                Engine.Run(Number(w[2]), Frame);
                Input.SetKey(key, false);
                break;
            case "drag": Drag(new Vector2(Number(w[1]), Number(w[2])), new Vector2(Number(w[3]), Number(w[4])), Number(w[5])); break;
            case "send":
                // A fourth word is passed as the message's string argument; any later words are
                // ignored.
                if (w.Length > 3) Named(w[1]).SendMessage(w[2], w[3]);
                else Named(w[1]).SendMessage(w[2]);
                break;
            case "show":
                foreach (GameObject go in Engine.AllObjects())
                    if (go.activeInHierarchy && go.GetComponent<Text>() != null) Console.WriteLine(go.name + ": " + go.GetComponent<Text>().text);
                break;
            case "where":
                GameObject o = Named(w[1]);
                Console.WriteLine(o.name + ": position " + o.transform.position + " rotation " + o.transform.eulerAngles + " active " + o.activeInHierarchy);
                break;
            default: throw new ArgumentException("unknown command");
        }
    }

    /// <summary>One finger from a to b over the given seconds, a frame at a time.</summary>
    static void Drag(Vector2 a, Vector2 b, float seconds)
    {
        // At 0.5 s this gives 30 frames. The floor of 2 keeps a Began frame and an Ended frame
        // even at 0 s. The Lerp fraction i/(frames-1) puts the first frame exactly at a and the
        // last exactly at b.
        int frames = Math.Max(2, (int)Math.Round(seconds / Frame));
        for (int i = 0; i < frames; i++)
        {
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : TouchPhase.Moved;
            Input.touches = new[] { new Touch { position = Vector2.Lerp(a, b, i / (frames - 1f)), phase = phase } };
            Engine.Step(Frame);
        }
        // The finger is lifted, so later frames see no touches.
        Input.touches = new Touch[0];
    }
}
