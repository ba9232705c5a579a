/*
 * Pops a "+amount" label in enlarged and white, eases it back to its own look over 0.3 s, then
 * slides it toward a point 60 units below the money display's parent. Only after both phases does
 * it add the multiplied amount to moneyCount and destroy itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SplashText : MonoBehaviour
{
    public long num;
    public MoneyManager moneyman;
    void Start()
    {
        StartCoroutine(spawnText(GetComponent<Text>(), num, moneyman.UI_Money_Num.transform.parent.localPosition));
    }

    void Update()
    {

    }

    IEnumerator spawnText(Text textRef, long num, Vector2 targetPosition) 
    {
		transform.SetAsFirstSibling();

		Vector2 texScale = transform.localScale;
        Color texColor = textRef.color;
		
		transform.localScale = texScale * 1.25f;
        textRef.color = new Color(1,1,1, 1);

        // The multiplier becomes hundredths and is truncated: moneyMult 1.256 gives 125, so num
        // 400 shows 400*125/100 = 500.
        textRef.text = "+" + parsedCount("" + num * (long)(moneyman.moneyMult * 100) / 100);

        for (float i = 0; i < 0.3f; i += Time.deltaTime)
		{
			transform.localScale = Vector2.Lerp(textRef.transform.localScale, new Vector2(1,1), i / 0.3f);
            textRef.color = Color.Lerp(textRef.color, texColor, i / 0.3f);

            yield return null;
        }

        // The step is half the frame time, so this phase takes about 0.6 s. It lerps from the
        // current position each frame and stops before t reaches 0.3.
        for (float i = 0; i < 0.3f; i += Time.deltaTime * 0.5f)
		{
			transform.localPosition = Vector2.Lerp(textRef.transform.localPosition, new Vector2(targetPosition.x, targetPosition.y - 60), i);

            yield return null;
        }

        // The credited amount uses the same formula as the label text.
        moneyman.moneyCount += num * (long)(moneyman.moneyMult * 100) / 100;
        Destroy(this.gameObject);
    }

    string parsedCount(string number) 
    {
        string finalCount = string.Empty;
        string sufix = string.Empty;

        string[] charsArr = new string[17] {"k", "m", "b", "t", "qd", "qt", "sx", "sp", "ot", "n", "dc", "uc", "D", "td", "qt", "qn", "sd"};

        if (number.Length > 3)
        {
            // Seven digits give floor(6/3) - 1 = 1, which picks "m".
            sufix = charsArr[Mathf.FloorToInt((number.Length - 1) / 3f) - 1];

            // Only the first three digits are kept, with a dot before the ones that were dropped,
            // so "1234567" becomes "1.23m".
            for (int i = number.Length - 1; i >= 0; i--)
            {
                if (i < 3)
                {
                    finalCount = number[i] + finalCount;
                    if ((number.Length - i) % 3 == 0 && i != 0)
                    {
                        finalCount = "." + finalCount;
                    }
                }
            }
            finalCount += sufix;

        } else { finalCount = number; }

        return finalCount;
    }
}
