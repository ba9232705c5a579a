/*
 * Tracks money, experience and level, and keeps the UI in step. addExp scales incoming experience
 * by both multipliers and fills the level bar. When the bar fills, the level-up button becomes
 * interactable and slides in. levelUp opens the BonusManager dialog with nextLevel as its reward,
 * raises nextLevel by half and clears experience. Update animates the shown money toward
 * moneyCount and activates the BonusSpawn panel once, bonusdelay seconds in. Ad rewards double
 * moneyMult for 120 seconds or tempExpMult for 300 seconds through coroutines that restart on a
 * repeat reward.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MoneyManager : MonoBehaviour
{
    public float moneyMult = 1;
    public long moneyCount;
    /// <summary>
    /// The value currently drawn on screen; it lags behind moneyCount.
    /// </summary>
    private long moneyShown;
    public int lvl = 1;
    public long exp;
    public float expMult = 1f;
    public float tempExpMult = 1f;
    public long nextLevel = 1000;
    public Text UI_Money_Num;
    public Text UI_Level_Num;
    public Image levelBar;
    public Button LevelUpButt;
    Vector2 hidePos = new Vector2(189f, -19f);
    Vector2 shownPos = new Vector2(21.4f, -19f);
    float barLength;
    public BonusSpawn bonusSpawn;
    public BonusManager bonusMan;
    public float bonusdelay = 60f;
    public GameObject x2revenueBar;
    public GameObject x2ExpirienceBar;
    public Button x2RevenueButton;
    public Button x2ExpirienceButton;
    public long OverAllSpendMoney;
    Coroutine MoneyLerp;
    /// <summary>
    /// Counts down once. After it reaches 0 it stays 0, so this class activates the bonus panel
    /// only one time.
    /// </summary>
    float bonusIn;
    Coroutine revenue;
    Coroutine levelupMult;
    // Start is called before the first frame update
    void Start()
    {
        // The bonus panel comes out bonusdelay seconds into the game.
        bonusIn = bonusdelay;
        LevelUpButt.GetComponent<RectTransform>().anchoredPosition = hidePos;
        Debug.Log("Button Pos: " + LevelUpButt.GetComponent<RectTransform>().anchoredPosition);

        UI_Level_Num.text = "LVL\n" + lvl;
    }

    // Update is called once per frame
    void Update()
    {
        if(moneyShown != moneyCount){
            // While the values differ, the coroutine restarts every frame and runs its first step
            // immediately, so one step runs per frame until they match.
            if(MoneyLerp!= null){
             StopCoroutine(MoneyLerp);
             }

             MoneyLerp = StartCoroutine(lerpNumber());
        }
        // Eases the bar 10% of the way toward barLength each frame.
        levelBar.transform.localScale = Vector2.Lerp(levelBar.transform.localScale, new Vector2(barLength, 1), 0.1f);

        if (LevelUpButt.interactable == true)
        {

            LevelUpButt.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(LevelUpButt.GetComponent<RectTransform>().anchoredPosition, shownPos, 0.1f);
        }
        else
            LevelUpButt.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(LevelUpButt.GetComponent<RectTransform>().anchoredPosition, hidePos, 0.1f);

        if (bonusIn > 0)
        {
            bonusIn -= Time.deltaTime;
            if (bonusIn <= 0)
            {
                bonusIn = 0;
                bonusSpawn.gameObject.SetActive(true);
                // The bonus panel offers the current nextLevel as its amount.
                bonusSpawn.bonusCount = nextLevel;
            }
        }
    }

    public void levelUp()
    {
        

        bonusMan.gameObject.SetActive(true);

        // lvl is incremented only after the dialog, hence lvl + 1 here.
        bonusMan.showDialog("LEVEL UP!", "You're now lvl <color=#FFC130><size=90>" + (lvl + 1) + "</size></color>\nGet your money!", nextLevel);
        // Integer arithmetic: 1000 becomes 1500, then 2250, then 3375.
        nextLevel = nextLevel * 150 / 100;

        exp = 0;
        barLength = 0;
        LevelUpButt.interactable = false;
        lvl++;
        UI_Level_Num.text = "LVL\n" + lvl;
        
    }

    public void addExp(long count)
    {
        // The multipliers are taken in hundredths. Example: expMult 1 and tempExpMult 2 give 200,
        // so count*200/100 doubles the count. Fractions below 0.01 are dropped.
        exp += count * (long)(tempExpMult * expMult * 100f) / 100;
        // Equivalent to exp/nextLevel as a float. Example: exp 750 with nextLevel 1500 gives 0.5.
        barLength = exp / 1000f / (nextLevel / 1000f);
        if (barLength > 1)
        {
            barLength = 1;
            // Clamped to a full bar, and only a full bar enables level-up.
            LevelUpButt.interactable = true;
        }
    }
    public void ActivateDoubleRevenue()
    {
        if(revenue != null){
            StopCoroutine(revenue);
            // A repeat reward restarts the full 120 seconds instead of stacking.
            moneyMult = 1;
        }

        revenue = StartCoroutine(DoubleRevenue());
    }
    public void ActivateDoubleLevelUp()
    {
        if(levelupMult != null){
            StopCoroutine(levelupMult);
            tempExpMult = 1;
        }

        levelupMult = StartCoroutine(DoubleLevelUp());
    }

    IEnumerator DoubleRevenue()
    {
        x2revenueBar.SetActive(true);
        moneyMult = 2;
        // Counts game time through deltaTime, so time spent paused does not count.
        for(float t=0; t < 120; t+=Time.deltaTime) yield return null;
       

        moneyMult = 1;
        x2RevenueButton.interactable = true;

    }
    IEnumerator lerpNumber()
    {
        // Example for a gap of 25: the step is 25/10 = 2 plus the sign of 5, so 3, leaving 22.
        // Negative gaps step down the same way.
        for(float i = 0; i < 1; i+=0.1f){
            // Each frame covers a tenth of the remaining gap, for up to 10 frames, rounded away
            // from zero so that a gap under 10 still closes by 1 a frame.
            moneyShown = moneyShown + (moneyCount-moneyShown)/10 + System.Math.Sign((moneyCount-moneyShown)%10);
        UI_Money_Num.text = parsedCount(string.Empty + moneyShown,3);
        yield return null;
        }

    }
    IEnumerator DoubleLevelUp()
    {
        x2ExpirienceBar.SetActive(true);
         tempExpMult = 2;
        
        // Same scheme as double revenue, lasting 300 seconds.
        for(float t=0; t < 300; t+=Time.deltaTime) yield return null;
       
        tempExpMult = 1;
        x2ExpirienceButton.interactable = true;
    }


    //Mod number string to make it more readable (instead of 2000000, player gets 2m)
    string parsedCount(string number, int parseVariant)
    {
        string result = string.Empty;
        string postfix = string.Empty;
        string[] sizeIndecator;

        string[] alternativeSizeIndecator = new[] { "k", "m", "b", "t", "qua", "qui", "sex", "sep", "oct", "non", "dec", "und", "duo", "tre", "quat", "quin", "sed" };
        string[] wordNames = new[] { "thousand", "million", "billion", "trillion", "quadrillion", "quintillion", "sextillion", "septillion", "octillion", "nonillion", "decillion", "undecillion", "duodecillion", "tredecillion", "quattuordecillion", "quinquadecillion", "sedecillion" };

        if (parseVariant == 0)
        {
            // Variant 0 groups every three digits with commas. Example: "1234567" becomes
            // "1,234,567".
            for (int i = number.Length - 1; i >= 0; i--)
            {
                result = number[i] + result;
                if ((number.Length - i) % 3 == 0 && i != 0)
                {
                    result = "," + result;
                }
            }
        }
        else if (parseVariant == 1)
        {
            if (number.Length > 3)
            {
                postfix = alternativeSizeIndecator[Mathf.FloorToInt(((number.Length - 1) / 3f)) - 1];

                for (int i = number.Length - 1; i >= 0; i--)
                {
                    // Variants 1 and 2 keep four leading digits. Example: "2500000" becomes
                    // "2.500m" in variant 1.
                    if (i < 4)
                    {
                        result = number[i] + result;
                        if ((number.Length - i) % 3 == 0 && i != 0)
                        {
                            result = "." + result;
                        }
                    }
                }
                result += postfix;



            }
            else
            {
                result = number;
            }
        }
        else if (parseVariant == 2)
        {
            if (number.Length > 3)
            {

                postfix = wordNames[Mathf.FloorToInt(((number.Length - 1) / 3f)) - 1];

                // Plural is decided by the leading digit alone. Example: "1500" gives "1.500
                // thousand", while "2500000" gives "2.500 millions".
                if (int.Parse(string.Empty + number[0]) > 1)
                {
                    postfix += "s";
                }

                for (int i = number.Length - 1; i >= 0; i--)
                {
                    if (i < 4)
                    {
                        result = number[i] + result;
                        if ((number.Length - i) % 3 == 0 && i != 0)
                        {
                            result = "." + result;
                        }
                    }
                }
                result = result + " " + postfix;


            }
            else
            {
                result = number;
            }
        }
        else if (parseVariant == 3)
        {
            // Variant 3, used for the money display, keeps three leading digits. Example:
            // "2500000" becomes "2.50m".
            sizeIndecator = new[] { "k", "m", "b", "t", "qd", "qt", "sx", "sp", "ot", "n", "dc", "uc", "D", "td", "qt", "qn", "sd" };
            if (number.Length > 3)
            {
                postfix = sizeIndecator[Mathf.FloorToInt(((number.Length - 1) / 3f)) - 1];

                for (int i = number.Length - 1; i >= 0; i--)
                {
                    if (i < 3)
                    {
                        result = number[i] + result;
                        if ((number.Length - i) % 3 == 0 && i != 0)
                        {
                            result = "." + result;
                        }
                    }

                }
                result += postfix;



            }
            else
            {
                result = number;
            }
        }
        return result;
    }
}
