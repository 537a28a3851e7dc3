/*
 * Reward popup that starts hidden and, on Show, works out a gold reward from the last completed
 * mission. It then shows one of two states depending on gameIsDownloaded: a download prompt with
 * download and cancel buttons, or a thank-you message with a take-reward button. TakeRewardClick
 * passes the gold figure that Show stored, so Show must run first.
 */
using UnityEngine;

public class DownloadModuleTd2Window : PanelView {
    [SerializeField]
    int countCrystals = 50;
    [SerializeField]
    int goldFactor = 3;

    [SerializeField]
    GameObject downloadButton;
    [SerializeField]
    GameObject canselButton;
    [SerializeField]
    GameObject takeRewardButton;

    [SerializeField]
    UILabel goldlabel;
    [SerializeField]
    UILabel crystalLabel;
    [SerializeField]
    UILabel donwloadPlzLabel;
    [SerializeField]
    UILabel fankYouLabel;

    [SerializeField]
    DownLoadModuleTd2 logic;
    public bool gameIsDownloaded;

    int tmpGold;
    private void Start()
    {
        Hide();
    }

    public override void Hide() {

        gameObject.SetActive(false);
    }

    public override void Show() {
        gameObject.SetActive(true);
        // Mathf.Max keeps the reward at least goldFactor: with goldFactor 3, a last-mission gold
        // of 0 gives 3, and 40 gives 120.
        tmpGold = goldFactor *Mathf.Max(1,MissionManager.Link.GetGoldOnLastMissionComlite());
        goldlabel.text = tmpGold.ToString();
        crystalLabel.text = countCrystals.ToString();

        // Every toggled element is switched off first, so after repeated Show calls only the set
        // for the current state stays visible.
        downloadButton.SetActive(false);
        canselButton.SetActive(false);
        takeRewardButton.SetActive(false);
        donwloadPlzLabel.gameObject.SetActive(false);
        fankYouLabel.gameObject.SetActive(false);
        
        if (gameIsDownloaded)
        {
            takeRewardButton.SetActive(true);
            fankYouLabel.gameObject.SetActive(true);
        }
        else
        {
            donwloadPlzLabel.gameObject.SetActive(true);
            downloadButton.SetActive(true);
            canselButton.SetActive(true);
        }
       
    }
    public void TakeRewardClick()
    {
        // tmpGold still holds the value computed in the most recent Show.
        logic.TakeReward(tmpGold, countCrystals);
        Hide();
    }

    public void DownloadGame()
    {
        Application.OpenURL("market://details?id=com.example.moduleTd2");
        Hide();
    }

}
