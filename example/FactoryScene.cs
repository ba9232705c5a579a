/*
 * Builds the factory game as a tree of game objects in code and returns a FactoryScene that keeps
 * the references Program reads. Make, Ui and Label create parented objects. Product sets up a
 * ProductBehaviour template, and each product shares one splash effect, splasher and splash text.
 * Build creates the objects in this order: the camera, the managers, the press, the belt, the
 * canvas, the inactive templates, the spawner, the bonus UI and the upgrade tabs. It then assigns
 * the managers' cross-references. All of this happens inside Build, before Program runs its first
 * Host.Frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The factory scene, built in code from the game's own classes as the Unity scene would hold it:
/// a plain object tree with blank art. Templates wait under the inactive "Templates" object.
/// </summary>
public class FactoryScene
{
    /// <summary>
    /// References into the built tree, filled by Build. Program's Play, Drag and State read them
    /// instead of searching the scene.
    /// </summary>
    public Camera camera;
    public PressMovement pressMovement;
    public ConveyorPress conveyorPress;
    public ExtenderAnimation extender;
    /// <summary>
    /// The same array is handed to PressMovement.gears and is paired by index with gearsSpeeds.
    /// </summary>
    public GameObject[] gears;
    public GameObject belt;
    public GameObject[] wheels;
    public SpeedUpClock speedClock;
    public ProductSpawner spawner;
    public MoneyManager moneyManager;
    public BonusManager bonusManager;
    public BonusSpawn bonusSpawn;
    public AdmobManager adsManager;
    public SaveManager saveManager;
    public ScriptsUI scriptsUI;
    public DayNightEffect dayNight;
    public GameObject tabs;
    /// <summary>
    /// Three rows whose index matches products; pressUpgrades holds two rows.
    /// </summary>
    public Upgrade[] productUpgrades;
    public UpgradePress[] pressUpgrades;
    /// <summary>
    /// The three product templates in the order Tomato, Bolt, Crate. The upgrade loop reads
    /// products[i] for row i.
    /// </summary>
    public GameObject[] products;

    /// <summary>
    /// Creates the object with all given components and parents it. It then resets local scale to
    /// one and sets the local position with z 0. With a null parent the object sits at the root, so
    /// the position is its world position. Callers that need another scale set it after this call.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
    {
        GameObject made = new GameObject(name, components);
        made.transform.parent = parent;
        made.transform.localScale = Vector3.one;
        made.transform.localPosition = new Vector3(x, y, 0f);
        return made;
    }

    /// <summary>
    /// Prepends RectTransform to the component list. For example, Ui(name, p, 0, 0, typeof(Text))
    /// creates the object with RectTransform first and Text second.
    /// </summary>
    static GameObject Ui(string name, Transform parent, float x, float y, params Type[] components)
    {
        Type[] withRect = new Type[components.Length + 1];
        withRect[0] = typeof(RectTransform);
        components.CopyTo(withRect, 1);
        return Make(name, parent, x, y, withRect);
    }

    /// <summary>
    /// A Text UI object placed at its parent's origin, with its text set.
    /// </summary>
    static Text Label(string name, Transform parent, string text)
    {
        Text label = Ui(name, parent, 0f, 0f, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Builds one product template under templates. It gets a rigidbody, a box collider, a
    /// ProductBehaviour and a child "Sprite" with a blank sprite. The colors passed last become
    /// SplashColor. The destroyed scale is fixed at 0.8 by 0.25 for every product.
    /// </summary>
    static ProductBehaviour Product(string name, Transform templates, float resistance, long points, bool purchased, FactoryScene scene,
        ParticleSystem splashEffect, SplashFx splasher, SplashText splashText, params Color[] colors)
    {
        GameObject product = Make(name, templates, 0f, 0f, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(ProductBehaviour));
        // Overrides the unit scale that Make just set, so each template is 0.8 by 0.8.
        product.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        Make("Sprite", product.transform, 0f, 0f, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite();
        ProductBehaviour behaviour = product.GetComponent<ProductBehaviour>();
        behaviour.PressResistance = resistance;
        behaviour.PoinstForDestruction = points;
        behaviour.purchased = purchased;
        behaviour.moneyMan = scene.moneyManager;
        behaviour.SplashEffect = splashEffect;
        behaviour.RandomSplasher = splasher;
        behaviour.sx = splashText;
        behaviour.SplashColor = colors;
        behaviour.DestoryTargetScale = new Vector3(0.8f, 0.25f, 1f);
        return behaviour;
    }

    public static FactoryScene Build()
    {
        FactoryScene scene = new FactoryScene();
        // Tagged MainCamera so Camera.main finds it. At z -10 it sits behind the z 0 scene. Drag
        // uses this camera's position and orthographicSize to turn world units into pixels.
        GameObject cameraObject = Make("Main Camera", null, 0f, 0f, typeof(Camera), typeof(ShakePosition));
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        scene.camera = cameraObject.GetComponent<Camera>();

        // Start runs in creation order: the save loads before MoneyManager shows the level.
        scene.saveManager = Make("SaveManager", null, 0f, 0f, typeof(SaveManager)).GetComponent<SaveManager>();
        // Made right after SaveManager, so the order comment above holds for it.
        scene.moneyManager = Make("MoneyManager", null, 0f, 0f, typeof(MoneyManager)).GetComponent<MoneyManager>();
        scene.adsManager = Make("AdmobManager", null, 0f, 0f, typeof(AdmobManager)).GetComponent<AdmobManager>();

        // The press: its head crushes what passes under it; the extender and gears move with it.
        GameObject press = Make("Press", null, 0f, 1.6f, typeof(PressMovement));
        // The head is a child 0.5 below the press at y 1.6, so it sits at world y 1.1. Its box
        // collider scales with the object to 2 by 0.4 units.
        GameObject head = Make("PressHead", press.transform, 0f, -0.5f, typeof(BoxCollider2D), typeof(ConveyorPress));
        head.tag = "Press";
        head.transform.localScale = new Vector3(2f, 0.4f, 1f);
        scene.conveyorPress = head.GetComponent<ConveyorPress>();
        // The extender is a root object, not a child of the press. It reaches the press only
        // through Slave and through PressParts below.
        GameObject extender = Make("Extender", null, 0f, 4.5f, typeof(ExtenderAnimation));
        scene.extender = extender.GetComponent<ExtenderAnimation>();
        scene.extender.Slave = press;
        // Two root gear objects placed on either side above the press.
        scene.gears = new[] { Make("Gear A", null, -1.2f, 2.5f), Make("Gear B", null, 1.2f, 2.5f) };
        scene.pressMovement = press.GetComponent<PressMovement>();
        // PressParts holds both the press and the extender.
        scene.pressMovement.PressParts = new[] { press, extender };
        scene.pressMovement.gears = scene.gears;
        // One speed per gear by index. The opposite signs give the two gears opposite values.
        scene.pressMovement.gearsSpeeds = new[] { 20f, -20f };
        // A plain Renderer, which carries a material with mainTextureOffset.
        scene.belt = Make("Belt", null, 0f, -2.2f, typeof(Renderer));
        scene.wheels = new[] { Make("Wheel L", null, -3f, -2.2f), Make("Wheel R", null, 3f, -2.2f) };

        // The canvas.
        Transform canvas = Ui("Canvas", null, 0f, 0f).transform;
        GameObject moneyPanel = Ui("MoneyPanel", canvas, 22f, 835f);
        Text moneyLabel = Label("UI_Money_Num", moneyPanel.transform, "0");
        // The newline matters: State replaces it with a space and prints "LVL 1".
        Text levelLabel = Label("LevelLabel", canvas, "LVL\n1");
        Image levelBar = Ui("LevelBar", canvas, -300f, 835f, typeof(Image)).GetComponent<Image>();
        Button levelUpButton = Ui("LevelUpButton", canvas, 189f, -19f, typeof(Button)).GetComponent<Button>();
        // Starts off. Program's levelup command refuses while Clickable sees it off.
        levelUpButton.interactable = false;
        GameObject boostBar = Ui("x2 Boost Bar", canvas, 0f, 700f);
        GameObject revenueBar = Ui("x2 Revenue Bar", canvas, 0f, 650f);
        GameObject experienceBar = Ui("x2 Experience Bar", canvas, 0f, 600f);
        // The three x2 bars start hidden; their buttons below stay active.
        foreach (GameObject bar in new[] { boostBar, revenueBar, experienceBar })
        {
            bar.SetActive(false);
        }
        Button boostButton = Ui("x2 Boost Button", canvas, -200f, -700f, typeof(Button)).GetComponent<Button>();
        Button revenueButton = Ui("x2 Revenue Button", canvas, 0f, -700f, typeof(Button)).GetComponent<Button>();
        Button experienceButton = Ui("x2 Experience Button", canvas, 200f, -700f, typeof(Button)).GetComponent<Button>();
        // The clock gets two child objects, Fill with an Image and Arrow without one.
        GameObject clock = Ui("SpeedUpClock", canvas, 300f, -500f, typeof(SpeedUpClock));
        Ui("Fill", clock.transform, 0f, 0f, typeof(Image));
        Ui("Arrow", clock.transform, 0f, 0f);
        scene.speedClock = clock.GetComponent<SpeedUpClock>();

        // Templates wait under an inactive parent.
        Transform templates = Make("Templates", null, 0f, -20f).transform;
        // Turning the parent off leaves every template below it inactive in the hierarchy, while
        // each template's own active flag stays on.
        templates.gameObject.SetActive(false);
        ParticleSystem splashEffect = Make("SplashEffect", templates, 0f, 0f, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // main is a public field of a struct type here, so setting maxParticles through it sticks.
        // Each Play then emits 12 particles.
        splashEffect.main.maxParticles = 12;
        SplashFx splasher = Make("Splash", templates, 0f, 0f, typeof(SpriteRenderer), typeof(SplashFx)).GetComponent<SplashFx>();
        splasher.sprites = new[] { new Sprite(), new Sprite() };
        SplashText splashText = Ui("SplashText", templates, 0f, 0f, typeof(Text), typeof(SplashText)).GetComponent<SplashText>();
        GameObject moneyParticles = Make("MoneyParticles", templates, 0f, 0f, typeof(ParticleSystem), typeof(ParticlesAttractToPoint));
        moneyParticles.GetComponent<ParticleSystem>().main.maxParticles = 30;
        // The particles of this template carry the world point (-1.5, 4.5, 0) in AttractToPoint.
        moneyParticles.GetComponent<ParticlesAttractToPoint>().AttractToPoint = new Vector3(-1.5f, 4.5f, 0f);

        // A soft product with a blast collider, a hard one, and one more that is not bought yet.
        ProductBehaviour tomato = Product("Tomato", templates, 0.3f, 30, true, scene, splashEffect, splasher, splashText, new Color(1f, 0f, 0f), new Color(0.6f, 0f, 0f));
        // A disabled circle collider at one tenth scale under the tomato, handed to the product as
        // its explosion collider.
        GameObject blast = Make("Blast", tomato.transform, 0f, 0f, typeof(CircleCollider2D));
        blast.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        blast.GetComponent<CircleCollider2D>().enabled = false;
        tomato.explosionCollider = blast;
        // Bolt: resistance 1.5, 50 points, one grey splash color and a smashed sprite.
        ProductBehaviour bolt = Product("Bolt", templates, 1.5f, 50, true, scene, splashEffect, splasher, splashText, new Color(0.5f, 0.5f, 0.5f));
        bolt.SmashedTexture = new Sprite();
        // Crate: resistance 0.6, 80 points, not purchased yet.
        ProductBehaviour crate = Product("Crate", templates, 0.6f, 80, false, scene, splashEffect, splasher, splashText, new Color(0.6f, 0.4f, 0.2f));
        scene.products = new[] { tomato.gameObject, bolt.gameObject, crate.gameObject };

        // A trigger 2 by 1 units at the left end of the belt line, y -1.6.
        GameObject spawner = Make("Spawner", null, -4f, -1.6f, typeof(BoxCollider2D), typeof(ProductSpawner));
        spawner.transform.localScale = new Vector3(2f, 1f, 1f);
        spawner.GetComponent<BoxCollider2D>().isTrigger = true;
        scene.spawner = spawner.GetComponent<ProductSpawner>();
        // Only the purchased Tomato and Bolt start in the spawn list. Crate joins through
        // Upgrade.addPruchasedObject once its row level rises above 0.
        scene.spawner.objectReferance = new[] { tomato.gameObject, bolt.gameObject };
        scene.spawner.ConveyorPressRef = scene.conveyorPress;
        // A trigger at the right end of the same line, at x 4.5. No field keeps it.
        Make("destroyer", null, 4.5f, -1.6f, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().isTrigger = true;

        // The timed bonus panel and the bonus dialog.
        GameObject bonusPanel = Ui("BonusPanel", canvas, 224.2f, -261.1f, typeof(BonusSpawn));
        // The panel's bar, two icons and two labels are wired before the panel is hidden.
        scene.bonusSpawn = bonusPanel.GetComponent<BonusSpawn>();
        scene.bonusSpawn.HighLightenBar = Ui("Bar", bonusPanel.transform, 0f, 0f, typeof(Image)).GetComponent<Image>();
        scene.bonusSpawn.Icon = new[] { Ui("Icon A", bonusPanel.transform, 0f, 0f, typeof(Image)).GetComponent<Image>(), Ui("Icon B", bonusPanel.transform, 0f, 0f, typeof(Image)).GetComponent<Image>() };
        scene.bonusSpawn.ColorFadeText = new[] { Label("Text A", bonusPanel.transform, "BONUS"), Label("Text B", bonusPanel.transform, "TAP!") };
        scene.bonusSpawn.FirstColor = new Color(1f, 1f, 1f);
        // The two colors used for the panel's fade, white and an orange-yellow.
        scene.bonusSpawn.SecondColor = new Color(1f, 0.76f, 0.19f);
        // Hidden at start. Program's bonus command refuses while it is inactive.
        bonusPanel.SetActive(false);
        // The dialog's three labels start empty. The x4 button inside it becomes ad slot 0.
        GameObject dialog = Ui("BonusDialog", canvas, 0f, 0f, typeof(BonusManager));
        scene.bonusManager = dialog.GetComponent<BonusManager>();
        scene.bonusManager.Title = Label("Title", dialog.transform, string.Empty);
        scene.bonusManager.Description = Label("Description", dialog.transform, string.Empty);
        scene.bonusManager.moneyText = Label("Prize", dialog.transform, string.Empty);
        Button x4Button = Ui("x4 Button", dialog.transform, 0f, -300f, typeof(Button)).GetComponent<Button>();
        Ui("Collect Button", dialog.transform, 0f, -450f, typeof(Button));
        scene.bonusManager.moneyMan = scene.moneyManager;
        scene.bonusManager.spawnMoney = moneyParticles.GetComponent<ParticleSystem>();
        scene.bonusManager.adsMan = scene.adsManager;
        // The splash text template and the money panel are also given to the dialog.
        scene.bonusManager.MoneyText = splashText;
        scene.bonusManager.splashParent = moneyPanel;
        // Closed at start. Program's collect command refuses while it is inactive.
        dialog.SetActive(false);
        scene.bonusSpawn.bonusman = scene.bonusManager;

        // Tabs, with the upgrade rows inside.
        scene.tabs = Ui("Tabs", canvas, 0f, -300f);
        // Four tabs, only tab 0 active. State lists the indexes of the active tabs.
        for (int i = 0; i < 4; i++)
        {
            Ui("Tab " + i, scene.tabs.transform, 0f, 0f).SetActive(i == 0);
        }
        // Product rows go under tab 1 and press rows under tab 2. This needs the four tabs made
        // above.
        GameObject productRows = Ui("ProductsUpgradeContainer", scene.tabs.transform.GetChild(1), 0f, 0f);
        scene.productUpgrades = new Upgrade[3];
        for (int i = 0; i < 3; i++)
        {
            // Rows stack 120 units apart and are named after the product, such as "Upgrade
            // Tomato".
            Upgrade row = Ui("Upgrade " + scene.products[i].name, productRows.transform, 0f, -120f * i, typeof(Upgrade)).GetComponent<Upgrade>();
            row.productObject = scene.products[i];
            row.spawner = scene.spawner;
            // Level 1 matches an already purchased product and 0 an unbought one.
            // addPruchasedObject therefore neither re-adds Tomato and Bolt nor adds Crate until
            // its level rises.
            row.level = scene.products[i].GetComponent<ProductBehaviour>().purchased ? 1 : 0;
            // Costs come out as 100, 200 and 300. Income copies each product's points, so 30, 50
            // and 80.
            row.cost = 100 * (i + 1);
            row.income = scene.products[i].GetComponent<ProductBehaviour>().PoinstForDestruction;
            row.costText = Label("Cost", row.transform, string.Empty);
            row.incomeText = Label("Income", row.transform, string.Empty);
            row.levelText = Label("Level", row.transform, string.Empty);
            // Fills the labels now. For example, the Tomato row shows "100", "+30" and "LVL\n1".
            row.updateTexts();
            scene.productUpgrades[i] = row;
        }
        GameObject pressRows = Ui("PressUpgradeContainer", scene.tabs.transform.GetChild(2), 0f, 0f);
        scene.pressUpgrades = new UpgradePress[2];
        for (int i = 0; i < 2; i++)
        {
            UpgradePress row = Ui("UpgradePress " + i, pressRows.transform, 0f, -120f * i, typeof(UpgradePress)).GetComponent<UpgradePress>();
            // Two parameters per row, both at level 1, costing 150 and 300.
            row.UpgradeLevels = new[] { 1, 1 };
            row.UpgradeCost = new long[] { 150, 300 };
            row.levelText = Label("Level", row.transform, string.Empty);
            row.costText = Label("Cost", row.transform, string.Empty);
            // SelectedParametr is still 0, so each row shows "LVL\n1" and "150".
            row.UpdateText();
            scene.pressUpgrades[i] = row;
        }
        // A CanvasRenderer starting at alpha 1. DayNightEffect receives it below, and State prints
        // its alpha.
        GameObject overlay = Ui("DayNightOverlay", canvas, 0f, 0f, typeof(CanvasRenderer));

        // The managers, joined as their fields say.
        scene.conveyorPress.speedClock = scene.speedClock;
        scene.conveyorPress.Conveyor = scene.belt;
        scene.conveyorPress.Wheels = scene.wheels;
        scene.conveyorPress.adsMan = scene.adsManager;
        scene.conveyorPress.x2BoostBar = boostBar;
        scene.conveyorPress.x2BoostButton = boostButton;
        MoneyManager money = scene.moneyManager;
        money.UI_Money_Num = moneyLabel;
        money.UI_Level_Num = levelLabel;
        money.levelBar = levelBar;
        money.LevelUpButt = levelUpButton;
        money.bonusSpawn = scene.bonusSpawn;
        money.bonusMan = scene.bonusManager;
        money.x2revenueBar = revenueBar;
        money.x2ExpirienceBar = experienceBar;
        money.x2RevenueButton = revenueButton;
        money.x2ExpirienceButton = experienceButton;
        scene.adsManager.conveyorRef = scene.conveyorPress;
        scene.adsManager.moneyman = money;
        scene.adsManager.bonusman = scene.bonusManager;
        // The order sets the slot numbers that "ad N" uses: 0 is x4, 1 boost, 2 revenue, 3
        // experience.
        scene.adsManager.adButtons = new[] { x4Button, boostButton, revenueButton, experienceButton };
        SaveManager save = scene.saveManager;
        save.MoneyMan = money;
        save.pressRef = scene.conveyorPress;
        save.ProductSpawn = scene.spawner;
        // SaveManager gets the row containers, not the row arrays.
        save.ProductsUpgradeContainer = productRows;
        save.PressUpgradeContainer = pressRows;
        save.PressPosition = scene.pressMovement;
        save.bonusMan = scene.bonusManager;
        // ScriptsUI and DayNightEffect are the last objects made.
        scene.scriptsUI = Make("ScriptsUI", null, 0f, 0f, typeof(ScriptsUI)).GetComponent<ScriptsUI>();
        scene.scriptsUI.TabContainerRef = scene.tabs;
        scene.dayNight = Make("DayNightEffect", null, 0f, 0f, typeof(DayNightEffect)).GetComponent<DayNightEffect>();
        scene.dayNight.DayTimeTexture = overlay.GetComponent<CanvasRenderer>();
        return scene;
    }
}
