/*
 * Holds the name label and three ad buttons for one ad network row. SetAds shows the given name
 * and wires each button to call Show on its banner, interstitial or rewarded video ad. When that
 * ad is null, it makes the button non-interactable instead. The getters expose the buttons to
 * other code.
 */
using VoodooSauceInternal;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NetworkAdsButtons : MonoBehaviour
{
    [SerializeField]
    private Text networkName;

    [SerializeField]
    private Button bannerBtn;

    [SerializeField]
    private Button fsBtn;

    [SerializeField]
    private Button rvBtn;

    public Button GetBannerBtn()
    {
        return this.bannerBtn;
    }

    public Button GetFSBtn()
    {
        return this.fsBtn;
    }

    public Button GetRVBtn()
    {
        return this.rvBtn;
    }

    public void SetAds(string name, BannerAd banner, InterstitialAd inters, RewardedVideoAd video)
    {
        this.networkName.text = name;

        // A non-null ad only appends a listener and leaves interactable as it is; each further
        // SetAds call appends another listener.
        if (banner == null)
        {
            this.bannerBtn.interactable = false;
        }
        else
        {
            this.bannerBtn.onClick.AddListener(() =>
            {
                banner.Show();
            });
        }

        if (inters == null)
        {
            this.fsBtn.interactable = false;
        }
        else
        {
            this.fsBtn.onClick.AddListener(() =>
            {
                inters.Show();
            });
        }

        if (video == null)
        {
            this.rvBtn.interactable = false;
        }
        else
        {
            this.rvBtn.onClick.AddListener(() =>
            {
                video.Show();
            });
        }
    }
}
