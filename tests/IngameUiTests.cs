/*
 * The in-game UI: the score boards' marks through UIIngame.setScore and the throw notices as Game
 * shows them (names, strike chains, the perfect gauge, then the next round).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IngameUiTests : TestBase
{
	/// <summary>
	/// Unlike the game tests' start, this runs one frame and then waits for the ball to stand by,
	/// so the boards and notices are ready before a test sets them.
	/// </summary>
	private static Game start(GameManager.GameModeType mode)
	{
		GameManager.Instance.gameMode = mode;
		UIManager.Instance.changeScene("GameScene");
		Host.Frame();
		Host.RunUntil(() => Game.Instance._ball.ballStatus == MoveBall.BallStatus.STAND_BY);
		return Game.Instance;
	}

	private static string bowl(string pins)
	{
		return GameSceneBuilder.Throw(pins.Split(' ', StringSplitOptions.RemoveEmptyEntries));
	}

	private static T ui<T>(string field)
	{
		return Host.Get<T>(Game.Instance.ingameUI, field);
	}

	private static string[] texts(object component, params string[] fields)
	{
		return fields.Select(f => Host.Get<Text>(component, f).text).ToArray();
	}

	/// <summary>
	/// Numbers are read three at a time as frame, round and pins. A length that is not a multiple
	/// of three indexes past the end and throws.
	/// </summary>
	private static List<Score> scores(params int[] frameRoundPins)
	{
		List<Score> list = new List<Score>();
		for (int i = 0; i < frameRoundPins.Length; i += 3)
			list.Add(new Score { frame = frameRoundPins[i], round = frameRoundPins[i + 1], pinCount = frameRoundPins[i + 2] });
		return list;
	}

	[Fact]
	public void ScoreBoards_LastFrameStrikesBonusSecondPlayerAndAddedFrame()
	{
		Game game = start(GameManager.GameModeType.OFFLINE);
		ScoreBoardManager board1 = ui<ScoreBoardManager>("_scoreBoard1"), board2 = ui<ScoreBoardManager>("_scoreBoard2");
		Func<ScoreBoardManager, List<FrameScoreBox>> boxes = b => Host.Get<List<FrameScoreBox>>(b, "_frameBoxList");
		// a second reset lays the boxes out again from the start
		float width = Host.Get<RectTransform>(board1, "_content").sizeDelta.x;
		game.ingameUI.reset();
		Assert.Equal(width, Host.Get<RectTransform>(board1, "_content").sizeDelta.x);

		game.myBonusScore = 2;
		// Player 1's three strikes sit in frame index 4, the fifth and last, and show as X X X
		// with 30. The 2 bonus pins follow the total as a smaller +2.
		game.ingameUI.setScore(1, scores(4, 0, 10, 4, 1, 10, 4, 2, 10));
		// Player 2's 3 and 7 make a spare worth 10 with the next throw of 0, which shows as -.
		game.ingameUI.setScore(2, scores(0, 0, 3, 0, 1, 7, 1, 0, 0));
		Assert.Equal(new[] { "X", "X", "X", "30" }, texts(boxes(board1)[4], "_score1", "_score2", "_score3", "_frameScore"));
		Assert.Equal("30<size=20>+2</size>", texts(board1, "_totalScoreLabel")[0]);
		Assert.Equal(new[] { "3", "/", "10", "-", "10" },
			texts(boxes(board2)[0], "_score1", "_score2", "_frameScore").Concat(texts(boxes(board2)[1], "_score1")).Concat(texts(board2, "_totalScoreLabel")));

		// The added box is numbered 6 on both boards.
		game.ingameUI.addFrameBox();
		Assert.Equal(new[] { "6", "6" }, new[] { board1, board2 }.Select(b => texts(boxes(b)[5], "_frameNumber")[0]));
	}

	[Fact]
	public void PinStateNotice_NamesTheThrowThenNextRound_StrikeFillsPerfectGauge()
	{
		Game game = start(GameManager.GameModeType.STAGE);
		game.defaultMaxFrame = game.currentMaxFrame = 5;
		PerfectGageManager gauge = ui<PerfectGageManager>("_perfectGage");
		bowl("0-9");
		Assert.Equal(Host.Get<Sprite>(gauge, "_sprPerfectOn"), Host.Get<List<Image>>(gauge, "_iconList")[0].sprite);
		Assert.Null(Host.Get<List<Image>>(gauge, "_iconList")[1].sprite);

		PinStateNoticeManager notice = ui<PinStateNoticeManager>("_pinStateNotice");
		string[] fields = { "_noticeText", "_pinCount", "_strikeNumx0", "_strikeNum0x", "_noticeTextStrike" };
		Func<string[]> shown = () => fields.Select(f => Host.Get<Image>(notice, f)).Select(i => i.enabled ? i.sprite.name : null).ToArray();
		// Each entry holds the state, pins, standing mask, strike chain and the five images
		// expected. A chain of 12 shows as the digits 1 and 2 beside STRIKES.
		var throws = new[]
		{
			(Game.SPLIT_TYPE.BIG_FOUR, 6, 616, 0, new[] { "BIG FOUR", "6 PINS", null, null, null }),
			(Game.SPLIT_TYPE.SPARE, 4, 0, 0, new[] { "SPARE", "ALL PINS", null, null, null }),
			(Game.SPLIT_TYPE.MISS, 0, 1023, 0, new[] { "MISS", "0 PINS", null, null, null }),
			(Game.SPLIT_TYPE.OTHER_STRIKE, 10, 0, 12, new[] { null, "10 PINS", "1", "2", "STRIKES" }),
		};
		foreach (var (state, pins, mask, chain, expected) in throws)
		{
			int round = game.currentRound;
			game.ingameUI.setPinStateNotice(state, null, new Score { pinCount = pins }, mask, chain);
			Assert.Equal(expected, shown());
			Host.Run(1.1f);
			// (a strike's pin count flies on to the perfect gauge)
			Assert.Equal(new string[4], shown().Where((name, i) => i != 1));
			Assert.NotEqual(round, game.currentRound);
		}
	}
}
