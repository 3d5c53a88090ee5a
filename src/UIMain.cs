/*
 * Drives the main menu screen. On enable it picks the title sprite for the device language,
 * alternates the Facebook and YouTube buttons, and decides which start-up popups to raise. Each
 * button handler then plays the click sound and either opens a popup, changes scene or sends a
 * message through Adapter. Game-mode handlers write the chosen mode and related flags into
 * GameManager before leaving, and the next scene reads them from there. Stage and offline modes
 * first look for a saved temp file under persistentDataPath and offer a choice popup when one
 * exists. Features that need sign-in send SIGNIN with a numeric argument when the player is not
 * signed in.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMain : UIScreen
{
    [SerializeField]
    private GameObject _btnClose;
    [SerializeField]
    private GameObject _btnFacebook;
    [SerializeField]
    private GameObject _btnYoutube;
    [SerializeField]
    private GameObject _btnShare;
    [SerializeField]
    private RectTransform _btnReview;
    [SerializeField]
    private GameObject _btnSlide;

    [SerializeField]
    private AudioClip _bgm;

    [SerializeField]
    private Image _imgTitle;
    [SerializeField]
    private Sprite _sprTitleEn;
    [SerializeField]
    private Sprite _sprTitleKo;
    [SerializeField]
    private Sprite _sprTitleJa;

    [SerializeField]
    private Image _btnMulti;
    [SerializeField]
    private Image _labelMultiLock;
    [SerializeField]
    private Sprite _sprMultiLock;
    [SerializeField]
    private Sprite _sprMultiUnlock;

    /// <summary>
    /// Registers under "MainMenuUI", the key the profile screen uses with showScreen to come back
    /// here. The menu music starts here once per component lifetime, not on every enable.
    /// </summary>
    void Awake ()
    {
        UIManager.Instance.registScreen("MainMenuUI", this);
        SoundManager.PlayBGM(_bgm);
    }

    void OnEnable ()
    {
        // Only "ko" and "ja" get their own title sprite; any other language code falls back to the
        // English sprite.
        if(GameManager.Instance.myLanguage.CompareTo("ko") == 0)
        {
            _imgTitle.sprite = _sprTitleKo;
        }
        else if(GameManager.Instance.myLanguage.CompareTo("ja") == 0)
        {
            _imgTitle.sprite = _sprTitleJa;
        }
        else
        {
            _imgTitle.sprite = _sprTitleEn;
        }

        GoogleAnalyticsV4.getInstance().LogScreen("MAIN");

        // The flag is flipped after use, so successive enables alternate which of the two social
        // buttons is visible.
        _btnFacebook.SetActive(!GameManager.Instance.isYoutubeButton);
        _btnYoutube.SetActive(GameManager.Instance.isYoutubeButton);
        GameManager.Instance.isYoutubeButton = !GameManager.Instance.isYoutubeButton;

        // isCheckSpecialPackage makes this roll happen at most once while the flag stays set.
        // Random.Range with int bounds returns 0 to 9, so 0, 1 and 2 give the popup a 3-in-10
        // chance.
        if(!GameManager.Instance.isCheckSpecialPackage)
        {
            GameManager.Instance.isCheckSpecialPackage = true;
            if(UnityEngine.Random.Range(0, 10) < 3)
            {
                UIManager.Instance.showPopup("SpecialPopup");
            }
        }

        // The day key is Year*366 plus DayOfYear; for example, 2 February of year 2000 gives
        // 732000+33 = 732033. The attendance popup appears whenever the stored attendanceDay is
        // below today's key.
        DateTime today = DateTime.Today;
        int todayKey = today.Year * 366 + today.DayOfYear;
        if(PlayerInfo.Instance.attendanceDay < todayKey)
        {
            UIManager.Instance.showPopup("AttendancePopup");
        }

        // isFirstTime still holds its value from before this visit here, so the cross popup is
        // skipped on the first main-menu visit. When the popup is skipped, cross-promotion CDN
        // fetching is turned off.
        if(CrossManager.Instance.getCrossOn() && !PlayerInfo.Instance.isFirstTime)
        {
            UIManager.Instance.showPopup("CrossPopup");
        }else{
            CrossManager.Instance.setCrossCDNEnable(false);
        }

        // A clearLevel below 1 shows the locked multiplayer sprite; setMulti uses the same test to
        // choose between blinking the lock label and starting.
        if(PlayerInfo.Instance.clearLevel < 1)
        {
            _btnMulti.sprite = _sprMultiLock;
        }
        else
        {
            _btnMulti.sprite = _sprMultiUnlock;
        }

        // This is cleared only after the cross-popup check above, which reads the old value.
        PlayerInfo.Instance.isFirstTime = false;
    }

    /// <summary>
    /// Inserts a comma every three digits from the right; i grows by 4 because each insert
    /// lengthens the string. For 1234567, i=3 inserts at 4 giving "1234,567", i=7 inserts at 1
    /// giving "1,234,567", and i=11 is past length 9, so the loop stops.
    /// </summary>
    private string getNumberWithComma(int num)
    {
        string sNum = string.Format("{0}", num);
        
        for(int i = 3; i < sNum.Length; i = i + 4)
        {
            sNum = sNum.Insert(sNum.Length - i, ",");
        }

        return sNum;
    }

    public override bool backkey()
    {
        showQuit();
        return true;
    }

    public void showQuit()
    {
        SoundManager.PlaySound(_soundButton);
        UIManager.Instance.showPopup("QuitPopup");
    }

    public void showSetting()
    {
        SoundManager.PlaySound(_soundButton);
        UIManager.Instance.showPopup("SettingPopup");
    }

    public void setMulti()
    {
        SoundManager.PlaySound(_soundButton);

        // The mode is set to MULTI even on the locked path, which leaves gameMode changed while
        // the menu stays open.
        GameManager.Instance.gameMode = GameManager.GameModeType.MULTI;
        if(PlayerInfo.Instance.clearLevel < 1)
        {
            // The coroutine is started by name so that StopCoroutine by name can halt a blink
            // already running; a repeated tap restarts the blinks instead of overlapping them.
            StopCoroutine("multiLockEffect");
            StartCoroutine("multiLockEffect");
        }
        else
        {
            startMulti();
        }
    }

    public void startMulti()
    {
        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "MAIN_MULTIPLAY");
        // Korean builds go through platform multiplayer and send a sign-in request carrying the
        // multiplayer info when not signed in. Other builds open the betting popup instead.
        if(GameManager.Instance.isKorVer)
        {
            if(GameManager.Instance.isSignin)
            {
                Adapter.Instance.send(MESSAGE.MULTIPLAY, GameManager.Instance.myMultiInfo);
            }
            else
            {
                Adapter.Instance.send(MESSAGE.SIGNIN, 14, GameManager.Instance.myMultiInfo);
            }
        }
        else
        {
            UIManager.Instance.showPopup("BettingPopup");
        }
    }

    /// <summary>
    /// Shows and hides the lock label three times at 0.2 s each, 1.2 s in all, and always ends with
    /// the label hidden.
    /// </summary>
    private IEnumerator multiLockEffect()
    {
        for(int i = 0; i < 3; i++)
        {
            _labelMultiLock.enabled = true;
            yield return new WaitForSeconds(0.2f);

            _labelMultiLock.enabled = false;
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void setStage()
    {
        SoundManager.PlaySound(_soundButton);

        GameManager.Instance.gameMode = GameManager.GameModeType.STAGE;
        // When temp_stage.dat exists, the ChoicePopup is shown instead of going straight to
        // StageScene.
        string path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
        if(File.Exists(path))
        {
            UIManager.Instance.showPopup("ChoicePopup", 6, false);
        }
        else
        {
            UIManager.Instance.changeScene("StageScene");
        }
    }

    public void setOffline()
    {
        SoundManager.PlaySound(_soundButton);
        GameManager.Instance.isBonusStage = false;
        // The opponent uses the player's equipped ball, and isBonusStage is reset so a flag left
        // by a bonus stage does not carry into this game.
        GameManager.Instance.enemyBallType = PlayerInfo.Instance.equipBall;
        GameManager.Instance.gameMode = GameManager.GameModeType.OFFLINE;
        // Same saved-file check as setStage, with its own file name and popup argument.
        string path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
        if(File.Exists(path))
        {
            UIManager.Instance.showPopup("ChoicePopup", 7, false);
        }
        else
        {
            UIManager.Instance.changeScene("GameScene");
        }
    }

    public void set100Pin()
    {
        SoundManager.PlaySound(_soundButton);
        GameManager.Instance.isBonusStage = false;
        GameManager.Instance.gameMode = GameManager.GameModeType.PIN_100;
        // Goes to BonusScene directly, with no saved-file check.
        UIManager.Instance.changeScene("BonusScene");
    }

    public void showShop()
    {
        SoundManager.PlaySound(_soundButton);
        UIManager.Instance.showPopup("ShopPopup");
    }

    public void setAI()
    {
        SoundManager.PlaySound(_soundButton);
        // Switches to the screen registered as "ProfileUI"; no game mode is set here.
        UIManager.Instance.showScreen("ProfileUI");
    }

    public void showAchievements()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "MAIN_ACHIEVEMENTS");
        // Achievements and leaderboards open only when signed in. Otherwise each sends SIGNIN with
        // its own numeric argument.
        if(GameManager.Instance.isSignin)
        {
            Adapter.Instance.send(MESSAGE.SHOW_ACHIEVEMENTS);
        }
        else
        {
            Adapter.Instance.send(MESSAGE.SIGNIN, 29);
        }
    }

    public void showLeaderboards()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "MAIN_LEADERBOARDS");
        if(GameManager.Instance.isSignin)
        {
            Adapter.Instance.send(MESSAGE.SHOW_LEADERBOARDS);
        }
        else
        {
            Adapter.Instance.send(MESSAGE.SIGNIN, 30);
        }
    }

    public void showMoregames()
    {
        SoundManager.PlaySound(_soundButton);
        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "CALLHOME");

        // The in-game MoreScene is used only when MoreManager reports it can be shown; otherwise
        // MOREGAMES_DEV is sent through Adapter.
        if(MoreManager.Instance.isMoreViewOk())
        {
            UIManager.Instance.changeScene("MoreScene");
        }
        else
        {
            Adapter.Instance.send(MESSAGE.MOREGAMES_DEV);
        }
    }

    public void showShare()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "SHARED");
        Adapter.Instance.send(MESSAGE.SHARE);
    }

    public void showFacebook()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "FACEBOOK");
        Adapter.Instance.send(MESSAGE.SHOW_FACEBOOK);
    }
    public void showYoutube()
    {
        SoundManager.PlaySound(_soundButton);

        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "YOUTUBE");
        Adapter.Instance.send(MESSAGE.SHOW_YOUTUBE);
    }

    public void showReview()
    {
        SoundManager.PlaySound(_soundButton);
        Adapter.Instance.send(MESSAGE.MOREGAMES_GAME, "com.velrovo.bowling");
    }

    public void showSlide()
    {
        SoundManager.PlaySound(_soundButton);
        Adapter.Instance.send(MESSAGE.ANALYTICS_BTN_EVENT, "MAINMENU", "SELECT", "GOOGLEGAME");

        UIManager.Instance.showPopup("SlidePopup");
    }

    /// <summary>
    /// The three special purchases differ only in the number sent with INAPP_PURCHASE, and none of
    /// them plays the click sound.
    /// </summary>
    public void purchaseSpecial1()
    {
        Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, 6);
    }

    public void purchaseSpecial2()
    {
        Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, 7);
    }

    public void purchaseSpecial3()
    {
        Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, 8);
    }
}
