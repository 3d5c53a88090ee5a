/*
 * The bowling game: a stage game, continue, the saved game, the offline game, the 100-pin game and
 * bonus stage, items; then the rules: the totals' strike and spare bonuses, the notices' chains and
 * split masks. Throws go through the example's throw command (a swipe, the pins the host knocks).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests : TestBase
{
	/// <summary>
	/// Mode and bonus flag are set on GameManager before the scene change. Two thirtieths of a
	/// second of host time then run, so the new scene's objects exist before Game.Instance is read.
	/// The defaults give an ordinary stage game in GameScene.
	/// </summary>
	private static Game start(GameManager.GameModeType mode, string scene = "GameScene", bool bonusStage = false)
	{
		GameManager.Instance.gameMode = mode;
		GameManager.Instance.isBonusStage = bonusStage;
		UIManager.Instance.changeScene(scene);
		Host.Run(2 / 30f);
		return Game.Instance;
	}

	/// <summary>
	/// Words are split on spaces with empties dropped, so an empty string hands
	/// GameSceneBuilder.Throw an empty array. The tests match the line that Throw returns.
	/// </summary>
	private static string bowl(string pins)
	{
		return GameSceneBuilder.Throw(pins.Split(' ', StringSplitOptions.RemoveEmptyEntries));
	}

	/// <summary>
	/// Reads the private _myScore list through Host.Get and keeps each throw's pin count, in the
	/// list's order.
	/// </summary>
	private static int[] counts(Game game)
	{
		return Host.Get<List<Score>>(game, "_myScore").Select(s => s.pinCount).ToArray();
	}

	private static string text(object component, string field)
	{
		return Host.Get<Text>(component, field).text;
	}

	/// <summary>
	/// Returns the first component of the type whose game object has the given name, or the first
	/// of any name when name is null. First throws when nothing matches.
	/// </summary>
	private static T find<T>(string name = null) where T : Component
	{
		return Resources.FindObjectsOfTypeAll<T>().First(c => name == null || c.gameObject.name == name);
	}

	[Fact]
	public void StageGame_ThrowsCountedNoticedSavedAndGraded()
	{
		// stage 1: three frames, clear at 20, 40 (150 gold) and 60
		PlayerInfo.Instance.level = 1;
		Game game = start(GameManager.GameModeType.STAGE);
		long gold = PlayerInfo.Instance.Gold;

		// Pins 0-5, 7 and 8 make eight down and leave 6 and 9 standing, the pair reported as
		// BEAD_POST. The reply stays in frame 1 at round 1 for the second throw.
		Assert.StartsWith("thrown BEAD_POST: frame 1/3, round 1", bowl("0-5 7 8"));
		// The one pin completes frame 1 at 8+1 = 9, and the reply moves on to frame 2, round 0.
		Assert.StartsWith("thrown: frame 2/3, round 0", bowl("6"));
		// By the end of the first frame the stage game has a save file; the last assertion shows
		// that the finished game removes it.
		Assert.True(File.Exists(Path.Combine(DataDir, "temp_stage.dat")));
		Assert.StartsWith("thrown GUTTER: frame 2/3, round 1", bowl("gutter"));
		// After the gutter, all ten pins on the second throw spare frame 2, and the reply opens
		// frame 3, the last of three.
		Assert.StartsWith("thrown SPARE: frame 3/3, round 0", bowl("0-9"));
		// The last frame gives extra throws: a strike at round 0 leads on to rounds 1 and 2 of the
		// same frame. Then 7 and 3 pins spare out, and the game ends at 49 with the game-over
		// popup.
		Assert.StartsWith("thrown STRIKE: frame 3/3, round 1", bowl("0-9"));
		Assert.StartsWith("thrown: frame 3/3, round 2", bowl("0-6"));
		Assert.StartsWith("thrown SPARE: frame 3/3, round 0, player 1; score 49 [GameOverPopup]", bowl("7-9"));

		// The totals follow from these counts. Frame 1 is 8+1 = 9. Frame 2 is 0+10 plus the next
		// throw's 10 = 20, making 29. Frame 3 is 10+7+3 = 20, making 49.
		Assert.Equal(new[] { 8, 1, 0, 10, 10, 7, 3 }, counts(game));
		FrameScoreBox[] boxes = UnityEngine.Object.FindObjectsOfType<FrameScoreBox>();
		string[] fields = { "_score1", "_score2", "_score3", "_frameScore" };
		// Frames 1 and 2 show two marks and a running total; frame 3 shows a third mark. A zero
		// shows as -, a spare as / and a strike as X. The test takes FindObjectsOfType's order as
		// frame order.
		Assert.Equal(new[] { "8", "1", "9", "-", "/", "29", "X", "7", "/", "49" },
			new[] { 0, 1, 2 }.SelectMany(i => fields.Where(f => i == 2 || f != "_score3").Select(f => text(boxes[i], f))));

		ResultStageManager result = find<ResultStageManager>();
		Assert.True(result.gameObject.activeInHierarchy);
		Assert.Equal(new[] { "1 STAGE CLEAR", "BEST 49" }, new[] { text(result, "_stageResult"), text(result, "_bestScore") });
		Assert.Equal(gold + 150, PlayerInfo.Instance.Gold);
		Assert.Equal(1, PlayerInfo.Instance.clearLevel);
		Assert.False(File.Exists(Path.Combine(DataDir, "temp_stage.dat")));
	}

	[Fact]
	public void Continue_PriceRisesWithCount_PaidAddsFrame_ShortOffersTopUp()
	{
		PlayerInfo.Instance.level = 1;
		Game game = start(GameManager.GameModeType.STAGE);
		// currentFrame counts from 0 (the offline test's 4 reads as frame 5/5), so 2 is the last
		// of three frames. A gutter and an empty throw there end the game.
		game.currentFrame = 2;
		bowl("gutter");
		bowl("");
		ContinuePopup popup = find<ContinuePopup>();
		Assert.True(popup.gameObject.activeSelf);
		// The first continue costs 5. With 10 diamonds the paid continue leaves 5 and raises the
		// last frame from 3 to 4.
		Assert.Equal("5", text(popup, "_txtPrice"));

		PlayerInfo.Instance.Diamond = 10;
		popup.continueGame();
		Assert.Equal(new[] { 4, 5 }, new[] { game.currentMaxFrame, PlayerInfo.Instance.Diamond });
		Assert.False(popup.gameObject.activeSelf);
		bowl("0-3");
		Assert.EndsWith("score 4 [ContinuePopup]", bowl(""));
		// The second continue costs 6, one more than the 5 left, so the next continueGame cannot
		// pay.
		Assert.Equal("6", text(popup, "_txtPrice"));

		popup.continueGame();
		// Short of diamonds, the top-up offer opens while the continue popup stays up, and no
		// frame is added.
		Assert.True(find<ChoicePopup>().gameObject.activeSelf && popup.gameObject.activeSelf);
		Assert.Equal(4, game.currentMaxFrame);
		// the top-up offer opens the diamond shop over the continue offer, which waits beneath it
		find<ChoicePopup>().OnClick();
		Assert.Equal(new[] { "ContinuePopup", "DiamondPopup" }, UIManager.Instance.openPopups().Select(p => p.gameObject.name));
		UIManager.Instance.closePopup();
		Assert.Equal(popup, UIManager.Instance.openPopups().Single());
		popup.cancelContinue();
		Assert.True(find<GameoverPopup>().gameObject.activeSelf);

		// Prices by continueCount run 0 → 5, 1 → 6, 2 → 8 and 3 → 11, each rise one more than the
		// last. Each price is read from a freshly shown popup, which is then closed.
		foreach (int[] countPrice in new[] { new[] { 2, 8 }, new[] { 3, 11 } })
		{
			GameManager.Instance.continueCount = countPrice[0];
			UIManager.Instance.showPopup("ContinuePopup", 0, true);
			Assert.Equal(countPrice[1].ToString(), text(popup, "_txtPrice"));
			UIManager.Instance.closePopup();
		}
	}

	[Fact]
	public void SavedGame_ResumesFromTempFile_BadChecksumGoesToStageMap()
	{
		PlayerInfo.Instance.level = 2;
		start(GameManager.GameModeType.STAGE);
		// One strike in stage 2 leaves a save with the game in its second frame and a total of 10.
		bowl("0-9");
		string temp = Path.Combine(DataDir, "temp_stage.dat");

		for (int i = 0; i < 2; ++i)
		{
			// The level is set to 7 before each return to the menu. That way the level 2 seen
			// after resuming can only have come from the saved file.
			PlayerInfo.Instance.level = 7;
			UIManager.Instance.changeScene("MainScene");
			Host.Frame();
			UnityEngine.Object.FindObjectOfType<UIMain>().setStage();
			find<ChoicePopup>().OnClick();
			Host.Run(2 / 30f);
			if (i == 0)
			{
				Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
				Assert.Equal(new[] { 2, 1, 10 }, new[] { PlayerInfo.Instance.level, Game.Instance.currentFrame, Game.Instance.getTotalScore(1) });
				byte[] data = File.ReadAllBytes(temp);
				// One changed byte makes the saved file fail its check. So the second pass through
				// the same steps lands in StageScene instead of the game.
				data[4]++;
				File.WriteAllBytes(temp, data);
			}
		}
		Assert.Equal("StageScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Offline_PlayersTakeTurns_ResultNamesWinner()
	{
		Game game = start(GameManager.GameModeType.OFFLINE);
		// Starting at the fifth and last frame, player 1's three strikes fill the frame's three
		// throws: 10+10+10 = 30, reported as TURKEY. The turn then passes to player 2.
		game.currentFrame = 4;
		bowl("0-9");
		bowl("0-9");
		Assert.StartsWith("thrown TURKEY: frame 5/5, round 0, player 2; score 30 : 0", bowl("0-9"));
		TurnNoticeManager notice = find<TurnNoticeManager>();
		Assert.Equal("Player 2 Start", text(notice, "_playerText"));
		GameObject boxes = Host.Get<ItemBoxManager>(game.ingameUI, "_itemBoxManager").gameObject;
		// While the turn notice is up, the item boxes stay hidden.
		Assert.True(Host.Get<GameObject>(notice, "_offline").activeSelf);
		Assert.False(boxes.activeSelf);

		// the tap hands over to the frame notice, then the ball and the item boxes
		notice.OnClick();
		Assert.False(Host.Get<GameObject>(notice, "_offline").activeSelf);
		Assert.True(Host.Get<GameObject>(game.ingameUI, "_frameNotice").activeSelf);
		Assert.Equal("FRAME 5", Host.Get<Text>(game.ingameUI, "_frameNoticeText").text);
		Assert.Equal(MoveBall.BallStatus.STOP, game._ball.ballStatus);
		// Running just past a second lets the frame notice close by itself. Only after that is the
		// ball standing by for player 2 with the boxes back.
		Host.Run(1.1f);
		Assert.False(Host.Get<GameObject>(game.ingameUI, "_frameNotice").activeSelf);
		Assert.Equal(new object[] { MoveBall.BallStatus.STAND_BY, 2, true }, new object[] { game._ball.ballStatus, game.currentPlayer, boxes.activeSelf });
		string save = Path.Combine(DataDir, "temp_offline.dat");
		// The offline game's save already exists while player 2's turn is under way.
		Assert.True(File.Exists(save));
		bowl("0-3");
		// Player 2's 4 pins and an empty second throw end the game at 30 : 4.
		Assert.EndsWith("score 30 : 4 [GameOverPopup]", bowl(""));
		Assert.Equal("PLAYER 1 WIN", text(find<ResultOfflineManager>(), "_resultText"));
		// the finished game's save goes, so the menu offers no continue
		Assert.False(File.Exists(save));
	}

	[Fact]
	public void HundredPinAndBonusStage_RacksCountedToResult()
	{
		long gold = PlayerInfo.Instance.Gold;
		Game game = start(GameManager.GameModeType.PIN_100, "BonusScene");
		// The 100-pin game has ten pin controls, yet one throw can name pins 0 to 57, 58 in all.
		// Gold then rises by 116, two per pin.
		Assert.Equal(10, Host.Get<PinControl[]>(game, "_pinControls").Length);
		Assert.EndsWith("[GameOverPopup]", bowl("0-57"));
		Assert.Equal(58, game.getBonusTotalPin());
		Assert.Equal(gold + 116, PlayerInfo.Instance.Gold);

		// a bonus stage: pins stay down until every rack is clear; a diamond for ten pins
		PlayerInfo.Instance.level = 6;
		int diamond = PlayerInfo.Instance.Diamond;
		game = start(GameManager.GameModeType.STAGE, "BonusScene", true);
		bowl("0-9");
		bowl("0-19");
		// Each throw's count is the number of pins it names, 10 for 0-9 and 20 for 0-19, even
		// though pins 0-9 were named twice.
		Assert.Equal(new[] { 10, 20 }, counts(game));
		// Jumping to the last frame lets the next throw end the stage. The total of 100 is the
		// pins 0 to 99 named across the three throws, not the 110 their counts add up to. The 100
		// pins pay 10 diamonds, one per ten.
		game.currentFrame = game.currentMaxFrame - 1;
		bowl("20-99");
		Assert.Equal(100, game.getBonusTotalPin());
		Assert.Equal(diamond + 10, PlayerInfo.Instance.Diamond);
		Assert.Equal(6, PlayerInfo.Instance.clearBonusLevel);
	}

	[Fact]
	public void Items_ChangeBallLaneAndPins_HintOneAtATime_AtZeroSoldForDiamonds()
	{
		PlayerInfo.Instance.level = 1;
		Game game = start(GameManager.GameModeType.STAGE);
		MoveBall ball = game._ball;
		// The test waits for the ball to stand by before pressing every item box once.
		Host.RunUntil(() => ball.ballStatus == MoveBall.BallStatus.STAND_BY);
		PlayerInfo player = PlayerInfo.Instance;
		Func<int[]> itemCounts = () => new[] { player.Item_SizeUp, player.Item_NoGutter, player.Item_BonusPin, player.Item_TwinBall, player.Item_GhostBall };
		int[] before = itemCounts();
		// Ordering by _itemType is taken to match the order of the itemCounts array, which the
		// index checks below rely on (index 3 shows the twin ball's text).
		ItemBox[] boxes = UnityEngine.Object.FindObjectsOfType<ItemBox>().OrderBy(b => b._itemType).ToArray();
		Func<bool[]> interactable = () => boxes.Select(b => Host.Get<Button>(b, "_button").interactable).ToArray();
		foreach (ItemBox box in boxes)
			box.useItem();
		Assert.Equal(before.Select(c => c - 1), itemCounts());
		Assert.Equal((before[0] - 1).ToString(), text(boxes[0], "_count"));
		Assert.All(interactable(), Assert.False);
		GameObject blocker = Host.Get<GameObject>(game, "_gutterBlocker");
		// 1023 has all ten low bits set, one for each pin.
		Assert.Equal(new object[] { 1.5f, true, 1023, true, LayerMask.NameToLayer("GhostBall") },
			new object[] { ball._size, blocker.activeSelf, game.bonusPinBitmask, ball._twinBall.gameObject.activeSelf, ball.gameObject.layer });

		// the hint: one description at a time, the earlier box's hint goes off; it closes by itself
		ItemDescription description = Host.Get<ItemDescription>(boxes[0], "_itemDescription");
		// Opening box 3's hint after box 2's leaves a single description up, showing box 3's text.
		boxes[2].showDiscription();
		boxes[3].showDiscription();
		Assert.True(description.gameObject.activeSelf);
		Assert.Equal(XmlLocalization.GetValue(String.ITEM_DESC_TWIN_BALL), text(description, "_itemDescription"));
		Func<int, string> hint = i => Host.Get<Image>(boxes[i], "_imgHint").sprite.name;
		Assert.Equal(new[] { "_sprHintOff", "_sprHintOn" }, new[] { hint(2), hint(3) });
		// 2.6 seconds runs past the time the description stays open.
		Host.Run(2.6f);
		Assert.False(description.gameObject.activeSelf);
		Assert.Equal("_sprHintOff", hint(3));

		// the blocker keeps a side swipe out of the gutter; the items last one throw
		Assert.StartsWith("thrown: frame 1/3, round 1", bowl("gutter"));
		Assert.Equal(new object[] { 1f, false, 0, false, LayerMask.NameToLayer("Ball") },
			new object[] { ball._size, blocker.activeSelf, game.bonusPinBitmask, ball._twinBall.gameObject.activeSelf, ball.gameObject.layer });
		Assert.All(interactable(), Assert.True);

		// none left: the box shows the price, ItemPurchase sells it for diamonds; short of them, the top-up offer
		player.Item_SizeUp = 0;
		player.Diamond = 5;
		ItemPurchase purchase = Host.Get<ItemPurchase>(boxes[0], "_itemPurchase");
		// The first pass buys the size-up for all 5 diamonds. The second pass, with none left,
		// finds the box still priced at 5 and gets the top-up offer instead. The bought size of
		// 1.5 stays, and the box stays disabled.
		for (int i = 0; i < 2; ++i)
		{
			boxes[0].useItem();
			Assert.Equal("5", text(boxes[0], "_count"));
			Assert.True(purchase.gameObject.activeSelf);
			purchase.OnClick();
		}
		Assert.Equal(new object[] { 0, 1.5f, true, false }, new object[] { player.Diamond, ball._size, find<ChoicePopup>().gameObject.activeSelf, interactable()[0] });
	}

	[Fact]
	public void GetTotalScore_AddsStrikeAndSpareBonuses()
	{
		Game game = start(GameManager.GameModeType.STAGE);
		List<Score> scores = Host.Get<List<Score>>(game, "_myScore");
		// A 10 at round 0 is a strike that closes its frame; 3 then 7 at round 1 is a spare.
		int[][] throws = { new[] { 0, 10 }, new[] { 0, 3 }, new[] { 1, 7 }, new[] { 0, 10 }, new[] { 0, 10 } };
		foreach (int[] t in throws)
			scores.Add(new Score { round = t[0], pinCount = t[1] });
		game.myBonusScore = 2;
		// 10+3+7, 3+7+10 (spare), 10+10 and 10 still waiting for their bonus throws, then the bonus pins
		Assert.Equal(72, game.getTotalScore(1));
		// With the last two strikes replaced by an open frame of 4 and 5, the spare takes 4 as its
		// bonus.
		scores.RemoveRange(3, 2);
		scores.Add(new Score { round = 0, pinCount = 4 });
		scores.Add(new Score { round = 1, pinCount = 5 });
		Assert.Equal(20 + 14 + 9 + 2, game.getTotalScore(1));
	}

	[Fact]
	public void CheckPinState_NamesChainsAndSplits()
	{
		Game game = start(GameManager.GameModeType.STAGE);
		game.defaultMaxFrame = game.currentMaxFrame = 5;
		List<Score> scores = Host.Get<List<Score>>(game, "_myScore");
		// Each call appends a throw to the private score list, sets the mask of pins left standing
		// (bit n for pin n, 1023 for all ten), and reads back the state checkPinState picked.
		// Throws pile up across calls, so each state also depends on the ones before it.
		Func<int, int, int, Game.SPLIT_TYPE> state = (round, pins, standing) =>
		{
			scores.Add(new Score { round = round, pinCount = pins });
			game.pinBitmask = standing;
			game.checkPinState();
			return Host.Get<Game.SPLIT_TYPE>(game, "_lastSplitState");
		};

		Assert.Equal(Game.SPLIT_TYPE.STRIKE, state(0, 10, 0));
		Assert.Equal(Game.SPLIT_TYPE.DOUBLE, state(0, 10, 0));
		// 576 is bits 6 and 9, the same two pins the stage test leaves for BEAD_POST. Clearing
		// them with the second throw is SPLIT_MADE.
		Assert.Equal(Game.SPLIT_TYPE.BEAD_POST, state(0, 8, 576));
		Assert.Equal(Game.SPLIT_TYPE.SPLIT_MADE, state(1, 2, 0));
		// No pins on a first throw with all ten standing reads as ERROR, while the same on a
		// second throw is MISS.
		Assert.Equal(Game.SPLIT_TYPE.ERROR, state(0, 0, 1023));
		Assert.Equal(Game.SPLIT_TYPE.MISS, state(1, 0, 1023));
		int[] masks = { 66, 616, 592, 578, 640, 75, 80, 744, 68, 548, 40, 17, 618 };
		Game.SPLIT_TYPE[] splits = { Game.SPLIT_TYPE.BABY_SPLIT, Game.SPLIT_TYPE.BIG_FOUR, Game.SPLIT_TYPE.LILY, Game.SPLIT_TYPE.CHARLTY,
			Game.SPLIT_TYPE.CINNCINNATI, Game.SPLIT_TYPE.CLOTHES_LINE, Game.SPLIT_TYPE.DIME_STORE, Game.SPLIT_TYPE.GREEK_CHURCH,
			Game.SPLIT_TYPE.HEAVY_SPLIT, Game.SPLIT_TYPE.POISON_IVY, Game.SPLIT_TYPE.TOAD_EYE, Game.SPLIT_TYPE.DOUBLE_WOOD, Game.SPLIT_TYPE.BIG_FIVE };
		Assert.Equal(splits, masks.Select(m => state(0, 5, m)));

		// the spare chain never breaks: the fifth spare of a five-frame game is ALL_SPARE
		Game.SPLIT_TYPE[] spares = Enumerable.Range(0, 4).Select(i => state(0, 9, 1) == Game.SPLIT_TYPE.ERROR ? state(1, 1, 0) : 0).ToArray();
		Assert.Equal(new[] { Game.SPLIT_TYPE.SPARE, Game.SPLIT_TYPE.SPARE, Game.SPLIT_TYPE.SPARE, Game.SPLIT_TYPE.ALL_SPARE }, spares);

		// seven strikes in a row are the five-frame game's perfect game
		Game.SPLIT_TYPE[] chain = Enumerable.Range(0, 7).Select(i => state(0, 10, 0)).ToArray();
		Assert.Equal(new[] { Game.SPLIT_TYPE.TURKEY, Game.SPLIT_TYPE.PERFECT_GAME }, new[] { chain[2], chain[6] });
	}
}
