/*
 * Saves and restores game state as one JSON string under the PlayerPrefs key SAVE_0. save copies
 * fields from the money manager, the press, the press position, the spawner and its prefabs, and
 * the children of two upgrade containers into a SaveSlot and serializes it. load reverses this,
 * indexing the saved arrays by the counts present at load time. Start deletes the save when the
 * stored Version differs from the app version, and otherwise loads it. Losing focus, pausing and
 * exitGame all save; regaining focus loads and shows a welcome-back bonus scaled by the time away.
 */
using UnityEngine;
using System;

public class SaveManager : MonoBehaviour
{
    public MoneyManager MoneyMan;
    public ConveyorPress pressRef;
    public ProductSpawner ProductSpawn;

    public GameObject ProductsUpgradeContainer;
    public GameObject PressUpgradeContainer;

    public PressMovement PressPosition;
    public BonusManager bonusMan;

    public DateTime dateTime;

    /// <summary>
    /// For Storing Save Slot data added to 
    /// PlayerPrefs as JSON-serialized strings
    /// </summary>
    public class SaveSlot
    {
        /// <summary>
        /// Seconds from getDateTimeDeltaInSeconds at save time; on focus regain the time away is
        /// measured from this value.
        /// </summary>
        public double DateInSeconds;
        public long MoneyAmount;
        public long nextLevelBonus;
        public int CorporationLevel;
        public long Expirience;
        public float ExpirienceMult;
        public float BonusDelay;
        public bool LevelUpInteractable;
        public bool BonusInteractable;
        /// <summary>
        /// The sum of every prefab's points at save time; load keeps it in overAllIncome to size
        /// the welcome-back bonus.
        /// </summary>
        public long statisticalIncome;

        /// <summary>
        /// The press object's whole localScale, written back unchanged by load.
        /// </summary>
        public Vector3 pressSize;
        public float conveyorSpeed;
        public float PressSpeed;
        public float SpeedBoostDuration;
        public float SpeedBoostMaxDuration;
        public float SpeedBoost;
        public float PressXPosition;

        /// <summary>
        /// Holds the spawner's x scale rather than a rate; load writes it back as that scale.
        /// </summary>
        public float SpawnFrequency;
        public int product_objectQueue;
        public long[] ProductPoinstForDestruction;
        public bool[] ProductPurchased;

        public long[] ProductUpgradeCost;
        public long[] ProductUpgradeIncome;
        public int[] ProductUpgradeLevel;

        /// <summary>
        /// Parallel arrays with one entry per press-upgrade child: the selected parameter index,
        /// plus the level and cost for that parameter only.
        /// </summary>
        public int[] parametr;
        public int[] UpgradeLevels;
        public long[] UpgradeCosts;
    }
    /// <summary>
    /// DateInSeconds from the most recent load, compared with the current time on focus regain.
    /// </summary>
    private double loadedTime;
    /// <summary>
    /// Total income restored by load and used to size the welcome-back bonus.
    /// </summary>
    private long overAllIncome;

    void Start()
    {
        // A save from another app version is deleted instead of loaded, and the new version is
        // recorded, so the game starts from the scene's values.
        if (PlayerPrefs.GetString("Version")!=Application.version)
        {
            PlayerPrefs.DeleteKey("SAVE_0");
            PlayerPrefs.SetString("Version", Application.version);
        }else if(PlayerPrefs.HasKey("SAVE_0"))
        {
            load();
        }
        // Stops the screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Debug.Log("Date Time: " + getDateTimeDeltaInSeconds());
        Debug.Log("Prefs Version : " + (PlayerPrefs.GetString("Version") == string.Empty));
    }

    public void save()
    {
        SaveSlot saveSlot = new SaveSlot();
        ///SaveSlot MoneyManger
        saveSlot.DateInSeconds = getDateTimeDeltaInSeconds();
        saveSlot.MoneyAmount = MoneyMan.moneyCount;
        saveSlot.nextLevelBonus = MoneyMan.nextLevel;
        saveSlot.CorporationLevel = MoneyMan.lvl;
        saveSlot.Expirience = MoneyMan.exp;
        saveSlot.ExpirienceMult = MoneyMan.expMult;
        saveSlot.BonusDelay = MoneyMan.bonusdelay;
        saveSlot.LevelUpInteractable = MoneyMan.LevelUpButt.interactable;
        // Records whether the bonus spawner object is active; load restores this with SetActive.
        saveSlot.BonusInteractable = MoneyMan.bonusSpawn.gameObject.active;
        saveSlot.statisticalIncome = ProductSpawn.getOverAllIncome();
        ///SaveSlot Press
        saveSlot.pressSize = pressRef.gameObject.transform.localScale;
        saveSlot.conveyorSpeed = pressRef.conveyorSpeed;
        saveSlot.PressSpeed = pressRef.PressSpeed;
        saveSlot.SpeedBoostDuration = pressRef.SpeedBoostDuration;
        saveSlot.SpeedBoostMaxDuration = pressRef.SpeedBoostMaxDuration;
        saveSlot.SpeedBoost = pressRef.SpeedBoost;
        saveSlot.PressXPosition = PressPosition.transform.position.x;
        ///SaveSlot ProductSpawner
        saveSlot.SpawnFrequency = ProductSpawn.transform.localScale.x;
        saveSlot.product_objectQueue = ProductSpawn.objectQueue;
        ///Save product statistical income
        saveSlot.ProductPoinstForDestruction = new long[ProductSpawn.objectReferance.Length];
        saveSlot.ProductPurchased = new bool[ProductSpawn.objectReferance.Length];
        for (int i = 0; i < ProductSpawn.objectReferance.Length; i++)
        {
            saveSlot.ProductPoinstForDestruction[i] = ProductSpawn.objectReferance[i].GetComponent<ProductBehaviour>().PoinstForDestruction;
            saveSlot.ProductPurchased[i] = ProductSpawn.objectReferance[i].GetComponent<ProductBehaviour>().purchased;
        }
        ///Products Upgrade Data
        saveSlot.ProductUpgradeCost = new long[ProductsUpgradeContainer.transform.childCount];
        saveSlot.ProductUpgradeIncome = new long[ProductsUpgradeContainer.transform.childCount];
        saveSlot.ProductUpgradeLevel = new int[ProductsUpgradeContainer.transform.childCount];
        for (int i = 0; i < ProductsUpgradeContainer.transform.childCount; i++)
        {
            saveSlot.ProductUpgradeCost[i] = ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().cost;
            saveSlot.ProductUpgradeIncome[i] = ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().income;
            saveSlot.ProductUpgradeLevel[i] = ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().level;
        }
        ///Press Upgrade Data
        saveSlot.parametr = new int[PressUpgradeContainer.transform.childCount];
        saveSlot.UpgradeLevels = new int[PressUpgradeContainer.transform.childCount];
        saveSlot.UpgradeCosts = new long[PressUpgradeContainer.transform.childCount];
        for (int i = 0; i < PressUpgradeContainer.transform.childCount; i++)
        {
            saveSlot.parametr[i] = PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().SelectedParametr;
            // Only the selected parameter's level and cost are kept; the entries for the other
            // parameters are not saved.
            saveSlot.UpgradeLevels[i] = PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().UpgradeLevels[saveSlot.parametr[i]];
            saveSlot.UpgradeCosts[i] = PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().UpgradeCost[saveSlot.parametr[i]];
        }
        // JsonUtility serializes SaveSlot's public fields, including the arrays and the Vector3.
        PlayerPrefs.SetString("SAVE_0", JsonUtility.ToJson(saveSlot));
        Debug.Log("Saved Json: " + JsonUtility.ToJson(saveSlot));
        Debug.Log("Over All Income: " + ProductSpawn.getOverAllIncome());
    }

    public void load()
    {
        // Both callers check HasKey("SAVE_0") before calling this.
        SaveSlot data = JsonUtility.FromJson<SaveSlot>(PlayerPrefs.GetString("SAVE_0"));
        loadedTime = data.DateInSeconds;
        ///data MoneyMan
        MoneyMan.moneyCount = data.MoneyAmount;
        MoneyMan.nextLevel = data.nextLevelBonus;
        MoneyMan.lvl = data.CorporationLevel;
        MoneyMan.exp = data.Expirience;
        MoneyMan.expMult = data.ExpirienceMult;
        MoneyMan.bonusdelay = data.BonusDelay;
        MoneyMan.LevelUpButt.interactable = data.LevelUpInteractable;
        MoneyMan.bonusSpawn.gameObject.SetActive(data.BonusInteractable);
        overAllIncome = data.statisticalIncome;
        ///data Press
        pressRef.gameObject.transform.localScale = data.pressSize;
        pressRef.conveyorSpeed = data.conveyorSpeed;
        pressRef.PressSpeed = data.PressSpeed;
        pressRef.SpeedBoostDuration = data.SpeedBoostDuration;
        pressRef.SpeedBoostMaxDuration = data.SpeedBoostMaxDuration;
        pressRef.SpeedBoost = data.SpeedBoost;
        // setPosition writes the saved x to every press part with no clamping.
        PressPosition.setPosition(data.PressXPosition);
        ///data Upgrade
        for (int i = 0; i < ProductsUpgradeContainer.transform.childCount; i++)
        {
            // With a matching version, cost, income and level are restored; otherwise only a saved
            // level above zero is kept, reset to 1. addPruchasedObject and updateTexts run in both
            // cases.
            if (PlayerPrefs.GetString("Version") == Application.version)
            {
                ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().cost = data.ProductUpgradeCost[i];
                ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().income = data.ProductUpgradeIncome[i];
                ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().level = data.ProductUpgradeLevel[i];
                ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().addPruchasedObject();
                ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().updateTexts();
            }
            else
            {
                if (data.ProductUpgradeLevel[i] > 0)
                {
                    ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().level = 1;
                }
                ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().addPruchasedObject();
                ProductsUpgradeContainer.transform.GetChild(i).GetComponent<Upgrade>().updateTexts();
            }
        }
        ///data ProductSpawner
        if (PlayerPrefs.GetString("Version") != Application.version)
        {
            // On a version change the spawner's x scale resets to 6 instead of the saved value,
            // and the current version is stored.
            ProductSpawn.transform.localScale = new Vector3(6f,1f,1f);
            PlayerPrefs.SetString("Version", Application.version);
        }
        else
        {
            ProductSpawn.transform.localScale = new Vector3(data.SpawnFrequency, 1f, 1f);
        }
        ProductSpawn.objectQueue = data.product_objectQueue;
        for (int i = 0; i < ProductSpawn.objectReferance.Length; i++)
        {
            Debug.Log("Loading Destruction Points in Object Num: " + i + ", out of" + ProductSpawn.objectReferance.Length);
            if (PlayerPrefs.GetString("Version") == Application.version)
            {
                // Points are restored only when the version matches, while purchased flags are
                // always restored.
                ProductSpawn.objectReferance[i].GetComponent<ProductBehaviour>().PoinstForDestruction = data.ProductPoinstForDestruction[i];
            }
            ProductSpawn.objectReferance[i].GetComponent<ProductBehaviour>().purchased = data.ProductPurchased[i];
        }
        ///data Press Upgrade
        for (int i = 0; i < PressUpgradeContainer.transform.childCount; i++)
        {
            if (PlayerPrefs.GetString("Version") != Application.version)
            {
                // On a version change, child 0 keeps its saved parameter at level 1 with its cost
                // unchanged, and the other children get their saved level and cost.
                if (i > 0)
                {
                    PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().SelectedParametr = data.parametr[i];
                    PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().UpgradeLevels[data.parametr[i]] = data.UpgradeLevels[i];
                    PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().UpgradeCost[data.parametr[i]] = data.UpgradeCosts[i];
                    PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().UpdateText();
                }
                else
                {
                    PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().SelectedParametr = data.parametr[i];
                    PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().UpgradeLevels[data.parametr[i]] = 1;
                    PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().UpdateText();
                }
            }
            else
            {
                PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().SelectedParametr = data.parametr[i];
                PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().UpgradeLevels[data.parametr[i]] = data.UpgradeLevels[i];
                PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().UpgradeCost[data.parametr[i]] = data.UpgradeCosts[i];
                PressUpgradeContainer.transform.GetChild(i).GetComponent<UpgradePress>().UpdateText();
            }
        }
    }
    /// <summary>
    /// return current time as seconds counted from the start of year 1, in UTC
    /// </summary>
    /// <returns>time in sec</returns>
    public double getDateTimeDeltaInSeconds()
    {
        // Keeps increasing across month and year ends and daylight-saving changes, and a double
        // keeps it exact to the second.
        DateTime instanceTime = DateTime.UtcNow;
        return instanceTime.Ticks / (double)TimeSpan.TicksPerSecond;
    }
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {   //back
            // A first launch, or a start that deleted an old version's save, has no save to come
            // back from.
            if (!PlayerPrefs.HasKey("SAVE_0"))
            {
                return;
            }
            load();
            // The multiplier grows by 1 for every 30 seconds away, so 300 seconds gives 11.
            float timeMult = (float)(getDateTimeDeltaInSeconds() - loadedTime)/30f+1;
            long bonusMoney = 0;
            // The bonus is half the saved total income, with a floor of 150.
            if (150 > overAllIncome / 2)
            {
                bonusMoney = 150;
            }
            else
            {
                bonusMoney = overAllIncome / 2;
            }
            bonusMan.gameObject.SetActive(true);
            // The multiplier is applied to two decimal places in integer arithmetic; with income
            // 1000 and 300 seconds away, 500 × 1100 / 100 = 5500.
            bonusMan.showDialog("Welcome back!", "Here is your money\nWe Glad you are back!", bonusMoney * (long)(timeMult * 100) / 100);
            Debug.Log("Mult Since Last Visit: " + timeMult +", Statistical Income: " +overAllIncome);
        }
        else
        {   //exit
            // Losing focus saves, so the next regain starts from a fresh timestamp and fresh
            // totals.
            save();
        }
    }
    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            // Pausing saves as well, which covers the app being sent to the background.
            save();
        }
    }

    public void exitGame()
    {
        // Saves before Quit so the current state is written before the app exits.
        save();
        Application.Quit();
    }

}
