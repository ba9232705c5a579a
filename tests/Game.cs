using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scenes on the engine stand-in, with PlayerPrefs in a temporary file and
/// the console kept in Log.
/// </summary>
static class Game
{
    public static StringWriter Log;

    /// <summary>
    /// A first start: no save yet.
    /// </summary>
    public static FactoryScene Factory()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "pressgame-tests-prefs.json");
        File.Delete(PlayerPrefs.path);
        return Restart("1.0");
    }

    /// <summary>
    /// A new start of the program, keeping PlayerPrefs.
    /// </summary>
    public static FactoryScene Restart(string version)
    {
        NewRun(version);
        return FactoryScene.Build();
    }

    public static PrototypeScene Prototype()
    {
        NewRun("1.0");
        return PrototypeScene.Build();
    }

    static void NewRun(string version)
    {
        Application.version = version;
        Log = new StringWriter();
        Console.SetError(Log);
        Host.NewScene();
    }

    /// <summary>
    /// Fills the level bar and clicks level up, which opens the dialog with nextLevel as prize.
    /// </summary>
    public static long OpenPrize(FactoryScene scene)
    {
        scene.moneyManager.addExp(scene.moneyManager.nextLevel + 1);
        Host.Frame();
        Program.Play(scene, "levelup");
        return scene.bonusManager.bonusCount;
    }

    /// <summary>
    /// How many "+N" texts for num are on their way to the money counter.
    /// </summary>
    public static int TextsPaying(long num)
    {
        return UnityEngine.Object.FindObjectsOfType<SplashText>().Count(text => text.num == num);
    }

    /// <summary>
    /// Runs frames until the press hits a product, and returns it.
    /// </summary>
    public static ProductBehaviour RunUntilCrushed()
    {
        for (int frame = 0; frame < 60 * 20; frame++)
        {
            Host.Frame();
            ProductBehaviour crushed = UnityEngine.Object.FindObjectsOfType<ProductBehaviour>().FirstOrDefault(product => product.collected);
            if (crushed != null)
            {
                return crushed;
            }
        }
        throw new InvalidOperationException("no product was crushed in 20 s");
    }
}
