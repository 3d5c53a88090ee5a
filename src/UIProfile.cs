/*
 * Fills the player record screen on every enable from PlayerInfo and GameManager, so the figures
 * are current each time it is shown. It loads a flag sprite by nationality, computes the win rate,
 * and writes multiplayer and stage counters into fixed-format labels. The back key and gotoMain
 * return to the main menu screen without changing scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProfile : UIScreen
{
    [SerializeField]
    private Image _imgFlag;
    [SerializeField]
    private Text _txtName;
    [SerializeField]
    private Text _txtRecord;
    [SerializeField]
    private Text _txtMultiTotal;
    [SerializeField]
    private Text _txtMultiBest;
    [SerializeField]
    private Text _txtMultiStrike;
    [SerializeField]
    private Text _txtMultiSpare;
    [SerializeField]
    private Text _txtLastStage;
    [SerializeField]
    private Text _txtTotalGetStar;
    [SerializeField]
    private Text _txtStageStrike;
    [SerializeField]
    private Text _txtStageSpare;

    void Awake ()
    {
        UIManager.Instance.registScreen("ProfileUI", this);
    }

    void OnEnable ()
    {
        string path = string.Format("Flag/{0}", GameManager.Instance.myNational);
        // Loads from Resources at "Flag/<myNational>"; a missing asset leaves the sprite null.
        _imgFlag.sprite = Resources.Load<Sprite>(path);

        _txtName.text = "Player Record";

        // Draws count toward the total, so they lower the win rate.
        int iTotal = PlayerInfo.Instance.win + PlayerInfo.Instance.draw + PlayerInfo.Instance.lose;

        int iWinPercent = 0;
        // The zero check avoids dividing by zero when no games have been played, and integer
        // division truncates: 7 wins, 1 draw and 2 losses give 70%, while 2 wins of 3 give 66%.
        if(iTotal > 0)
        {
            iWinPercent = PlayerInfo.Instance.win * 100 / iTotal;
        }

        _txtRecord.text = string.Format("Total {0} / Win {1} ({2}%)", iTotal, PlayerInfo.Instance.win, iWinPercent);

        _txtMultiTotal.text = string.Format("{0} Score", PlayerInfo.Instance.multiTotalScore);
        _txtMultiBest.text = string.Format("{0} Score", PlayerInfo.Instance.multiBestScore);
        _txtMultiStrike.text = string.Format("{0} Count", PlayerInfo.Instance.multiStrikeCount);
        _txtMultiSpare.text = string.Format("{0} Count", PlayerInfo.Instance.multiSpareCount);

        _txtLastStage.text = string.Format("{0} Step", PlayerInfo.Instance.clearLevel);
        // Stars are shown against a fixed 3000, the same figure the stage select screen uses.
        _txtTotalGetStar.text = string.Format("{0} / {1}", PlayerInfo.Instance.totalStar, 3000);
        _txtStageStrike.text = string.Format("{0} Count", PlayerInfo.Instance.stageStrikeCount);
        _txtStageSpare.text = string.Format("{0} Count", PlayerInfo.Instance.stageSpareCount);
    }

    public void gotoMain()
    {
        UIManager.Instance.showScreen("MainMenuUI");
    }

    public void showSetting()
    {
        UIManager.Instance.showPopup("SettingPopup");
    }

    public override bool backkey()
    {
        gotoMain();
        return true;
    }
}
