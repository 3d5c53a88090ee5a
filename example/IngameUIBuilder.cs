// The in-game UI tree under a parent; returns its UIIngame.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class IngameUIBuilder
{
	// Diamonds an item costs when its count is zero.
	private const int ITEM_PRICE = 5;

	/// <summary>
	/// Build creates the UIIngame, takes the objects it already holds in its fields (such as
	/// _base), adds the parts those objects need and fills the remaining fields with Host.Set. HUD
	/// parts go under _base; the notices and popups go straight under the UI's own transform.
	/// </summary>
	public static UIIngame Build(Transform parent)
	{
		UIIngame ui = Make.Child<UIIngame>("IngameUI", parent);
		Transform hud = Host.Get<GameObject>(ui, "_base").transform;

		Host.Set(ui, "_scoreBoard1", scoreBoard("ScoreBoard1", hud, false));
		// The two boards differ only in _isReverse: the first is false and the second is true.
		Host.Set(ui, "_scoreBoard2", scoreBoard("ScoreBoard2", hud, true));

		// Pin visualizer: one image per pin, bit 0 = pin 1.
		Transform pinVisualizer = Make.Go("PinVisualizer", hud).transform;
		Image[] pins = new Image[10];
		// Index i is named "Pin" + (i + 1), so Pin1 is at index 0 and Pin10 at index 9.
		for (int i = 0; i < pins.Length; i++) pins[i] = Make.Child<Image>("Pin" + (i + 1), pinVisualizer);
		Host.Set(ui, "_pins", pins);
		// The three sprites in these fields are renamed, so an image's sprite name shows which of
		// the three it carries.
		name(ui, "_sprPinStand", "PIN"); name(ui, "_sprPinDown", "DOWN"); name(ui, "_sprPinBonus", "BONUS PIN");

		PerfectGageManager perfectGage = Make.Child<PerfectGageManager>("PerfectGage", hud);
		perfectGage.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 40);
		GameObject perfectIcon = Host.Get<GameObject>(perfectGage, "_perfectIcon");
		Make.Add<Image>(perfectIcon);
		// The Image is added before the icon becomes a prefab, so the prefab carries that Image.
		prefab(perfectIcon);
		Host.Get<Image>(perfectGage, "_imgTargetIcon").enabled = false;
		Host.Set(ui, "_perfectGage", perfectGage);

		// The boxes sit in the HUD, but their shared description is built under the UI root by
		// itemBoxes.
		Host.Set(ui, "_itemBoxManager", itemBoxes(ui.transform, hud));

		Host.Set(ui, "_pinStateNotice", pinStateNotice(ui.transform, perfectGage));

		TurnNoticeManager turnNotice = Make.Child<TurnNoticeManager>("TurnNotice", ui.transform);
		GameObject offline = Host.Get<GameObject>(turnNotice, "_offline");
		// The player text is moved into _offline before _offline is hidden, so the text shows only
		// while _offline is active.
		Host.Get<Text>(turnNotice, "_playerText").transform.SetParent(offline.transform);
		offline.SetActive(false);
		Host.Get<GameObject>(turnNotice, "_multi").SetActive(false);
		Host.Set(ui, "_turnNotice", turnNotice);

		GameObject frameNotice = Host.Get<GameObject>(ui, "_frameNotice");
		// As with the turn notice, the text goes inside _frameNotice, which is hidden until it is
		// activated.
		Host.Get<Text>(ui, "_frameNoticeText").transform.SetParent(frameNotice.transform);
		frameNotice.SetActive(false);

		// Stage alert: the stage's name and its three target scores on a gauge.
		GameObject stageAlert = Host.Get<GameObject>(ui, "_stageAlert");
		Host.Get<Text>(ui, "_stageAlertText").transform.SetParent(stageAlert.transform);
		RectTransform gageBar = Host.Get<RectTransform>(ui, "_scoreGageBar");
		// The gauge bar moves under the alert, so hiding the alert also hides the bar and its
		// three targets, Target1 to Target3.
		gageBar.SetParent(stageAlert.transform);
		gageBar.sizeDelta = new Vector2(400, 20);
		ScoreGagePosition[] gages = new ScoreGagePosition[3];
		for (int i = 0; i < gages.Length; i++) gages[i] = Make.Child<ScoreGagePosition>("Target" + (i + 1), gageBar);
		Host.Set(ui, "_scoreGages", gages);
		stageAlert.SetActive(false);

		// The last argument false creates the tutorial popup inactive.
		Host.Set(ui, "_tutorialPopup", Make.Child<TutorialPopup>("TutorialPopup", ui.transform, false));
		return ui;
	}

	private static ScoreBoardManager scoreBoard(string boardName, Transform hud, bool reverse)
	{
		ScoreBoardManager board = Make.Child<ScoreBoardManager>(boardName, hud);
		board.GetComponent<RectTransform>().sizeDelta = new Vector2(480, 60);
		Host.Set(board, "_isReverse", reverse);
		// Each of the four frame boxes is renamed "FrameBox", given a FrameScoreBox and then moved
		// out of the scene by prefab().
		foreach (string field in new[] { "_frameBox_1", "_frameBox_2", "_frameBoxLast_1", "_frameBoxLast_2" })
		{
			GameObject box = Host.Get<GameObject>(board, field);
			box.name = "FrameBox";
			Make.Add<FrameScoreBox>(box);
			prefab(box);
		}
		// The scrolling content is placed inside the viewport.
		Host.Get<RectTransform>(board, "_content").SetParent(Host.Get<RectTransform>(board, "_viewPort"));
		return board;
	}

	private static ItemBoxManager itemBoxes(Transform root, Transform hud)
	{
		ItemBoxManager manager = Make.Child<ItemBoxManager>("ItemBoxes", hud, false);
		ItemDescription description = Make.Child<ItemDescription>("ItemDescription", root, false);
		// Box i gets type (Def.ITEM_TYPE)i and descriptionIds[i], so this array must follow the
		// enum's order; its length (five) sets the number of boxes.
		int[] descriptionIds = { String.ITEM_DESC_BALLSIZE, String.ITEM_DESC_GUTTER, String.ITEM_DESC_BONUSPIN, String.ITEM_DESC_TWIN_BALL, String.ITEM_DESC_GHOST_BALL };
		ItemBox[] boxes = new ItemBox[descriptionIds.Length];
		for (int i = 0; i < boxes.Length; i++)
		{
			Def.ITEM_TYPE type = (Def.ITEM_TYPE)i;
			ItemBox box = Make.Child<ItemBox>("ItemBox_" + type, manager.transform);
			box._itemType = type;
			Host.Set(box, "_price", ITEM_PRICE);
			Host.Set(box, "_manager", manager);
			Host.Set(box, "_itemDescription", description);
			Host.Set(box, "_descriptionId", descriptionIds[i]);
			// Each box gets its own inactive ItemPurchase child, while all boxes share one
			// ItemDescription.
			Host.Set(box, "_itemPurchase", Make.Child<ItemPurchase>("ItemPurchase", box.transform, false));
			boxes[i] = box;
		}
		Host.Set(manager, "_itemBoxes", boxes);
		return manager;
	}

	private static PinStateNoticeManager pinStateNotice(Transform root, PerfectGageManager perfectGage)
	{
		PinStateNoticeManager notice = Make.Child<PinStateNoticeManager>("PinStateNotice", root);
		Host.Set(notice, "_perfectGage", perfectGage);
		// The six notice images start disabled.
		foreach (string field in new[] { "_bg", "_noticeText", "_strikeNumx0", "_strikeNum0x", "_noticeTextStrike", "_pinCount" })
		{
			Host.Get<Image>(notice, field).enabled = false;
		}
		// The notice pictures carry the words they show: "_spriteBigFour" -> "BIG FOUR".
		foreach (var f in typeof(PinStateNoticeManager).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
		{
			if (f.FieldType == typeof(Sprite) && f.Name.StartsWith("_sprite"))
			{
				// Substring(7) drops "_sprite". Then (?<!^) puts a space before each capital
				// except the first, and the result is upper-cased: "_spriteSplit" becomes "SPLIT".
				name(notice, f.Name, Regex.Replace(f.Name.Substring(7), "(?<!^)([A-Z])", " $1").ToUpper());
			}
		}
		Host.Get<Image>(notice, "_noticeTextStrike").sprite = sprite("STRIKES");
		Sprite[] pinCounts = new Sprite[12];
		// Indexes 0 to 10 are named "0 PINS" to "10 PINS"; index 11 is named "ALL PINS".
		for (int i = 0; i < pinCounts.Length; i++) pinCounts[i] = sprite(i == 11 ? "ALL PINS" : i + " PINS");
		Host.Set(notice, "_pinCountSprite", pinCounts);
		Sprite[] strikeCounts = new Sprite[10];
		// Ten sprites, named "0" to "9" after their index.
		for (int i = 0; i < strikeCounts.Length; i++) strikeCounts[i] = sprite(i.ToString());
		Host.Set(notice, "_strikeCountSprite", strikeCounts);
		return notice;
	}

	// The prefabs the UI instantiates (frame boxes, perfect icons) are assets, not scene objects.
	private static void prefab(GameObject go)
	{
		// The object is detached from its parent before Host.Prefab takes it.
		go.transform.SetParent(null);
		Host.Prefab(go);
	}

	private static void name(object target, string field, string spriteName)
	{
		Host.Get<Sprite>(target, field).name = spriteName;
	}

	private static Sprite sprite(string spriteName)
	{
		// Every sprite shares the same 1×1 blank texture, so only its name tells it apart.
		Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		s.name = spriteName;
		return s;
	}
}
