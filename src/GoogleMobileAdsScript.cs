using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// The game's adverts, kept across scenes: an interstitial shown between levels and a rewarded
/// video whose reward gives more shots to a round that ran out of them.
/// </summary>
public class GoogleMobileAdsScript : MonoBehaviour
{
    public static GoogleMobileAdsScript Instance { get; set; }
    [HideInInspector()]
    public RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;
    // The game's ad units, as set up in the ad service.
    private string interstitialUnitId = "level-interstitial";
    private string rewardedUnitId = "more-shots-video";

    void Start()
    {
        // The home scene brings a new copy each time it loads; only the first one stays.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        rewardBasedVideo = new RewardBasedVideoAd();
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
    }

    public void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialUnitId);
        interstitial.LoadAd(new AdRequest());
    }

    public void ShowInterstitial()
    {
        interstitial.Show();
    }

    public void RequestRewardBasedVideo()
    {
        rewardBasedVideo.LoadAd(new AdRequest(), rewardedUnitId);
    }

    public void ShowRewardBasedVideo()
    {
        rewardBasedVideo.Show();
    }

    /// <summary>
    /// The reward's amount is added to the running round's shots, which are static for this.
    /// </summary>
    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        SceneController.noOfBullets += (int)args.Amount;
        SceneController.NoOfBulletsText.text = SceneController.noOfBullets.ToString("00");
    }
}
