/*
 * Start-up, terms, the main menu, the profile, attendance and the choice, alert and game-over
 * popups, through the game's own classes and UIManager; then the popup stack and back key rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UiTests : TestBase
{
	/// <summary>
	/// A day number that changes every day: year times 366 plus the day of the year keeps days of
	/// different years apart, since the largest day of one year, year*366+366, is still below the
	/// next year's first day, (year+1)*366+1. Setting attendanceDay to this value marks today's
	/// reward as taken, so no attendance popup opens on the menu.
	/// </summary>
	private static int Today => DateTime.Today.Year * 366 + DateTime.Today.DayOfYear;

	private static string scene => SceneManager.GetActiveScene().name;

	/// <summary>
	/// Names of the open popups in the order they were stacked, so the top popup comes last, e.g.
	/// "ShopPopup,ChoicePopup". The result is "" when none is open.
	/// </summary>
	private static string open => string.Join(",", UIManager.Instance.openPopups().Select(p => p.gameObject.name));

	private static T find<T>(string name) where T : Component
	{
		// Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden popups and
		// screens can be found. First throws if no object has that name.
		return Resources.FindObjectsOfTypeAll<T>().First(c => c.gameObject.name == name);
	}

	private static void load(string name)
	{
		UIManager.Instance.changeScene(name);
		// One frame lets the scene change take effect before the caller asserts on the new scene.
		Host.Frame();
	}

	// the menu without the random special offer
	private static void menu()
	{
		// The flag is set before the scene loads so that it is already in place when the menu
		// starts.
		GameManager.Instance.isCheckSpecialPackage = true;
		load("MainScene");
	}

	private static void back()
	{
		// Escape is the key Unity reports for the Android back button. The following frame lets
		// the press be handled.
		Input.PressKey(KeyCode.Escape);
		Host.Frame();
	}

	private static bool sent(MESSAGE message)
	{
		// Looks through the recorded native calls for a "send" whose first argument is this
		// message. Both values are compared as ints.
		return AndroidJavaObject.Log.Any(c => c.Method == "send" && (int)c.Args[0] == (int)message);
	}

	[Fact]
	public void Start_FirstRun_MainMenuAfterThreeSeconds()
	{
		load(Scenes.INTRO);
		// The intro is checked at 2.8 s, just before three seconds have passed, so it must still
		// be showing then.
		Host.Run(2.8f);
		Assert.Equal(Scenes.INTRO, scene);
		Assert.True(sent(MESSAGE.INAPP_INIT));
		Assert.Contains("INTRO", GoogleAnalyticsV4.Screens);

		Assert.True(Host.RunUntil(() => scene == "MainScene", 10));
		Assert.False(PlayerInfo.Instance.isFirstTime);
	}

	[Fact]
	public void Start_KoreanNotAgreed_TermsFirst_BackQuits_BothTickedGoToMenu()
	{
		// The native language answer "ko" is what makes the intro send the player to the terms
		// scene.
		AndroidJavaObject.SetAnswer("com.velrovo.util.CrossManager", "cross_getLanguage", "ko");
		load(Scenes.INTRO);
		Assert.True(Host.RunUntil(() => scene == "AgreeScene", 100));

		// the terms scroll a paragraph on when dragged past the second one
		SBTextAlign terms = UnityEngine.Object.FindObjectOfType<SBTextAlign>();
		// Host.Get reads a private field by name. Label 0 is the top line of the terms view.
		Text top = Host.Get<RectTransform[]>(terms, "_txtLabels")[0].GetComponent<Text>();
		string[] texts = Host.Get<string[]>(terms, "_texts");
		Host.Run(0.2f);
		Assert.Equal(texts[0], top.text);
		terms.OnDrag(new UnityEngine.EventSystems.PointerEventData { delta = new Vector2(0, 120) });
		Host.Frame();
		Assert.Equal(texts[1], top.text);

		AgreeScene agree = UnityEngine.Object.FindObjectOfType<AgreeScene>();
		// Only one of the two terms is ticked, so the scene stays after 1.5 s. The back key then
		// asks to quit instead of going to the menu.
		agree.agreeUse();
		Host.Run(1.5f);
		Assert.Equal("AgreeScene", scene);
		Assert.True(Host.Get<Image>(agree, "_imgAgreeUse").enabled);
		back();
		Assert.True(Application.quitRequested);

		// Ticking the second term completes the agreement and moves on to the menu, and the
		// agreement is stored in PlayerInfo.
		agree.agreeInfo();
		Assert.True(Host.RunUntil(() => scene == "MainScene", 40));
		Assert.True(PlayerInfo.Instance.isAgreeInfo);
	}

	[Fact]
	public void Menu_ShopProfileAndQuit_ByButtonsAndBackKey()
	{
		PlayerInfo.Instance.attendanceDay = Today;
		// 7 wins, 1 draw and 2 losses give a total of 10, so the record reads 7 of 10, which is
		// 70%. Draws count toward the total but not toward wins.
		PlayerInfo.Instance.win = 7;
		PlayerInfo.Instance.draw = 1;
		PlayerInfo.Instance.lose = 2;
		menu();
		UIMain main = UnityEngine.Object.FindObjectOfType<UIMain>();
		UIProfile profile = find<UIProfile>("ProfileUI");
		Assert.False(profile.gameObject.activeSelf);

		main.showShop();
		Assert.Equal("ShopPopup", open);
		back();
		Assert.Equal("", open);

		// Opening the profile hides the main screen. The back key swaps them back rather than
		// closing a popup.
		main.setAI();
		Assert.True(profile.gameObject.activeSelf);
		Assert.False(main.gameObject.activeSelf);
		Assert.Equal("Total 10 / Win 7 (70%)", Host.Get<Text>(profile, "_txtRecord").text);
		Assert.Equal("none", Host.Get<Image>(profile, "_imgFlag").sprite.name);
		back();
		Assert.True(main.gameObject.activeSelf);
		Assert.False(profile.gameObject.activeSelf);

		// With no popup open on the menu, back opens the quit popup, and a second back closes it.
		back();
		Assert.Equal("QuitPopup", open);
		back();
		Assert.Equal("", open);
	}

	[Fact]
	public void Attendance_OnceADay_OneDiamond()
	{
		menu();
		// On the first menu visit of the day the attendance popup opens, gives one diamond and
		// stores today's day number.
		Assert.Equal("AttendancePopup", open);
		Assert.Equal(1, PlayerInfo.Instance.Diamond);
		Assert.Equal(Today, PlayerInfo.Instance.attendanceDay);
		back();

		// A second visit on the same day opens no popup and leaves the diamonds at 1.
		menu();
		Assert.Equal("", open);
		Assert.Equal(1, PlayerInfo.Instance.Diamond);
	}

	[Fact]
	public void PopupStack_StacksOnOpen_OthersStayBeneath_BackGoesToTheTop()
	{
		PlayerInfo.Instance.attendanceDay = Today;
		menu();
		UIManager.Instance.showPopup("ShopPopup");
		// short of diamonds: the top-up offer stacks on the shop
		find<ShopButton>("Gold10000").OnClick();
		Assert.Equal("ShopPopup,ChoicePopup", open);

		// its confirm closes it and opens the shop alone
		find<ChoicePopup>("ChoicePopup").OnClick();
		Assert.Equal("ShopPopup", open);
		UIManager.Instance.showPopup("SettingPopup", 0, true);
		Assert.Equal("ShopPopup,SettingPopup", open);

		// a popup that hid itself is no longer open: back goes to the one beneath, then the screen
		find<UIScreen>("SettingPopup").gameObject.SetActive(false);
		// The first back closes the shop. The second finds no popup and acts for the menu screen,
		// which opens the quit popup.
		back();
		Assert.Equal("", open);
		back();
		Assert.Equal("QuitPopup", open);
	}

	[Fact]
	public void ChoicePopup_TextOfEachType_QuitInGameCountsALossAndGoesToMenu()
	{
		PlayerInfo.Instance.attendanceDay = Today;
		menu();
		GameManager.Instance.myLanguage = "ko";	// no Korean texts: English
		ChoicePopup choice = find<ChoicePopup>("ChoicePopup");
		var texts = new Dictionary<ChoicePopup.CHOICE_POPUP_TYPE, string> {
			{ ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME, "Not enough diamonds. Get more diamonds?" },
			{ ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD, "Not enough gold. Get more gold?" },
			{ ChoicePopup.CHOICE_POPUP_TYPE.QUIT_INGAME, "Quit this game? It counts as a loss." },
			{ ChoicePopup.CHOICE_POPUP_TYPE.CONTINUE_OFFLINE, "Continue the game you left?" },
			{ ChoicePopup.CHOICE_POPUP_TYPE.GOTO_MAIN, "Go to the main menu? This game will not be saved." },
			{ ChoicePopup.CHOICE_POPUP_TYPE.RETRY, "Start this game again?" } };
		foreach (var t in texts)
		{
			// The same popup is reopened for each type, with the type passed as an int, and its
			// description is read back each time.
			UIManager.Instance.showPopup("ChoicePopup", (int)t.Key);
			Assert.Equal(t.Value, Host.Get<Text>(choice, "_descriptionText").text);
		}

		GameManager.Instance.gameMode = GameManager.GameModeType.OFFLINE;
		UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.QUIT_INGAME);
		// In offline mode, confirming a quit records a loss.
		choice.OnClick();
		Assert.Equal(1, PlayerInfo.Instance.lose);
		// Unity's == reports a destroyed object as null. This waits until the scene change has
		// destroyed the popup.
		Assert.True(Host.RunUntil(() => choice == null, 30));
		Assert.Equal("MainScene", scene);
	}

	[Fact]
	public void AlertPopup_NetworkLostPauses_BackCountsALossAndGoesToMenu()
	{
		PlayerInfo.Instance.attendanceDay = Today;
		menu();
		UIManager.Instance.showPopup("AlertPopup", (int)AlertPopup.ALERT_TYPE.GAMECENTER_REQUIRED);
		back();
		Assert.Equal("", open);

		AlertPopup alert = find<AlertPopup>("AlertPopup");
		UIManager.Instance.showPopup("AlertPopup", (int)AlertPopup.ALERT_TYPE.NETWORK_DISCONNECT);
		// Losing the network stops game time while the alert is showing.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("The network connection was lost.", Host.Get<Text>(alert, "_text").text);
		back();
		// The back key restores time, counts the game as a loss and loads the menu. The alert is
		// already destroyed by the end of that frame.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, PlayerInfo.Instance.lose);
		Assert.True(alert == null);
		Assert.Equal("MainScene", scene);
	}

	[Fact]
	public void GameoverPopup_RetryNextAndMain_GoWhereTheModeSays()
	{
		PlayerInfo.Instance.level = 1;
		GameManager.Instance.gameMode = GameManager.GameModeType.STAGE;
		load("GameScene");
		Game first = Game.Instance;
		UIManager.Instance.showPopup("GameOverPopup", 0, true);
		find<GameoverPopup>("GameOverPopup").next();
		// A Game instance other than the first one shows that the game scene was loaded again.
		Assert.True(Host.RunUntil(() => Game.Instance != null && Game.Instance != first, 30));
		// In stage mode, next moves from level 1 to level 2.
		Assert.Equal(2, PlayerInfo.Instance.level);
		Assert.Equal("GameScene", scene);

		UIManager.Instance.showPopup("GameOverPopup", 0, true);
		find<GameoverPopup>("GameOverPopup").gotoMain();
		Host.Frame();
		// In stage mode, going to the main menu leads to the stage scene, one frame after the
		// call.
		Assert.Equal("StageScene", scene);

		GameManager.Instance.gameMode = GameManager.GameModeType.OFFLINE;
		string temp = Path.Combine(Application.persistentDataPath, "temp_offline.dat");
		// A 12-byte offline save file. The retry below must delete it.
		File.WriteAllBytes(temp, new byte[12]);
		load("GameScene");
		first = Game.Instance;
		// a new player's third finished game asks for a review; back closes the prompt first
		PlayerInfo.Instance.reviewGamePlayCount = 2;
		UIManager.Instance.showPopup("GameOverPopup", 0, true);
		Text review = Host.Get<Text>(find<GameoverPopup>("GameOverPopup"), "_txtReview");
		Assert.True(review.gameObject.activeInHierarchy);
		back();
		Assert.False(review.gameObject.activeInHierarchy);
		// Both values are compared together, so a failure shows the popup list and the review
		// count side by side. The popup stays open and the review was counted as shown once.
		Assert.Equal(new[] { "GameOverPopup", "1" }, new[] { open, PlayerInfo.Instance.reviewVisibleCount.ToString() });
		find<GameoverPopup>("GameOverPopup").retry();
		Assert.False(File.Exists(temp));
		Assert.True(Host.RunUntil(() => Game.Instance != null && Game.Instance != first, 30));
	}
}
