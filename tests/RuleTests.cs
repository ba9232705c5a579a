/*
 * Checks the branches the jobs rely on, each on a factory scene built with no save: number
 * shortening, the exp multipliers, the level bar cap, the ad results for each viewer outcome and
 * provider, loading under another version, the soft and hard product paths, and the bonus timeout.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules and branches the jobs rest on, played on the example's factory scene.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ShortNumberFormatsKeepShortNumbersAndShortenLongOnes()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        MoneyManager money = scene.moneyManager;
        money.moneyCount = 999;
        Host.Run(1f);
        // 999 stays a plain three-digit number. 2000500 becomes "2.00m", and three seconds let the
        // counter reach it.
        Assert.Matches("^[0-9]{3}$", money.UI_Money_Num.text);
        money.moneyCount = 2000500;
        Host.Run(3f);
        Assert.Equal("2.00m", money.UI_Money_Num.text);

        // The dialog's money text uses the same short format.
        scene.bonusManager.showDialog("BONUS!", string.Empty, 999);
        Assert.Equal("999", scene.bonusManager.moneyText.text);
        scene.bonusManager.showDialog("BONUS!", string.Empty, 2000000);
        Assert.Equal("2.00m", scene.bonusManager.moneyText.text);

        scene.bonusManager.addBonus(500, 1f);
        // The text shows amount times multiplier: 25000 × 2 = 50000 appears as "+50.0k".
        scene.bonusManager.addBonus(25000, 2f);
        Host.Frame();
        string[] texts = Object.FindObjectsOfType<SplashText>().Select(text => text.GetComponent<Text>().text).ToArray();
        Assert.Contains("+500", texts);
        Assert.Contains("+50.0k", texts);
    }

    [Fact]
    public void ExperienceIsMultipliedAndTheLevelBarStopsAtFull()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        MoneyManager money = scene.moneyManager;
        money.expMult = 1.5f;
        money.tempExpMult = 2f;
        // Both multipliers apply: 10 × 1.5 × 2 = 30, still short of a level.
        money.addExp(10);
        Assert.Equal(30, money.exp);
        Assert.False(money.LevelUpButt.interactable);
        // 1000 × 3 more gives 3030, past nextLevel; the bar must stop at full scale, never above
        // 1.
        money.addExp(1000);
        Host.Run(2f);
        Assert.True(money.LevelUpButt.interactable);
        Assert.InRange(money.levelBar.transform.localScale.x, 0.99f, 1f);
    }

    [Fact]
    public void UnityAdsPayFourTimesWhenFinishedAndOnceWhenSkippedOrFailed()
    {
        // Each viewer outcome gets a fresh scene, so prizes and button states don't carry over.
        foreach ((string viewer, int times) in new[] { ("watch", 4), ("skip", 1), ("fail", 1) })
        {
            FactoryScene scene = Game.Factory();
            Host.Frame();
            long prize = Game.OpenPrize(scene);
            // Button 3 is turned off first; only a skipped or failed ad turns it back on, while a
            // watched one leaves it off.
            scene.adsManager.adButtons[3].interactable = false;
            Program.Play(scene, "ad", "0", viewer);
            Assert.Equal(1, Game.TextsPaying(times * prize));
            Assert.Equal(viewer != "watch", scene.adsManager.adButtons[3].interactable);
        }
        FactoryScene skipped = Game.Factory();
        Host.Frame();
        // A skipped money-doubling ad leaves moneyMult at 1.
        Program.Play(skipped, "ad", "2", "skip");
        Assert.Equal(1f, skipped.moneyManager.moneyMult);
    }

    [Fact]
    public void GoogleWhenUnityHasNoVideoIronSourceOnProviderTwoAndItsClosingAdsEachGrantOnce()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        AdmobManager ads = scene.adsManager;
        // Ad 1 is played first; ad 0 must still pay four times afterwards.
        Program.Play(scene, "ad", "1");
        long prize = Game.OpenPrize(scene);
        Program.Play(scene, "ad", "0");
        Assert.Equal(1, Game.TextsPaying(4 * prize));
        ads.adProvider = 2;
        prize = Game.OpenPrize(scene);
        Program.Play(scene, "ad", "0");
        Assert.Equal(1, Game.TextsPaying(4 * prize));
        // Provider 2 still pays four times, and adProvider is 0 again afterwards.
        Assert.Equal(0, ads.adProvider);
        int bonuses = Object.FindObjectsOfType<ParticlesAttractToPoint>().Length;
        // The interstitial and the offerwall each add exactly one particle effect.
        ads.showIronInterstitial(0);
        Host.Frame();
        Assert.Equal(bonuses + 1, Object.FindObjectsOfType<ParticlesAttractToPoint>().Length);
        ads.showIronOfferwall(0);
        Host.Frame();
        Assert.Equal(bonuses + 2, Object.FindObjectsOfType<ParticlesAttractToPoint>().Length);
    }

    [Fact]
    public void ALoadUnderAnotherVersionBringsBoughtRowsBackAtLevelOneAndResetsTheSpawner()
    {
        FactoryScene scene = Game.Factory();
        Host.Frame();
        scene.productUpgrades[0].level = 3;
        Program.Play(scene, "leave");
        Application.version = "2.0";
        // A save from another version brings the bought row back at level 1, rescales the spawner
        // to x = 6 and stores the new version.
        Program.Play(scene, "return");
        Assert.Equal(1, scene.productUpgrades[0].level);
        Assert.Equal(6f, scene.spawner.transform.localScale.x);
        Assert.Equal("2.0", PlayerPrefs.GetString("Version"));
    }

    [Fact]
    public void SoftProductsStopTheBeltShakeAndBlastWhileHardOnesRideOnSmashed()
    {
        FactoryScene scene = Game.Factory();
        // Only the Bolt is spawned. Once crushed it lets the press rise, takes the SmashedTexture
        // sprite, flattens to y = 0.8 and keeps riding.
        scene.spawner.objectReferance = new[] { scene.products[1] };
        ProductBehaviour bolt = Game.RunUntilCrushed();
        Assert.False(scene.conveyorPress.isPressing);
        Assert.Same(scene.products[1].GetComponent<ProductBehaviour>().SmashedTexture, bolt.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(0.8f, bolt.transform.localScale.y);
        float x = bolt.transform.position.x;
        Host.Frame();
        Assert.True(bolt.transform.position.x > x);

        scene = Game.Factory();
        // A Tomato set to destroyOnSmash keeps the press down and shakes the camera away from (0,
        // 0, -10).
        scene.products[0].GetComponent<ProductBehaviour>().destroyOnSmash = true;
        scene.spawner.objectReferance = new[] { scene.products[0] };
        ProductBehaviour tomato = Game.RunUntilCrushed();
        Assert.True(scene.conveyorPress.isPressing);
        Host.Run(0.15f);
        Assert.NotEqual(new Vector3(0f, 0f, -10f), scene.camera.transform.position);
        // Its explosion collider is detached and enabled, and the tomato flattens to y = 0.01.
        Assert.Null(tomato.explosionCollider.transform.parent);
        Assert.True(tomato.explosionCollider.GetComponent<CircleCollider2D>().enabled);
        Assert.Equal(0.01f, tomato.transform.localScale.y);
        // A fresh shake followed by one second must still end with the camera back at rest.
        scene.camera.GetComponent<ShakePosition>().shake();
        Host.Run(1f);
        Assert.Equal(new Vector3(0f, 0f, -10f), scene.camera.transform.position);
    }

    [Fact]
    public void AnUnclaimedBonusSlidesOutWhenItsTimeIsUp()
    {
        FactoryScene scene = Game.Factory();
        Host.Run(scene.moneyManager.bonusdelay + 0.5f);
        Assert.True(scene.bonusSpawn.gameObject.activeSelf);
        // A bonus left unclaimed for maxDelay slides out and hides.
        Host.Run(scene.bonusSpawn.maxDelay);
        Assert.False(scene.bonusSpawn.gameObject.activeSelf);
    }
}
