/*
 * The stage map (UIStageSelect, ScrollController, ButtonIndexManager, ButtonManager), the map
 * tools' converters, writer and loaders, and the obstacles' actions, through the game's own classes.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests : TestBase
{
	private static void openStageMap()
	{
		UIManager.Instance.changeScene("StageScene");
		Host.Frame();
	}

	private static ButtonManager stage(int number)
	{
		return UnityEngine.Object.FindObjectsOfType<ButtonManager>().Single(b => Host.Get<int>(b, "_number") == number);
	}

	private static string sprite(ButtonManager button) { return Host.Get<Image>(button, "_buttonImage").sprite.name; }

	private static bool isBonus(ButtonManager button) { return Host.Get<bool>(button, "_isBonus"); }

	// a tap reaches startGame only through an enabled button
	private static void tap(ButtonManager button)
	{
		Assert.True(button.GetComponent<Button>().enabled);
		button.GetComponent<Button>().onClick.Invoke();
		Host.Frame();
	}

	private static string scene() { return SceneManager.GetActiveScene().name; }

	// a MapTools with the blank prefabs, loading from a scratch data folder holding the csv files
	private MapTools mapTools(bool scratch)
	{
		if (scratch)
		{
			string data = Path.Combine(DataDir, "data");
			foreach (string dir in new[] { "Map", "Frame", "BMap", "BFrame" })
				Directory.CreateDirectory(Path.Combine(data, "Resources", dir));
			foreach (string csv in new[] { "Stage.csv", "Obstacle.csv" })
				File.Copy(Path.Combine(Application.dataPath, "Resources", csv), Path.Combine(data, "Resources", csv));
			Application.dataPath = data;
			new GameObject("Game").AddComponent<Game>();
		}
		MapTools tools = new GameObject("MapTools").AddComponent<MapTools>();
		MapPrefabs.Wire(tools);
		return tools;
	}

	[Fact]
	public void StageMap_OpensUpToNextStage_TappedStageStarts_ShopAndBack()
	{
		PlayerInfo.Instance.clearLevel = 4;
		PlayerInfo.Instance.setClearGrade(1, 3);
		PlayerInfo.Instance.setClearGrade(2, 4);
		openStageMap();

		for (int n = 1; n <= 5; n++)
		{
			Assert.True(stage(n).GetComponent<Button>().enabled);
			Assert.Equal("Grade" + PlayerInfo.Instance.getClearGrade(n), sprite(stage(n)));
		}
		Assert.False(stage(6).GetComponent<Button>().enabled);
		Assert.Equal("_spriteLock", sprite(stage(7)));
		Assert.Equal("6/3000", GameObject.Find("_totalStarCount").GetComponent<Text>().text);

		UIStageSelect map = UnityEngine.Object.FindObjectOfType<UIStageSelect>();
		map.showItemShop();
		map.showBallShop();
		Assert.Equal(new[] { "ShopPopup" }, UIManager.Instance.openPopups().Select(p => p.name));
		UIManager.Instance.closePopup();

		// a player past the first review prompt (a new one, at 2, gets no interstitial)
		PlayerInfo.Instance.reviewVisibleCount = 1;
		Input.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.Contains(AndroidJavaObject.Log, c => c.Method == "send" && Convert.ToInt32(c.Args[0]) == (int)MESSAGE.SHOW_ADMOB_INTER);
		Host.Run(0.3f);
		Assert.Equal("StageScene", scene());
		Assert.True(Host.RunUntil(() => scene() == "MainScene", 10));

		openStageMap();
		tap(stage(3));
		Assert.Equal(3, PlayerInfo.Instance.level);
		Assert.Equal("GameScene", scene());
	}

	[Fact]
	public void StageButton_BonusNeedsProgressDataAndUnclearedBonus_OutOfRangeHides()
	{
		PlayerInfo.Instance.clearLevel = 6;
		openStageMap();
		Assert.True(isBonus(stage(6)));
		Assert.Equal("_spriteBonus", sprite(stage(6)));
		Assert.False(Host.Get<Text>(stage(6), "_stageNumber").enabled);
		Assert.True(isBonus(stage(10)));
		Assert.Equal("_spriteBonusLock", sprite(stage(10)));
		Assert.False(isBonus(stage(9)));

		ButtonManager nine = stage(9);
		nine.setButton(1001, 1000);
		Assert.False(nine.gameObject.activeSelf);
		nine.setButton(1000, 1000);
		Assert.True(nine.gameObject.activeSelf);

		tap(stage(6));
		Assert.True(GameManager.Instance.isBonusStage);
		Assert.Equal("BonusScene", scene());

		PlayerInfo.Instance.clearBonusLevel = 6;
		openStageMap();
		Assert.False(isBonus(stage(6)));
		Assert.True(isBonus(stage(10)));
	}

	[Fact]
	public void StageRows_OpenAtNextStage_NumberedAndMirrored_RenumberedOnScroll()
	{
		PlayerInfo.Instance.clearLevel = 400;
		openStageMap();
		ScrollController scroll = UnityEngine.Object.FindObjectOfType<ScrollController>();
		ButtonIndexManager[] rows = Host.Get<ButtonIndexManager[]>(scroll, "_rows");
		Func<int, int, ButtonManager> button = (r, i) => Host.Get<ButtonManager[]>(rows[r], "_buttons")[i];

		// stage 401 is on row 133, in the middle of the six rows 130 to 135
		for (int r = 0; r < rows.Length; r++)
			for (int i = 0; i < 3; i++)
				Assert.Equal((130 + r) * 3 + i + 1, Host.Get<int>(button(r, i), "_number"));
		Assert.Equal(-250, button(0, 0).GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal(250, button(1, 0).GetComponent<RectTransform>().anchoredPosition.x);
		Assert.Equal(300, Host.Get<RectTransform>(rows[1], "_guideLine").anchoredPosition.x);

		RectTransform content = Host.Get<RectTransform>(scroll, "_content");
		content.anchoredPosition = new Vector2(0, 1000000);
		Host.Frame();
		Assert.Equal(985, Host.Get<int>(button(0, 0), "_number"));
		Assert.True(button(5, 0).gameObject.activeSelf);
		Assert.False(button(5, 1).gameObject.activeSelf);

		content.anchoredPosition = Vector2.zero;
		Host.Frame();
		Assert.Equal(1, Host.Get<int>(button(0, 0), "_number"));
		Assert.False(Host.Get<RectTransform>(rows[0], "_guideLine").gameObject.activeSelf);
	}

	[Fact]
	public void MapTools_ConvertersWriteTheShippedFiles_LoadersReadThemBack()
	{
		string shipped = Path.Combine(Application.dataPath, "Resources");
		MapTools tools = mapTools(true);
		tools.convertStage();
		tools.convertFrame();
		string written = Path.Combine(Application.dataPath, "Resources");
		string[] files = Directory.GetFiles(written, "*.bytes", SearchOption.AllDirectories);
		Assert.Equal(16, files.Length);
		foreach (string file in files)
			Assert.Equal(File.ReadAllBytes(shipped + file.Substring(written.Length)), File.ReadAllBytes(file));

		tools.loadStageData(4, false);
		GameManager g = GameManager.Instance;
		Assert.Equal(new[] { 40, 120, 60, 170, 80, 220, 120, 320 },
			new[] { g.stageScore1, g.stageReward1, g.stageScore2, g.stageReward2, g.stageScore3, g.stageReward3, g.stageScorePerfect, g.stageRewardPerfect });
		Assert.Equal(4, Game.Instance.defaultMaxFrame);
		Assert.Equal(new[] { "BG_2(Clone)", "Lane_2(Clone)" }, GameObject.Find("Backgrounds").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));

		tools.loadFrameData(7, 2, false);
		Obstacle[] obstacles = tools.GetComponentsInChildren<Obstacle>();
		Assert.Equal(new[] { Obstacle.ObstacleType.SHUTTER_2, Obstacle.ObstacleType.PILLAR_2 }, obstacles.Select(o => o._type));
		Obstacle pillar = obstacles[1];
		Assert.Equal(Obstacle.ObstacleActionType.MOVE, pillar._action);
		Assert.Equal("(0.4, 0.0, 7.0)|(0.0, 90.0, 0.0)|(1.0, 1.0, 1.0)|(-0.4, 0.0, 67.0)|2.5|0.5",
			string.Join("|", pillar.transform.localPosition, pillar.obstacleRotation, pillar.obstacleScale, pillar.getTargetPosition(), pillar.getExtraValue(), pillar.getStopTime()));
	}

	[Fact]
	public void MapTools_GeneratedBonusMapLoadsBack_ClearRemovesObstacles()
	{
		MapTools tools = mapTools(true);
		tools._createObstacleType = Obstacle.ObstacleType.SPIN_3;
		Obstacle spin = tools.createDefaultObstacle().GetComponent<Obstacle>();
		Assert.Equal(Obstacle.ObstacleType.SPIN_3, spin._type);
		spin._action = Obstacle.ObstacleActionType.ROTATE;
		spin.transform.localPosition = new Vector3(0.2f, 0, 5);
		spin.obstacleRotation = new Vector3(0, 45, 0);
		spin.setExtraValue(2);
		tools._level = 20;
		tools._isBonusStage = true;
		tools.bgType = BGType.BG_Bonus1;
		tools.laneType = LaneType.Lane_Bonus1;
		tools._frameCount = 2;
		tools._score = new[] { 10, 20, 30, 40 };
		tools._reward = new[] { 1, 2, 3, 4 };
		tools._rewardChip = 7;
		tools._rewardType = new[] { RewardType.GOLD, RewardType.DIAMOND, RewardType.ITEM, RewardType.NONE };
		tools.generateMapfile();
		tools.clearAllObstacles();
		Assert.Empty(tools.GetComponentsInChildren<Obstacle>());

		tools.loadMapFile();
		GameManager g = GameManager.Instance;
		Assert.Equal(new[] { 10, 1, 40, 4, 7 }, new[] { g.stageScore1, g.stageReward1, g.stageScorePerfect, g.stageRewardPerfect, g.bonusRewardChip });
		Assert.Equal(new[] { RewardType.GOLD, RewardType.DIAMOND, RewardType.ITEM, RewardType.NONE },
			new[] { g.bonusRewardType1, g.bonusRewardType2, g.bonusRewardType3, g.bonusRewardTypePerfect });
		Assert.Equal(2, Game.Instance.currentMaxFrame);
		Assert.Equal(LaneType.Lane_Bonus1, tools.getLaneType());
		Obstacle loaded = tools.GetComponentsInChildren<Obstacle>().Single();
		Assert.Equal("SPIN_3|ROTATE|(0.2, 0.0, 5.0)|(0.0, 45.0, 0.0)|2",
			string.Join("|", loaded._type, loaded._action, loaded.transform.localPosition, loaded.obstacleRotation, loaded.getExtraValue()));
	}

	[Fact]
	public void Obstacles_MoveTiltTurnAndShutterEachFixedStep_SpeedPushesBall()
	{
		MapTools tools = mapTools(false);
		Func<Obstacle> loaded = () => tools.GetComponentsInChildren<Obstacle>()[0];
		Action<int> steps = n => { for (int i = 0; i < n; i++) Host.Frame(0.5f); };

		// MOVE: (-0.4, 0, 68) to (0.4, 0, 68) in 2 s, 1 s stop, and back
		tools.loadFrameData(2, 1, false);
		Transform pillar = loaded().transform;
		steps(2);
		Assert.Equal(0f, pillar.position.x, 3);
		steps(2);
		Assert.Equal(0.4f, pillar.position.x, 3);
		steps(2);
		Assert.Equal(0.4f, pillar.position.x, 3);
		steps(4);
		Assert.Equal("(-0.4, 0.0, 68.0)", pillar.position.ToString());

		// WAKEUP_DOWN: down to -90 in 1.5 s, 2 s stop, up again
		tools.loadFrameData(4, 1, false);
		Transform tilt = loaded().transform;
		steps(3);
		Assert.True(tilt.rotation == Quaternion.Euler(-90, 0, 0));
		steps(5);
		Assert.True(tilt.rotation == Quaternion.Euler(-60, 0, 0));
		steps(2);
		Assert.True(tilt.rotation == Quaternion.identity);

		// ROTATE: 360/4 degrees a second
		tools.loadFrameData(3, 2, false);
		Transform spin = loaded().transform;
		steps(3);
		Assert.Equal(135f, spin.eulerAngles.y, 2);

		// SHUTTER: the first shutter closes in 1 s, 1.5 s stop, opens; SPEED pushes the ball along its forward
		tools.loadFrameData(4, 3, false);
		Obstacle[] frame = tools.GetComponentsInChildren<Obstacle>();
		Transform[] shutters = Host.Get<Transform[]>(frame[1], "_shutter");
		steps(2);
		Assert.Equal(new[] { 0f, 1f, 1f }, shutters.Select(s => s.localScale.y));
		steps(4);
		Assert.Equal(0.5f, shutters[0].localScale.y);
		GameObject ball = new GameObject("Ball");
		Rigidbody body = ball.AddComponent<Rigidbody>();
		frame[0].SendMessage("OnTriggerStay", ball.AddComponent<SphereCollider>());
		Assert.Equal(new Vector3(0, 0, 3), body.velocity);

		// SHUTTER2: the shutters close in turn while the one before opens
		tools.loadFrameData(7, 2, false);
		shutters = Host.Get<Transform[]>(loaded(), "_shutter");
		steps(2);
		Assert.Equal(new[] { 0f, 1f, 1f }, shutters.Select(s => s.localScale.y));
		steps(4);
		Assert.Equal(new[] { 1f, 0f, 1f }, shutters.Select(s => s.localScale.y));
	}
}
