/*
 * Shows the bonus or level-up dialog and pays out its amount. showDialog fills the title,
 * description and formatted amount, and stores the amount in bonusCount. AdmobManager later reads
 * bonusCount as its snapshot. Both addBonus overloads spawn a money particle effect and a
 * SplashText carrying the amount and the MoneyManager, re-enable ad button 0, and hide the dialog.
 * One overload pays bonusCount as it stands; the other pays an amount scaled by a multiplier.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class BonusManager : MonoBehaviour
{
    public MoneyManager moneyMan;
    public Text Title;
    public Text Description;
    public Text moneyText;
    public ParticleSystem spawnMoney;
    public long bonusCount;
    public AdmobManager adsMan;
    public SplashText MoneyText;
    public GameObject splashParent;
    /// <summary>
    /// Clones the MoneyText template, hands it the amount and the MoneyManager, and places it under
    /// parent's parent at the given local position.
    /// </summary>
    void spawnText( GameObject parent,long num, Vector2 position, Vector2 targetPosition)
    {
        GameObject newText = Instantiate(MoneyText.gameObject);

        newText.GetComponent<SplashText>().moneyman = moneyMan;
        newText.GetComponent<SplashText>().num = num;
        newText.transform.parent = parent.transform.parent;
        // Puts the text just before parent in its siblings' draw order.
        newText.transform.SetSiblingIndex(parent.transform.GetSiblingIndex());
        newText.transform.localPosition = position;
    }
    //Mod number string to make it more readable (instead of 2000000, player gets 2m)
    string parsedCount(string number)
    {
        string result = string.Empty;
        string postfix = string.Empty;
        string[] sizeIndecator;
        
          // Keeps only the first three digits, with a dot after the leading group, then appends
          // the suffix. Example: "2500000" has length 7, so the suffix index is floor(6/3)-1 = 1,
          // giving "m". The digits at i=2,1,0 give "2.50m". Strings of three digits or fewer pass
          // through unchanged.
          sizeIndecator = new[] { "k", "m", "b", "t", "qd", "qt", "sx", "sp", "ot", "n", "dc", "uc", "D", "td", "qt" ,"qn","sd"};
        if (number.Length > 3)
        {
            postfix = sizeIndecator[Mathf.FloorToInt(((number.Length - 1) / 3f))-1];
            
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
        return result;
    }
    public void showDialog(string title, string description, long bonus)
    {
        Title.text = title;
        Description.text = description;
        // Concatenating with an empty string turns the long into its decimal digits.
        moneyText.text = parsedCount(string.Empty + bonus);

        bonusCount = bonus;
    }

    public void addBonus()
    {
        GameObject spawn = Instantiate(spawnMoney.gameObject);
        spawn.transform.position = new Vector3(0, 0, -2f);
        spawnText(splashParent,bonusCount,new Vector2(0,-130f),new Vector2(0,780f));
        adsMan.getAdsReady(0);
        gameObject.SetActive(false);


    }
    public void addBonus(long amount, float mult)
    {
        GameObject spawn = Instantiate(spawnMoney.gameObject);
        spawn.transform.position = new Vector3(0, 0, -2f);
        // The multiplier is converted to hundredths. For example, amount 1500 with mult 4 gives
        // 1500*400/100 = 6000, and with mult 1 it stays 1500.
        spawnText(splashParent, amount * (long)(mult * 100f) / 100,new Vector2(0,-130f),new Vector2(0,780f));
        // Turns back on the ad button that the ad manager disabled when showing the ad for this
        // bonus.
        adsMan.getAdsReady(0);

        gameObject.SetActive(false);


    }

}
