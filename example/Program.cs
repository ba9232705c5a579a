/*
 * Drives a game scene from standard input. It reads the arguments, points PlayerPrefs at a file,
 * builds either the factory or the prototype scene and runs one frame. Then it reads one command
 * per line until input ends or a quit is requested. Each command goes to Wait, or to Play in the
 * factory scene, and advances frames through Host. A State line is then printed, prefixed with any
 * note the command returned.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: builds a scene, runs its frames, and passes on the player's commands from
/// standard input, printing one line of what the player sees after each.
/// Usage: dotnet run --project example [-- prototype] [-- --version V]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Invariant culture makes float.Parse accept "2.5" and ToString("F2") print a dot on any
        // machine.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        // "--version V" sets Application.version. A trailing "--version" with no value is ignored.
        int versionAt = Array.IndexOf(args, "--version");
        if (versionAt >= 0 && versionAt + 1 < args.Length)
        {
            Application.version = args[versionAt + 1];
        }
        // Saves go to playerprefs.json in the working directory, so they carry over between runs
        // started there.
        PlayerPrefs.path = Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.json");
        Host.NewScene();
        bool prototype = Array.IndexOf(args, "prototype") >= 0;
        // Only one scene is built; the other reference stays null and is never read.
        FactoryScene factory = prototype ? null : FactoryScene.Build();
        PrototypeScene prototypeScene = prototype ? PrototypeScene.Build() : null;
        // One frame runs before the first state line is printed.
        Host.Frame();
        Console.WriteLine(prototype ? State(prototypeScene) : State(factory));
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Splits on spaces and drops empty pieces. A blank line prints nothing.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            // "wait S" works in both scenes. A bare "wait" in the factory reaches Play and gets
            // the help note. In the prototype every other command only gets a notice.
            string note = words[0] == "wait" && words.Length > 1 ? Wait(words[1]) : prototype ? "only wait works here; " : Play(factory, words);
            Console.WriteLine(note + (prototype ? State(prototypeScene) : State(factory)));
        }
    }

    static string Wait(string seconds)
    {
        // "wait 2.5" runs 2.5 seconds of game time. A value that is not a number throws
        // FormatException and ends the program.
        Host.Run(float.Parse(seconds, CultureInfo.InvariantCulture));
        return string.Empty;
    }

    /// <summary>
    /// A click reaches its handler only while its button can be clicked, as in Unity's UI.
    /// </summary>
    static bool Clickable(Button button)
    {
        // Both the object's place in the hierarchy and the button's own flag must be on.
        return button.gameObject.activeInHierarchy && button.interactable;
    }

    /// <summary>
    /// Returns a note that is printed before the state. Refused commands return at once without a
    /// frame. Drag runs its own frames, exit returns without one, and the rest get one Host.Frame
    /// at the end.
    /// </summary>
    public static string Play(FactoryScene scene, params string[] words)
    {
        string argument = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "drag":
                Drag(scene, float.Parse(argument, CultureInfo.InvariantCulture));
                return string.Empty;
            case "boost":
                scene.conveyorPress.speedUpDuration();
                break;
            case "levelup":
                if (!Clickable(scene.moneyManager.LevelUpButt))
                {
                    return "the level-up button can't be clicked yet; ";
                }
                scene.moneyManager.levelUp();
                break;
            case "collect":
                if (!scene.bonusManager.gameObject.activeInHierarchy)
                {
                    return "no dialog is open; ";
                }
                scene.bonusManager.addBonus();
                break;
            case "bonus":
                if (!scene.bonusSpawn.gameObject.activeInHierarchy)
                {
                    return "the bonus panel is not out; ";
                }
                scene.bonusSpawn.showDialog();
                break;
            case "ad":
                // A slot that is not a number, or not between 0 and 3, throws.
                int slot = int.Parse(argument);
                if (!Clickable(scene.adsManager.adButtons[slot]))
                {
                    return "ad button " + slot + " can't be clicked; ";
                }
                // Any later word "skip" or "fail" sets the viewer's result, with skip taking
                // precedence. The result is reset to Finished once showAd returns. A result
                // delivered on a later frame keeps the value captured at show time.
                Host.viewer = Array.IndexOf(words, "skip") > 0 ? ShowResult.Skipped : Array.IndexOf(words, "fail") > 0 ? ShowResult.Failed : ShowResult.Finished;
                scene.adsManager.showAd(slot);
                Host.viewer = ShowResult.Finished;
                break;
            case "tab":
                scene.scriptsUI.tabShowChildren(argument);
                break;
            case "leave":
                // Leaving sends pause true and then focus false; return sends the reverse.
                Host.SendToAll("OnApplicationPause", true);
                Host.SendToAll("OnApplicationFocus", false);
                break;
            case "return":
                Host.SendToAll("OnApplicationPause", false);
                Host.SendToAll("OnApplicationFocus", true);
                break;
            case "exit":
                scene.saveManager.exitGame();
                return "saved and quit; ";
            default:
                return "commands: wait S, drag DX, boost, levelup, collect, bonus, ad N [skip|fail], tab A-B, leave, return, exit; ";
        }
        Host.Frame();
        return string.Empty;
    }

    /// <summary>
    /// Touches the press, moves the finger dx world units over 20 frames, and lets go.
    /// </summary>
    public static void Drag(FactoryScene scene, float dx)
    {
        // With orthographicSize 5 and a screen 1000 pixels high, one unit is 100 pixels. Start is
        // the press's screen point relative to the screen centre.
        float pixelsPerUnit = Screen.height / (2f * scene.camera.orthographicSize);
        Vector3 press = scene.pressMovement.transform.position - scene.camera.transform.position;
        Vector2 start = new Vector2(Screen.width / 2f + press.x * pixelsPerUnit, Screen.height / 2f + press.y * pixelsPerUnit);
        scene.pressMovement.touchDown();
        // Steps 0 to 20 give 21 touch positions, each followed by a frame. The last step lands
        // exactly dx units right of the start.
        for (int step = 0; step <= 20; step++)
        {
            Input.SetTouch(start + new Vector2(dx * pixelsPerUnit * step / 20f, 0f));
            Host.Frame();
        }
        scene.pressMovement.touchUp();
        Input.ReleaseTouch();
        Host.Frame();
    }

    static string On(bool on)
    {
        return on ? "on" : "off";
    }

    /// <summary>
    /// Builds the single summary line that follows each command.
    /// </summary>
    public static string State(FactoryScene scene)
    {
        MoneyManager money = scene.moneyManager;
        BonusManager dialog = scene.bonusManager;
        string ads = string.Empty;
        for (int i = 0; i < scene.adsManager.adButtons.Length; i++)
        {
            ads += " " + i + ":" + On(scene.adsManager.adButtons[i].interactable);
        }
        string tabs = string.Empty;
        for (int i = 0; i < scene.tabs.transform.childCount; i++)
        {
            // activeSelf is used, so a tab counts by its own flag whatever its parents' state.
            tabs += scene.tabs.transform.GetChild(i).gameObject.activeSelf ? " " + i : string.Empty;
        }
        int onBelt = 0;
        // Counts every ProductBehaviour the search returns whose isActive is set.
        foreach (ProductBehaviour product in UnityEngine.Object.FindObjectsOfType<ProductBehaviour>())
        {
            onBelt += product.isActive ? 1 : 0;
        }
        return "money " + money.moneyCount + " (shows " + money.UI_Money_Num.text + ") | " + money.UI_Level_Num.text.Replace('\n', ' ')
            + " exp " + money.exp + "/" + money.nextLevel + " levelup " + On(money.LevelUpButt.interactable)
            + " | dialog " + (dialog.gameObject.activeSelf ? "\"" + dialog.Title.text + "\" prize " + dialog.bonusCount : "closed")
            + " | bonus panel " + (scene.bonusSpawn.gameObject.activeSelf ? "out" : "in")
            + " | press y " + scene.pressMovement.transform.position.y.ToString("F2") + " x " + scene.pressMovement.transform.position.x.ToString("F2")
            + " | products " + onBelt + " | boost " + scene.conveyorPress.SpeedBoostDuration.ToString("F1") + "s"
            + " | revenue x" + money.moneyMult + " exp x" + money.tempExpMult + " | ads" + ads + " | tabs" + tabs
            + " | overlay alpha " + scene.dayNight.DayTimeTexture.GetAlpha().ToString("F2");
    }

    public static string State(PrototypeScene scene)
    {
        // Press height and speed, then each steel object's scale and position, all on one line.
        string state = "press y " + scene.press.transform.position.y.ToString("F2") + " speed " + scene.press.speed.ToString("F2");
        foreach (GameObject steel in scene.steel)
        {
            state += " | " + steel.name + " scale " + (Vector2)steel.transform.localScale + " at " + (Vector2)steel.transform.position;
        }
        return state;
    }
}
