/*
 * Plays each job through the factory or prototype scene: a test builds a fresh scene with Game,
 * drives it with Host.Frame/Host.Run and Program commands, then asserts on scene objects, labels,
 * PlayerPrefs or the captured log. Game.Factory deletes the temporary PlayerPrefs file first, so
 * every factory test starts with no save; only Job11 uses Game.Restart to keep it. Tests share
 * static engine state (Input, Screen, PlayerPrefs, the console), which is why the assembly turns
 * off parallel test runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of ../shared/JOBS.md, played through the example's scenes and commands.
/// </summary>
public class JobTests
{
    [Fact]
    public void Job01_PressStrokesDownToTargetAndBackWhileBeltAndWheelsTurn()
    {
        FactoryScene scene = Game.Factory();
        Transform press = scene.pressMovement.transform;
        float start = press.position.y;
        Host.Frame();
        int strokes = 0;
        float highestAfterTarget = float.MinValue;
        // 300 frames, enough for the asserts below to expect exactly two strokes.
        for (int frame = 0; frame < 60 * 5; frame++)
        {
            float before = press.position.y;
            Host.Frame();
            // While the press is above the extender's MinimumHeight, the extender must sit 2.9
            // above where the press stood before this frame, to three decimals.
            if (before > scene.extender.MinimumHeight)
            {
                Assert.Equal(before + 2.9f, scene.extender.transform.position.y, 3);
            }
            // A stroke counts only on the frame the press moves and lands exactly on
            // targetVector.y, so frames spent resting at the target add nothing.
            strokes += before != press.position.y && press.position.y == scene.conveyorPress.targetVector.y ? 1 : 0;
            // The highest point is tracked only between the first and second stroke, so the press
            // must climb back to within 0.04 above its starting height.
            highestAfterTarget = strokes == 1 ? System.Math.Max(highestAfterTarget, press.position.y) : highestAfterTarget;
        }
        Assert.Equal(2, strokes);
        Assert.InRange(highestAfterTarget, start, start + 0.04f);
        Assert.NotEqual(0f, scene.belt.GetComponent<Renderer>().material.mainTextureOffset.x);
        Assert.NotEqual(0f, scene.wheels[0].transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void Job02_BoostTapsRunThePressFasterUntilTheClockRunsOut()
    {
        FactoryScene scene = Game.Factory();
        ConveyorPress press = scene.conveyorPress;
        // Once the 5.5 s have passed, the button is turned off by hand so the last assert can show
        // the timer turning it back on.
        Host.Run(5.5f);
        press.x2BoostButton.interactable = false;
        for (int tap = 0; tap < 8; tap++)
        {
            Program.Play(scene, "boost");
        }
        // Eight taps must leave the remaining time near SpeedBoostMaxDuration: between 0.2 s under
        // it and 1 s over it.
        Assert.InRange(press.SpeedBoostDuration, press.SpeedBoostMaxDuration - 0.2f, press.SpeedBoostMaxDuration + 1f);
        Host.Run(1f);
        Assert.Equal(press.SpeedBoostMult, press.SpeedBoost);
        Assert.True(scene.speedClock.transform.GetChild(0).GetComponent<Image>().fillAmount > 0.5f);
        // The clock's fill (child 0) and its hand (child 1) must both show time still left one
        // second into the boost.
        Assert.True(scene.speedClock.transform.GetChild(1).rotation.eulerAngles.z < 0f);
        // Six more seconds run the boost out: duration 0, speed back to 1 and the button usable
        // again.
        Host.Run(6f);
        Assert.Equal(0f, press.SpeedBoostDuration);
        Assert.Equal(1f, press.SpeedBoost);
        Assert.True(press.x2BoostButton.interactable);
    }

    [Fact]
    public void Job03_DraggingSlidesThePressByAFifthAndTurnsTheGears()
    {
        FactoryScene scene = Game.Factory();
        Host.Run(1f);
        // A drag of 3 moves the press 3 / 5 = 0.6, and the extender follows it.
        Program.Drag(scene, 3f);
        Assert.Equal(0.6f, scene.pressMovement.transform.position.x, 2);
        Assert.Equal(0.6f, scene.extender.transform.position.x, 2);
        // The two gears turn opposite ways: +60 and -60 degrees for the 3-unit drag.
        Assert.Equal(60f, scene.gears[0].transform.rotation.eulerAngles.z, 1);
        Assert.Equal(-60f, scene.gears[1].transform.rotation.eulerAngles.z, 1);
        Program.Drag(scene, 20f);
        // Twenty more units would give 0.6 + 20 / 5 = 4.6; the test expects 1.7 instead, so the
        // slide stops there.
        Assert.Equal(1.7f, scene.pressMovement.transform.position.x, 2);

        // A mouse drag pressed elsewhere starts from where it is pressed.
        Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.SetMouse(center);
        // Pressing at the screen centre must not jump the press: it stays at 1.7 until the mouse
        // moves.
        scene.pressMovement.touchDown();
        Host.Frame();
        Assert.Equal(1.7f, scene.pressMovement.transform.position.x, 2);
        // With an orthographic camera, Screen.height / (2 * orthographicSize) pixels is one world
        // unit; with the stub's 1920-pixel height this moves the mouse one unit left.
        Input.SetMouse(center - new Vector2(Screen.height / (2f * scene.camera.orthographicSize), 0f));
        Host.Frame();
        // One unit of mouse gives a fifth of a unit of press: 1.7 - 0.2 = 1.5.
        Assert.Equal(1.5f, scene.pressMovement.transform.position.x, 2);
    }

    [Fact]
    public void Job04_ProductsSpawnInTurnRideTheBeltHoldStillUnderThePressAndLeave()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        // On the first frame there is exactly one product, a Tomato, at the spawner's x.
        ProductBehaviour first = Assert.Single(Object.FindObjectsOfType<ProductBehaviour>());
        Assert.Equal("Tomato", first.name);
        Assert.Equal(scene.spawner.transform.position.x, first.transform.position.x);
        while (Object.FindObjectsOfType<ProductBehaviour>().Length < 2)
        {
            Host.Frame();
        }
        Assert.Equal("Bolt", Object.FindObjectsOfType<ProductBehaviour>()[1].name);
        // By the time the second product spawns, the first has ridden more than one unit along the
        // belt.
        Assert.True(first.transform.position.x > scene.spawner.transform.position.x + 1f);
        while (!scene.conveyorPress.isPressing)
        {
            Host.Frame();
        }
        // While the press is down, every product's x must stay the same over a frame.
        float[] held = Object.FindObjectsOfType<ProductBehaviour>().Select(product => product.transform.position.x).ToArray();
        Host.Frame();
        Assert.Equal(held, Object.FindObjectsOfType<ProductBehaviour>().Take(held.Length).Select(product => product.transform.position.x));
        // After 15 s the first product has left, and between one and eight products remain.
        Host.Run(15f);
        Assert.DoesNotContain(first, Object.FindObjectsOfType<ProductBehaviour>());
        Assert.InRange(Object.FindObjectsOfType<ProductBehaviour>().Length, 1, 8);
    }

    [Fact]
    public void Job05_ACrushedProductFlattensSplashesAndPaysItsPoints()
    {
        FactoryScene scene = Game.Factory();
        MoneyManager money = scene.moneyManager;
        ProductBehaviour crushed = Game.RunUntilCrushed();
        Host.Run(0.2f);
        Assert.Equal("Tomato", crushed.name);
        // The first crushed product is a Tomato. After 0.2 s it has reached its flattened scale
        // and its points are already in exp.
        Assert.Equal(crushed.DestoryTargetScale, crushed.transform.localScale);
        Assert.Equal(crushed.PoinstForDestruction, money.exp);
        SplashText text = Assert.Single(Object.FindObjectsOfType<SplashText>());
        Assert.Equal("+30", text.GetComponent<Text>().text);
        SplashFx[] decals = Object.FindObjectsOfType<SplashFx>();
        // Two decals are expected for each entry of SplashColor.
        Assert.Equal(2 * crushed.SplashColor.Length, decals.Length);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), effect => effect.IsAlive());
        // Money stays 0 until the "+30" text reaches the counter; one second later it holds the
        // points.
        Assert.Equal(0, money.moneyCount);
        Host.Run(1f);
        Assert.Equal(crushed.PoinstForDestruction, money.moneyCount);
        // The decals start fading within that second and are all gone five seconds later.
        Assert.True(decals[0].GetComponent<SpriteRenderer>().color.a < 1f);
        Host.Run(5f);
        Assert.Empty(Object.FindObjectsOfType<SplashFx>().Intersect(decals));
    }

    [Fact]
    public void Job06_MoneyLabelCountsTowardTheMoneyInShortFormat()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        scene.moneyManager.moneyCount = 30;
        Host.Run(1f);
        Assert.Equal("30", scene.moneyManager.UI_Money_Num.text);
        scene.moneyManager.moneyCount = 12345;
        Host.Run(1f);
        // 12345 is shown shortened to one decimal with a "k" suffix; after one second the label
        // must already show the full value.
        Assert.Equal("12.3k", scene.moneyManager.UI_Money_Num.text);
    }

    [Fact]
    public void Job07_LevelUpOpensTheDialogWithNextLevelAndRaisesTheLevel()
    {
        FactoryScene scene = Game.Factory();
        MoneyManager money = scene.moneyManager;
        Host.Frame();
        // With the bar empty, the levelup command refuses and returns a message instead of opening
        // the dialog.
        Assert.StartsWith("the level-up button can't be clicked", Program.Play(scene, "levelup"));
        // 1001 exp is past nextLevel (1000 at this point), so the button turns on and slides to an
        // x between 21 and 25.
        money.addExp(1001);
        Host.Run(1f);
        Assert.True(money.LevelUpButt.interactable);
        Assert.InRange(money.LevelUpButt.GetComponent<RectTransform>().anchoredPosition.x, 21f, 25f);
        Program.Play(scene, "levelup");
        Assert.True(scene.bonusManager.gameObject.activeSelf);
        Assert.Equal("LEVEL UP!", scene.bonusManager.Title.text);
        // The prize is the old nextLevel, 1000. The level label then reads 2, nextLevel rises to
        // 1500 and the button turns off again.
        Assert.Equal(1000, scene.bonusManager.bonusCount);
        Assert.Equal("LVL\n2", money.UI_Level_Num.text);
        Assert.Equal(1500, money.nextLevel);
        Assert.False(money.LevelUpButt.interactable);
    }

    [Fact]
    public void Job08_CollectingSendsTheParticlesAndPaysThePrize()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        long prize = Game.OpenPrize(scene);
        Program.Play(scene, "collect");
        Assert.False(scene.bonusManager.gameObject.activeSelf);
        // Collecting closes the dialog and starts one particle effect and one "+prize" text; the
        // money arrives within 1 s, and the particles are gone after 5 s more.
        Assert.Single(Object.FindObjectsOfType<ParticlesAttractToPoint>());
        Assert.Equal(1, Game.TextsPaying(prize));
        Host.Run(1f);
        Assert.Equal(prize, scene.moneyManager.moneyCount);
        Host.Run(5f);
        Assert.Empty(Object.FindObjectsOfType<ParticlesAttractToPoint>());
    }

    [Fact]
    public void Job09_TheTimedBonusComesAfterBonusDelayAndOpensTheBonusDialog()
    {
        FactoryScene scene = Game.Factory();
        RectTransform panel = scene.bonusSpawn.GetComponent<RectTransform>();
        // Just before bonusdelay the bonus panel is still hidden; one second later it is showing.
        Host.Run(scene.moneyManager.bonusdelay - 0.1f);
        Assert.False(scene.bonusSpawn.gameObject.activeSelf);
        Host.Run(1f);
        Assert.True(scene.bonusSpawn.gameObject.activeSelf);
        // The timed bonus is worth nextLevel. Its panel slides in to x between 20 and 22, and its
        // highlight bar starts shrinking below 213.4.
        Assert.Equal(scene.moneyManager.nextLevel, scene.bonusSpawn.bonusCount);
        Assert.InRange(panel.anchoredPosition.x, 20f, 22f);
        Assert.True(scene.bonusSpawn.HighLightenBar.GetComponent<RectTransform>().sizeDelta.x < 213.4f);
        Program.Play(scene, "bonus");
        Assert.Equal("BONUS!", scene.bonusManager.Title.text);
        Assert.Equal(scene.moneyManager.nextLevel, scene.bonusManager.bonusCount);
        // After the bonus is claimed, the panel is gone within 1.5 s.
        Host.Run(1.5f);
        Assert.False(scene.bonusSpawn.gameObject.activeSelf);
    }

    [Fact]
    public void Job10_RewardedAdsPayTheirRewardsAndTheBannerTurnsTheButtonsBackOn()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        long prize = Game.OpenPrize(scene);
        // Ad 0 pays four times the open prize, counted in money one second later.
        Program.Play(scene, "ad", "0");
        Host.Run(1f);
        Assert.Equal(4 * prize, scene.moneyManager.moneyCount);
        Program.Play(scene, "ad", "1");
        // Ad 1 gives a 180 s boost and turns its own button off.
        Assert.Equal(180f, scene.conveyorPress.SpeedBoostDuration, 0);
        Assert.False(scene.adsManager.adButtons[1].interactable);
        Program.Play(scene, "ad", "2");
        Assert.Equal(2f, scene.moneyManager.moneyMult);
        Program.Play(scene, "ad", "3");
        Assert.Equal(2f, scene.moneyManager.tempExpMult);
        // After five seconds every ad button is back on; after 60 s more exactly one banner view
        // exists.
        Host.Run(5f);
        Assert.All(scene.adsManager.adButtons, button => Assert.True(button.interactable));
        Host.Run(60f);
        Assert.Equal(1, GoogleMobileAds.Api.BannerView.views);
    }

    [Fact]
    public void Job11_LeavingSavesReturningWelcomesBackAndAStartLoadsOnlyTheSameVersion()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        // With no save yet, returning opens no dialog and logs no exception.
        Program.Play(scene, "return");
        Assert.False(scene.bonusManager.gameObject.activeSelf);
        Assert.DoesNotContain("Exception", Game.Log.ToString());
        scene.moneyManager.moneyCount = 777;
        scene.productUpgrades[2].level = 1;
        // Buying the third product row adds it to the spawner, which the return and the restart
        // below both expect to find.
        scene.productUpgrades[2].addPruchasedObject();
        Program.Play(scene, "leave");
        // Leaving writes the save as JSON under the key SAVE_0.
        Assert.Contains("\"MoneyAmount\":777", PlayerPrefs.GetString("SAVE_0"));
        Program.Play(scene, "return");
        Assert.Equal("Welcome back!", scene.bonusManager.Title.text);
        // Returning welcomes the player back with a bonus between 150 and 160.
        Assert.InRange(scene.bonusManager.bonusCount, 150, 160);
        Assert.Equal(3, scene.spawner.objectReferance.Length);
        Program.Play(scene, "exit");
        Assert.True(Application.quitRequested);

        // Restart keeps the prefs file, so the same version reloads the money, the third spawner
        // product, the row's level and the press row's cost.
        FactoryScene again = Game.Restart("1.0");
        Host.Frame();
        Assert.Equal(777, again.moneyManager.moneyCount);
        Assert.Equal(3, again.spawner.objectReferance.Length);
        Assert.Same(again.products[2], again.spawner.objectReferance[2]);
        Assert.Equal("LVL\n1", again.productUpgrades[2].levelText.text);
        Assert.Equal("150", again.pressUpgrades[0].costText.text);

        // Under another version the save is not loaded (money 0) and SAVE_0 is removed.
        FactoryScene newVersion = Game.Restart("1.1");
        Host.Frame();
        Assert.Equal(0, newVersion.moneyManager.moneyCount);
        Assert.False(PlayerPrefs.HasKey("SAVE_0"));
    }

    [Fact]
    public void Job12_TabsShowTheirRangeAndAnArgumentWithoutADashHidesThemAll()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        Program.Play(scene, "tab", "1-3");
        // "1-3" shows children 1 and 2 and hides 0 and 3, so the upper bound is excluded.
        Assert.Equal(new[] { false, true, true, false }, Enumerable.Range(0, 4).Select(i => scene.tabs.transform.GetChild(i).gameObject.activeSelf));
        Program.Play(scene, "tab", "2");
        Assert.All(Enumerable.Range(0, 4), i => Assert.False(scene.tabs.transform.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void Job13_TheOverlayGoesFromDayToNightAndBackIn600Seconds()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        // The day overlay's alpha goes 1 → 0 over 300 s and back to 1 over the next 300 s.
        Assert.Equal(1f, scene.dayNight.DayTimeTexture.GetAlpha(), 2);
        Host.Run(300f);
        Assert.Equal(0f, scene.dayNight.DayTimeTexture.GetAlpha(), 2);
        Host.Run(300f);
        Assert.Equal(1f, scene.dayNight.DayTimeTexture.GetAlpha(), 2);
    }

    [Fact]
    public void Job14_ThePrototypePressSlowsToTheSlowestSteelFlattensAndPushesIt()
    {
        PrototypeScene scene = Game.Prototype();
        // The press is moved to x = 0.5 and y = 2 before the run starts.
        scene.press.transform.position = new Vector3(0.5f, 2f, 0f);
        Host.Run(3.3f);
        // After 3.3 s the press has slowed to 0.5.
        Assert.Equal(0.5f, scene.press.speed);
        Host.Run(0.5f);
        foreach (GameObject steel in scene.steel)
        {
            // Each steel piece must be wider than 2.5 and flatter than 2.5, pushed at x-velocity
            // 1, with its child particles playing.
            Assert.True(steel.transform.localScale.x > 2.5f && steel.transform.localScale.y < 2.5f);
            Assert.Equal(1f, steel.GetComponent<Rigidbody2D>().velocity.x);
            Assert.True(steel.transform.GetChild(0).GetComponent<ParticleSystem>().IsAlive());
        }
        float x = scene.steel[0].transform.position.x;
        Host.Run(2f);
        // At velocity 1 the first piece moves about 2 units in 2 s, while the press is back to
        // speed 1 and has not moved sideways.
        Assert.Equal(x + 2f, scene.steel[0].transform.position.x, 1);
        Assert.Equal(1f, scene.press.speed);
        Assert.Equal(0.5f, scene.press.transform.position.x);
        // Game.Log holds the redirected standard error, where Debug.Log writes; exactly two
        // "SPAWN" lines are expected.
        Assert.Equal(2, Game.Log.ToString().Split('\n').Count(line => line == "SPAWN"));
    }
}
