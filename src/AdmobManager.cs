/*
 * Shows rewarded ads from three providers (Unity Ads, Google Mobile Ads and ironSource) and grants
 * an in-game reward chosen by a function number. showAd takes a snapshot of the bonus amount and
 * picks a provider from adProvider. The chosen show method stores the function number in lastFunc
 * and disables that function's button. When an ad ends, HandleShowResult (Unity) or onIronFinshed
 * (ironSource events and the Google reward callback) maps lastFunc to a bonus, a speed boost,
 * double revenue or double level-up. A banner first loads after 5 seconds and then reloads every
 * 60 seconds, and each reload re-enables every ad button.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using System;
using UnityEngine.UI;
using System.Collections;

public class AdmobManager : MonoBehaviour
{

    [SerializeField]
    private string appId = "YOUR_ADMOB_APP_ID";

    [SerializeField]
    private string bannerId = "YOUR_ADMOB_BANNER_ID";

    /// <summary>
    /// Kept so that requestBanner can destroy the current banner before creating the next one.
    /// </summary>
    private BannerView bottomBanner;
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Snapshot of bonusman.bonusCount taken in showAd. Function 0 pays this amount times 4 when
    /// the ad finishes, and times 1 on a skipped or failed Unity ad.
    /// </summary>
    private long lastBonusAmount;
    public ConveyorPress conveyorRef;
    public MoneyManager moneyman;
    public BonusManager bonusman;
    /// <summary>
    /// Used both as an index into adButtons and as the reward selector: 0 bonus, 1 speedup, 2
    /// double revenue, 3 double level-up. Any other value grants nothing.
    /// </summary>
    public int lastFunc;
    /// <summary>
    /// 0 selects Unity, 1 Google and 2 ironSource. showAd moves only between 0 and 1 through the %
    /// 2. Case 2 is reached only if the field is set from outside, and it drops back to 0
    /// afterwards.
    /// </summary>
    public int adProvider = 0;
    public Button[] adButtons;
    void Start()
    {
        MobileAds.Initialize(appId);
       
        // ironSource is initialized once per ad unit type, all with the same key.
        IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.REWARDED_VIDEO);
        IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.INTERSTITIAL); 
        IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.OFFERWALL);
        // A rewarded video grants on Ended alone, so one video grants once.
        IronSourceEvents.onRewardedVideoAdEndedEvent += onIronFinshed;
        // Closing an interstitial or an offerwall also grants the reward for the current lastFunc.
        IronSourceEvents.onInterstitialAdClosedEvent += onIronFinshed;
        IronSourceEvents.onOfferwallClosedEvent += onIronFinshed;

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        // Awake, which runs before Start, registered the reward handler on this same Instance.
        // Start adds the close handler.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed; 
        RequestRewardBasedVideo();
    }
    void Awake()
    {
        MobileAds.Initialize(appId);
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        RequestRewardBasedVideo();
        // The coroutine reschedules itself, so banners keep reloading for the lifetime of this
        // object.
        StartCoroutine(waitAndShowBanner(5.0f));
    }


    private void RequestRewardBasedVideo()
    {
        
        string adUnitId = "YOUR_ADMOB_REWARDED_VIDEO_ID";
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }
    public void requestBanner(){
        // The last banner is destroyed before its replacement, so reloads don't pile up views.
        if (bottomBanner != null)
        {
            bottomBanner.Destroy();
        }
        bottomBanner = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        bottomBanner.LoadAd(request);
    }

    public void showAd(int func)
    {
        // Taken before any provider is chosen, so the recursive call below sees the same amount.
        lastBonusAmount = bonusman.bonusCount;
        switch (adProvider)
        {
            case 0:
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    showUnityAd(func);
                }
                else
                {
                    // Example: with adProvider 0 and no Unity video ready, adProvider becomes 1
                    // and the recursive call takes the Google branch, which sets it back to 0. The
                    // recursion is therefore at most one level deep.
                    adProvider = (adProvider + 1) % 2;
                    showAd(func);
                }
                break;
            case 1:
                showGoogleRewardedVideo(func);
                // If no Google video is loaded, nothing is shown, but the provider still switches
                // back to 0 for the next call.
                adProvider = (adProvider + 1) % 2;
                break;
            case 2:
               
            if(IronSource.Agent.isRewardedVideoAvailable()){
                showIronRewaredVideo(func);
            }else{
                // The button stays disabled until the next banner cycle re-enables it.
                adButtons[func].interactable = false;
            }
                adProvider = 0;
                break;
            
        }
    }
    IEnumerator waitAndShowBanner(float waitTime){
        yield return new WaitForSeconds(waitTime);
        requestBanner();
        // Re-enables every button, including one disabled by a running ad or boost.
        for(int i = 0; i < adButtons.Length; i++){
            getAdsReady(i);
        }
        StartCoroutine(waitAndShowBanner(60f));
    }
    public void getAdsReady(int func){
       adButtons[func].interactable = true;
    }
    /// <summary>
    /// The parameter hides the adProvider field. Only the value 1 acts, setting the button to
    /// ironSource's rewarded-video availability; any other value leaves the button unchanged.
    /// </summary>
    public void getAdsReady(int func,int adProvider)
    {

        switch(adProvider){
            
            case 1:
                adButtons[func].interactable = IronSource.Agent.isRewardedVideoAvailable();
                break;
                
        }
    }
     public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
        // A shown video is used up; the reward comes with OnAdRewarded.
        RequestRewardBasedVideo();
    }

    /// <summary>
    /// Grants the reward of a watched Google video.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
         // Routes the Google reward through the ironSource reward mapping, so a finished Google
         // video pays function 0 at the 4x multiplier.
         onIronFinshed();
    }
    private void showUnityAd(int functionNumber)
    {
        lastFunc = functionNumber;
        // Disabled while the ad runs; getAdsReady turns it back on.
        adButtons[lastFunc].interactable = false;
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show("rewardedVideo", options);


    }
    private void showIronRewaredVideo(int functionNum){
        lastFunc = functionNum;
        adButtons[lastFunc].interactable = false;
        IronSource.Agent.showRewardedVideo();
    }
    private void showGoogleRewardedVideo(int functionNum){
        // lastFunc and the button change only when a video is actually loaded.
        if(rewardBasedVideo.IsLoaded()){
           lastFunc = functionNum;
        adButtons[lastFunc].interactable = false;
            rewardBasedVideo.Show();
        }
        
    }
    public void showIronInterstitial(int functionNum){
        lastFunc = functionNum;
        adButtons[lastFunc].interactable = false;
        IronSource.Agent.showInterstitial();
        
        
    }
     public void showIronOfferwall(int functionNum)
    {
        lastFunc = functionNum;

        adButtons[lastFunc].interactable = false;
        IronSource.Agent.showOfferwall();
    }
    /// <summary>
    /// Same mapping as the Finished branch of HandleShowResult. It has no skip or failure path, so
    /// every call pays the full reward.
    /// </summary>
    private void onIronFinshed(){
        switch (lastFunc)
                    {
                        case 0:
                            bonusman.addBonus(lastBonusAmount, 4f);
                            break;
                        case 1:
                            conveyorRef.activateSpeedupBoost();
                            break;
                        case 2:
                            moneyman.ActivateDoubleRevenue();
                            break;
                        case 3:
                            moneyman.ActivateDoubleLevelUp();
                            break;
                        default:
                            break;
                    }
    }
    void OnApplicationPause(bool isPaused)
    {
        // Passes the app's pause state on to the ironSource SDK.
        IronSource.Agent.onApplicationPause(isPaused);
    }

    void HandleShowResult(ShowResult result)
    {
        adButtons[lastFunc].interactable = false;
        if (result == ShowResult.Finished)
        {
             switch (lastFunc)
                    {
                        case 0:
                            bonusman.addBonus(lastBonusAmount, 4f);
                            break;
                        case 1:
                            conveyorRef.activateSpeedupBoost();
                            break;
                        case 2:
                            moneyman.ActivateDoubleRevenue();
                            break;
                        case 3:
                            moneyman.ActivateDoubleLevelUp();
                            break;
                        default:
                            break;
                    }

        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
            if (lastFunc == 0)
            {
                
                // On a skip, function 0 still pays the snapshot at 1x. The other functions pay
                // nothing.
                bonusman.addBonus(lastBonusAmount,1f);
            }

            // Starts at 1, so button 0 is left disabled here; BonusManager.addBonus re-enables it
            // through getAdsReady(0).
            for(int i = 1; i < adButtons.Length; i++){
                getAdsReady(i);
            }


        }
        else if (result == ShowResult.Failed)
        {
            if(lastFunc == 0){
                bonusman.addBonus(lastBonusAmount,1f);
            }
            Debug.LogError("Video failed to show");
            for(int i = 1; i < adButtons.Length; i++){
                getAdsReady(i);
            }
        }
    }

    

}
