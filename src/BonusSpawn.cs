/*
 * Runs a side panel that slides in, counts down and slides out again. While delay is above 1 the
 * panel eases toward shownPos; otherwise it eases toward hidePos. The highlight bar shrinks in
 * proportion to delay/maxDelay. Once delay reaches 0 and the panel is back past x = 223, delay
 * resets to maxDelay and the panel deactivates. showDialog opens the BonusManager dialog with
 * bonusCount and cuts delay to 1 so the panel leaves. Icons and texts pulse on a one-second cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusSpawn : MonoBehaviour
{
    public Vector2 hidePos = new Vector2(224.2f, -261.1f);
    public Vector2 shownPos = new Vector2(20.2f, -261.1f);
    public float delay = 10f;
    public float maxDelay = 10f;
    public BonusManager bonusman;
    public long bonusCount;
    public Image HighLightenBar;
    public Image[] Icon;
    public Text[] ColorFadeText;
    public Color FirstColor;
    public Color SecondColor;
    /// <summary>
    /// Runs from -1 to 1 at 2 per second, then jumps back to -1. Mathf.Abs of it forms a triangle
    /// wave from 1 down to 0 and back to 1, once per second.
    /// </summary>
    private float alphaBlend =-1f;
    public bool animate= true;
    public void showDialog(){
        bonusman.gameObject.SetActive(true);
        bonusman.showDialog("BONUS!", "Just shutup!\nAnd take this money!" ,bonusCount);
        // Just under 1 on the next frame, so the panel starts sliding back out and the countdown
        // ends one second later.
        delay =1f;
    }
    void Start()
    {
        // Only x comes from the inspector. y is taken from the current position, so the slide is
        // purely horizontal.
        hidePos = new Vector2(hidePos.x, GetComponent<RectTransform>().anchoredPosition.y);
        shownPos = new Vector2(shownPos.x, GetComponent<RectTransform>().anchoredPosition.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            if (delay < 0)
            {
                delay = 0;
            }
            // Example: delay 5 with maxDelay 10 makes the bar 106.7 wide, half of 213.4.
            HighLightenBar.GetComponent<RectTransform>().sizeDelta = new Vector2(delay/maxDelay*213.4f,289.56f);
        }else{
            // The panel stays active until it has slid back out. delay is refilled so the next
            // activation starts a full countdown.
            if(GetComponent<RectTransform>().anchoredPosition.x > 223){
                delay = maxDelay;
                gameObject.SetActive(false);
                
            }
        }
        if(delay > 1){
            // Covers a quarter of the remaining distance each frame, so the easing speed depends
            // on frame rate.
            GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(GetComponent<RectTransform>().anchoredPosition,shownPos,0.25f);
        }else{
            GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(GetComponent<RectTransform>().anchoredPosition,hidePos,0.25f);
        }

        if(alphaBlend < 1){
            alphaBlend+=Time.deltaTime*2f;
        }else{
            alphaBlend =-1f;
        }
        if(animate){
        for(int i = 0; i < Icon.Length; i++){
        // Icons scale between 1 and 1.5 following the triangle wave.
        Icon[i].transform.localScale = new Vector3(1,1,1) + new Vector3(0.5f,0.5f,0.5f) *Mathf.Abs(alphaBlend);
        
        if(ColorFadeText.Length > i)
        {
          // Texts scale between 0.4 and 0.5.
          ColorFadeText[i].transform.localScale = new Vector3(0.4f,0.4f,0.4f)+new Vector3(0.1f,0.1f,0.1f) * Mathf.Abs(alphaBlend);
        }
        }

        }

        if(ColorFadeText.Length > 1){
        
        // Only the second text fades between the two colours.
        ColorFadeText[1].color = Color.Lerp(FirstColor,SecondColor,Mathf.Abs(alphaBlend));
        }

    }
}
