/*
 * Drives the status panel. It shows gold and crystal counts from messenger events, pops a timed
 * description frame, and offers a rewarded video ad button. Awake picks one of two AdMob id pairs,
 * initializes the SDK, hooks the ad events and requests an ad. Update shows the button when an ad
 * has loaded, the cooldown since SAVE_TIME has passed and more than one mission is complete, and
 * hides it otherwise. It also starts any coroutines queued in ExecuteOnMainThread. OnAdRewarded
 * only queues RewardEnumerator, so the gold grant runs from Update.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;


using GoogleMobileAds.Api;

public class StatusPanelView : MonoBehaviour
{
    private RewardBasedVideoAd rewardBasedVideoAd;

    [SerializeField]
    private UILabel goldLabel;

    [SerializeField]
    private UILabel vipMoneyLabel;

    [SerializeField]
    private float positionX1;

    [SerializeField]
    private float positionX2;

    [SerializeField]
    private GameObject AdButton;

    [SerializeField]
    private UILabel countReward;

    private bool isloading;

    private const string placementId = "rewardedVideo";

    private bool timeComlite;

    /// <summary>
    /// The delay is in DateTime ticks of 100 ns, so 9,000,000,000 ticks is 900 seconds, or 15
    /// minutes.
    /// </summary>
    private const long AdDelay = 9000000000;

    /// <summary>
    /// This static queue is shared by every instance and guarded by lock on both the enqueue and
    /// the drain.
    /// </summary>
    public static readonly Queue<IEnumerator> ExecuteOnMainThread = new Queue<IEnumerator>();

    private int rewardGold;

    private string adMobAppId = "YOUR_ADMOB_APP_ID";
    private string rewardedAdUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";  

    [SerializeField]
    private GameObject DescriptionObject;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private UILabel descriptionLabel;

    private IEnumerator hidEnum;

    [SerializeField]
    private float timeToHide = 2f;

    /// <summary>
    /// For example, a last mission worth 200 gold gives a reward of 300.
    /// </summary>
    private float rewardFactor = 1.5f;

    private void Awake()
    {
        Messenger<int>.AddListener("gold_updated_event", UpdateGold);
        Messenger<int>.AddListener("crystal_updated_event", CrystalUpdated);

        DescriptionObject.SetActive(false);

        AdButton.SetActive(false);

        // Random.Range(0, 3) returns 0, 1 or 2, so the second id pair is used about one time in
        // three.
        if (UnityEngine.Random.Range(0, 3) == 0)
        {
            adMobAppId = "YOUR_SECOND_ADMOB_APP_ID";
            rewardedAdUnitId = "YOUR_SECOND_ADMOB_REWARDED_AD_UNIT_ID";
        }

        MobileAds.Initialize(adMobAppId);

        rewardBasedVideoAd = RewardBasedVideoAd.Instance;
        rewardBasedVideoAd.OnAdLoaded += OnAdLoaded;
        rewardBasedVideoAd.OnAdRewarded += OnAdRewarded;

        LoadReward();
    }

    private void LoadReward()
    {
        rewardBasedVideoAd.LoadAd(new AdRequest.Builder().Build(),rewardedAdUnitId);
    }

    private void UpdateGold(int gold)
    {
        goldLabel.text = gold.ToString();
    }

    private void CrystalUpdated(int vipMoney)
    {
        vipMoneyLabel.text = vipMoney.ToString();
    }

    private bool AdIsLoaded
    {
        get
        {
            // This is set by OnAdLoaded and cleared only by RewardEnumerator.
            return isloading;
        }
    }

    private void Update()
    {
        if (AdButton.activeInHierarchy && !AdIsLoaded)
        {
            AdButton.SetActive(false);
        }

        if (!timeComlite)
        {
            // With no SAVE_TIME saved the base is 0, so the cooldown counts as passed on first
            // run.
            if (DateTime.Now.Ticks > Convert.ToInt64(PlayerPrefs.GetString("SAVE_TIME", "0")) + AdDelay)
            {
                timeComlite = true;
            }
        }

        if (AdIsLoaded && timeComlite && !AdButton.activeInHierarchy && MissionManager.Link.GetCountMissionComplite() > 1)
        {
            // Clearing this does not hide the button on the next frame, because the check above
            // sets it again while the cooldown still holds.
            timeComlite = false;
            // The reward is fixed when the button appears, and RewardEnumerator pays this stored
            // value.
            rewardGold = (int)(rewardFactor * MissionManager.Link.GetGoldOnLastMissionComlite());
            countReward.text = "+" + rewardGold;
            // Clearing first keeps repeated showings from stacking several ShowAdmob handlers on
            // the button.
            AdButton.GetComponent<SimpleButton>().onClick.Clear();
            AdButton.GetComponent<SimpleButton>().onClick.Add(new EventDelegate(ShowAdmob));
            AdButton.SetActive(true);
        }
        else if (AdButton.activeInHierarchy)
        {
            if (!AdIsLoaded || !timeComlite || MissionManager.Link.GetCountMissionComplite() <= 1)
            {
                AdButton.SetActive(false);
            }
        }

        lock (ExecuteOnMainThread)
        {
            while (ExecuteOnMainThread.Count > 0)
            {
                StartCoroutine(ExecuteOnMainThread.Dequeue());
            }
        }
    }

    private void OnDestroy()
    {
        rewardBasedVideoAd.OnAdLoaded -= OnAdLoaded;
        rewardBasedVideoAd.OnAdRewarded -= OnAdRewarded;

        Messenger<int>.RemoveListener("gold_updated_event", UpdateGold);
        Messenger<int>.RemoveListener("crystal_updated_event", CrystalUpdated);
    }

    public void ShowCrystalDescription()
    {
        ShowDescription(ScriptLocalization.Get("cristal_description"),true);
    }

    public void ShowGoldDescription()
    {
        ShowDescription(ScriptLocalization.Get("gold_description"),false);
    }

    private void ShowDescription(string message, bool isFirst)
    {
        // A pending hide is stopped so the previous coroutine cannot close the new message early.
        if (hidEnum != null)
        {
            StopCoroutine(hidEnum);
            HidDescription();
            DescriptionObject.SetActive(false);
        }

        DescriptionObject.SetActive(true);
        // Crystals use positionX1 and gold uses positionX2; y and z are kept.
        DescriptionObject.transform.localPosition = new Vector3(isFirst ? this.positionX1 : this.positionX2, DescriptionObject.transform.localPosition.y, DescriptionObject.transform.localPosition.z);
        
        animator.Play("frame_Appear");
        descriptionLabel.text = message;       

        // After timeToHide seconds the frame is simply deactivated, without playing the disappear
        // animation.
        hidEnum = HideEnumerator();
        StartCoroutine(hidEnum);
    }

    private IEnumerator HideEnumerator()
    {
        yield return new WaitForSeconds(timeToHide);
        DescriptionObject.SetActive(false);
    }

    private void HidDescription()
    {
        animator.Play("frame_Disappear");
    }

    public void ShowAdmob()
    {
        StartCoroutine(ShowAdmobEnum());
    }

    private IEnumerator ShowAdmobEnum()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        AdButton.SetActive(false);

        // The ad is shown only when both the local flag and the SDK agree it is loaded; otherwise
        // a new load is requested.
        if (isloading && rewardBasedVideoAd.IsLoaded())
        {
            rewardBasedVideoAd.Show();
            PlayerPrefs.SetInt("show_reward_video", PlayerPrefs.GetInt("show_reward_video", 0) + 1);
        }
        else
        {
            LoadReward();
            Debug.LogError("rewardBasedVideoAd loading error");
        }

        // The cooldown restarts whether or not the ad was shown, with the current ticks stored as
        // a string.
        timeComlite = false;
        PlayerPrefs.SetString("SAVE_TIME", DateTime.Now.Ticks + string.Empty);
        PlayerPrefs.Save();
    }

    public void OnAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("OnAdLoaded");
        isloading = true;
    }

    public void OnAdRewarded(object sender, EventArgs args)
    {
        lock (ExecuteOnMainThread)
        {
            ExecuteOnMainThread.Enqueue(RewardEnumerator());
        }
    }

    /// <summary>
    /// isloading is cleared only after a reward and the next ad is requested, so it cannot show
    /// until OnAdLoaded fires again.
    /// </summary>
    private IEnumerator RewardEnumerator()
    {
        yield return new WaitForSeconds(0.5f);
        isloading = false;
        LoadReward();
        // Adds the amount stored in rewardGold when the button was shown.
        Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", rewardGold, ResourceOrigin.Advertised, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
