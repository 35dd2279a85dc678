/*
 * Replays a game from text commands. Run reads one line at a time, and Apply turns it into a menu
 * call, a change to one of four resource tasks, a mouse drag or a wait, then runs the frames that
 * command takes through Engine.Frame. Status then prints a short block of what is active. A line
 * that matches no command prints an error and runs no frame. The loop ends at the end of input or
 * once Application.quitRequested is set.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, then reads the commands that the menu's and the HUD's buttons and the
/// mouse would send, runs the frames they take and prints what the screen shows after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Makes every ToString("0.00") print a dot as decimal separator whatever the machine's
        // locale, so the output is the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Run(Scene.Build(), Console.In, Console.Out);
    }

    public static void Run(Scene scene, TextReader input, TextWriter output)
    {
        string line;
        // The quit flag is checked before the next read, so a command that sets it still gets its
        // status line and then ends the run.
        while (!Application.quitRequested && (line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (!Apply(scene, words))
            {
                output.WriteLine("unknown command: " + line);
                continue;
            }
            output.WriteLine(Status(scene));
        }
    }

    private static bool Apply(Scene scene, string[] words)
    {
        ResourceData resources = scene.resources;
        Action<int> task = words[0] switch
        {
            "soldier" => resources.UpdateSoldierTask,
            "bread" => resources.UpdateBreadTask,
            "faith" => resources.UpdateFaithTask,
            "crown" => resources.UpdateCrownTask,
            _ => null
        };
        // Holds the arguments after the first word, with NaN for any that does not parse. Drag
        // then rejects bad coordinates, and wait rejects them because NaN >= 0 is false.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        if (words[0] == "play" && words.Length == 1)
        {
            scene.menu.StartTutorial();
        }
        else if (words[0] == "exit" && words.Length == 1)
        {
            scene.menu.ExitGame();
        }
        else if (task != null && words.Length == 2 && (words[1] == "+" || words[1] == "-"))
        {
            task(words[1] == "+" ? 1 : 0);
        }
        else if (words[0] == "drag" && numbers.Length == 4 && !numbers.Any(float.IsNaN))
        {
            // The press lands at the first point for one frame, so that frame's Input.NextFrame
            // reports the button as just pressed. The frame at the end of Apply then sees it just
            // released at the second point, so a drag takes two frames.
            Input.mousePosition = new Vector3(numbers[0], numbers[1], 0f);
            Input.mouseHeld = true;
            Engine.Frame();
            Input.mousePosition = new Vector3(numbers[2], numbers[3], 0f);
            Input.mouseHeld = false;
        }
        else if (words[0] == "wait" && numbers.Length == 1 && numbers[0] >= 0f)
        {
            // Runs one frame fewer than the rounded count, since the frame after the branches
            // makes it up. For wait 1, round(1 / 0.02) = 50, so frames 1 to 49 run here plus one
            // more, giving 50 frames, or 1 s at time scale 1. Wait 0 still runs one frame.
            for (int frame = 1; frame < Math.Round(numbers[0] / 0.02f); frame++)
            {
                Engine.Frame();
            }
        }
        else
        {
            return false;
        }
        Engine.Frame();
        return true;
    }

    /// <summary>
    /// One short block of what the screen shows; only what is active.
    /// </summary>
    public static string Status(Scene scene)
    {
        StringWriter status = new StringWriter();
        status.WriteLine("-- time " + Time.time.ToString("0.00"));
        if (scene.panicBar.activeInHierarchy)
        {
            status.WriteLine("panic bar " + Bar(scene.bars.panicBar) + ", war bar " + Bar(scene.bars.warBar));
        }
        if (scene.texts.activeInHierarchy)
        {
            ResourceData r = scene.resources;
            status.WriteLine("free villagers " + scene.freeVillagerText.text + "; soldier " + r.GetSoldierTask() + ", bread " + r.GetBreadTask() + ", faith " + r.GetFaithTask() + ", crown " + r.GetCrownTask());
        }
        // Lists every other active Text with non-empty text. The free villager count is left out
        // because the line above already prints it.
        foreach (Text text in Engine.All.Select(o => o.GetComponent<Text>()).Where(t => t != null && t != scene.freeVillagerText && t.text != ""))
        {
            // Splitting on null separators splits on whitespace, so multi-line text comes out on
            // one line with single spaces.
            status.WriteLine(text.name + ": " + string.Join(" ", text.text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));
        }
        // Lists only the direct children of the two parents, and only active ones; the villagers
        // are added whether active or not.
        foreach (GameObject shown in Engine.All.Where(o => o.transform.parent == scene.bulletParent || o.transform.parent == scene.warriorParent).Concat(scene.villagers))
        {
            status.WriteLine(shown.name + " at " + Point(shown.transform.position));
        }
        status.WriteLine("light x " + scene.lightObject.transform.localPosition.x.ToString("0.0") + ", camera at " + Point(scene.mainCamera.transform.position));
        return status.ToString().TrimEnd();
    }

    private static string Bar(Image bar)
    {
        return bar.fillAmount.ToString("0.000") + " (" + Mathf.RoundToInt(bar.color.r * 255) + ", " + Mathf.RoundToInt(bar.color.g * 255) + ", " + Mathf.RoundToInt(bar.color.b * 255) + ")";
    }

    private static string Point(Vector3 point)
    {
        return "(" + point.x.ToString("0.00") + ", " + point.y.ToString("0.00") + ")";
    }
}
