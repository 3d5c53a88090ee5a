/*
 * Stage map screen. On enable it fixes the stage count at 1000, passes it and the per-row count to
 * ScrollController, and shows the star total. Leaving plays the click, requests an AdMob
 * interstitial, waits 0.4 s and then loads MainScene.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class UIStageSelect : UIScreen
{
    public int _maxStage;
    public int _rowCount;

    [SerializeField]
    private ScrollController _scroll;

    [SerializeField]
    private Text _totalStarCount;

    void Awake ()
    {
        UIManager.Instance.registScreen("StageSelectUI", this);
    }

    void OnEnable ()
    {
        // Overwrites any inspector value on every enable.
        _maxStage = 1000;
        _scroll.setScroll(_maxStage, _rowCount);
        // StartCoroutine runs setScroll's body up to its yield break immediately, so the
        // controller's setScroll is called twice in this frame.
        StartCoroutine(setScroll());

        setTotalStar();
    }
    
    private IEnumerator setScroll()
    {
        _scroll.setScroll(_maxStage, _rowCount);
        yield break;
    }

    private void setTotalStar()
    {
        _totalStarCount.text = string.Format("{0}/{1}", PlayerInfo.Instance.totalStar, 3000);
    }

    public void gotoMain()
    {
        SoundManager.PlaySound(_soundButton);
        StartCoroutine(gotoMainWithAdmob());
    }

    private IEnumerator gotoMainWithAdmob()
    {
        Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
        // Puts 0.4 s between the ad request and the scene change.
        yield return new WaitForSeconds(0.4f);

        UIManager.Instance.changeScene("MainScene");
    }

    public override bool backkey()
    {
        gotoMain();
        return true;
    }

    public void showItemShop()
    {
        SoundManager.PlaySound(_soundButton);
        // Both shop buttons open the same popup with different arguments: 3 here and 2 in
        // showBallShop.
        UIManager.Instance.showPopup("ShopPopup", 3);
    }

    public void showBallShop()
    {
        SoundManager.PlaySound(_soundButton);
        UIManager.Instance.showPopup("ShopPopup", 2);
    }

    public void showOption()
    {
        SoundManager.PlaySound(_soundButton);
        UIManager.Instance.showPopup("SettingPopup");
    }
}
