/*
 * Player data (save/load with its checksum, cloud load), the shop, sound and the helpers the jobs
 * rest on (Utils, Bezier), through the game's own classes on the stand-in.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : TestBase
{
	private string SavePath => Path.Combine(Application.persistentDataPath, "player.dat");

	// reads player.dat (length, UTF-8 JSON, byte-sum) and checks its checksum
	private string savedJson()
	{
		using (var r = new BinaryReader(File.OpenRead(SavePath)))
		{
			byte[] json = r.ReadBytes(r.ReadInt32());
			Assert.Equal(json.Sum(b => (long)b), r.ReadInt64());
			return Encoding.UTF8.GetString(json);
		}
	}

	// the app restarts: a fresh PlayerInfo and SoundManager
	private static void restart()
	{
		UnityEngine.Object.DestroyImmediate(PlayerInfo.Instance.gameObject);
		UnityEngine.Object.DestroyImmediate(SoundManager.Instance.gameObject);
	}

	private static AudioSource soundSource => SoundManager.Instance.GetComponent<AudioSource>();

	// the JSON without its version and owned balls (ball 0 is always owned, saved or not)
	private static string sameVersion(string json)
	{
		JsonData d = JsonMapper.ToObject(json);
		d["save_version"] = 0;
		d["owned_ball"] = "";
		return d.ToJson();
	}

	[Fact]
	public void PlayerData_SavedOnEachChange_LoadReadsEveryFieldBack()
	{
		PlayerInfo p = PlayerInfo.Instance;
		int equipped = -1;
		p.ballDelegate += i => equipped = i;
		p.Gold = 6000000000L;
		Assert.Equal(6000000000L, (long)JsonMapper.ToObject(savedJson())["gold"]);

		p.isAgreeInfo = true; p.IsSound = false; p.Diamond = 7; p.equipBall = 3; p.setOwnedBall(3); p.UUID = "uuid-1";
		p.isFirstTime = false; p.reviewGamePlayCount = 5; p.reviewVisibleCount = 1; p.attendanceDay = 20240102;
		p.Item_SizeUp = 3; p.Item_NoGutter = 4; p.Item_BonusPin = 5; p.Item_TwinBall = 6; p.Item_GhostBall = 7;
		p.clearLevel = 12; p.clearBonusLevel = 6; p.bonusRewardLevel = 10; p.setClearGrade(12, 4); p.setBestScore(12, 250);
		p.win = 1; p.draw = 2; p.lose = 3; p.multiTotalScore = 4; p.multiBestScore = 5; p.multiStrikeCount = 6;
		p.multiSpareCount = 7; p.multiPerfectCount = 8; p.stageStrikeCount = 9; p.stageSpareCount = 10; p.stagePerfectCount = 11;
		Assert.True(p.isFirstIngame);
		Assert.Equal(3, equipped);
		string saved = savedJson();

		restart();
		Assert.False(soundSource.mute);
		PlayerInfo.Instance.load();

		PlayerInfo q = PlayerInfo.Instance;
		Assert.NotSame(p, q);
		Assert.Equal(sameVersion(saved), sameVersion(q.getJsonSaveData()));
		Assert.True(soundSource.mute);
		Assert.Equal(6000000000L, q.Gold);
		Assert.True(q.isOwnedBall(3) && !q.isOwnedBall(2));
		Assert.Equal(4, q.getClearGrade(12));
		Assert.Equal(250, q.getBestScore(12));
		Assert.Equal(10, q.bonusRewardLevel);
		Assert.False(q.isFirstIngame);
	}

	[Fact]
	public void Load_ChangedByte_KeepsWhatItHas()
	{
		PlayerInfo.Instance.Gold = 123;
		byte[] file = File.ReadAllBytes(SavePath);
		int at = Encoding.Latin1.GetString(file).IndexOf("\"gold\":123") + 7;
		file[at] = (byte)'9';
		File.WriteAllBytes(SavePath, file);

		PlayerInfo.Instance.load();
		Assert.Equal(123, PlayerInfo.Instance.Gold);
	}

	[Fact]
	public void CloudLoad_IgnoresOlderVersion_TakesNewerAndSavesToCloud()
	{
		PlayerInfo.Instance.Diamond = 1;
		string older = savedJson();
		PlayerInfo.Instance.Diamond = 2;

		Adapter.Instance.receiveString(27, older);
		Assert.Equal(2, PlayerInfo.Instance.Diamond);

		JsonData newer = JsonMapper.ToObject(older);
		newer["save_version"] = 100;
		newer["diamond"] = 50;
		AndroidJavaObject.Log.Clear();
		Adapter.Instance.receiveString(27, newer.ToJson());
		Assert.Equal(50, PlayerInfo.Instance.Diamond);
		AndroidCall sent = AndroidJavaObject.Log.Single(c => c.Method == "send");
		Assert.Equal((int)MESSAGE.SAVE_SAVEDGAME, sent.Args[0]);
		Assert.Equal(50, (int)JsonMapper.ToObject((string)sent.Args[1])["diamond"]);
	}

	// the main menu with its shop open
	private static void openShop()
	{
		UIManager.Instance.changeScene("MainScene");
		Host.Frame();
		UnityEngine.Object.FindObjectOfType<UIMain>().showShop();
	}

	private static ShopButton button(string popup, string name) =>
		Resources.FindObjectsOfTypeAll<ShopButton>().Single(b => b.name == name && b.transform.parent.name == popup);

	[Fact]
	public void Shop_BuysWithDiamondsOrGold_InappThroughAndroidSide()
	{
		Adapter.Instance.receiveString(45, "$1|$2|$3|$4|$5|$6|$7|$8|$9");
		openShop();
		PlayerInfo p = PlayerInfo.Instance;
		p.Diamond = 12;

		button("ShopPopup", "Gold10000").OnClick();
		Assert.Equal(2, p.Diamond);
		Assert.Equal(15000, p.Gold);
		button("ShopPopup", "SizeUp").OnClick();
		Assert.Equal(13000, p.Gold);
		Assert.Equal(3, p.Item_SizeUp);

		ShopButton inapp = button("ShopPopup", "Diamond15");
		Assert.Equal("$1", Host.Get<Text>(inapp, "_txtPrice").text);
		AndroidJavaObject.Log.Clear();
		inapp.OnClick();
		Assert.Equal(new object[] { (int)MESSAGE.INAPP_PURCHASE, 0 }, AndroidJavaObject.Log.Single(c => c.Method == "send").Args);
		Assert.Equal(2, p.Diamond);
	}

	[Fact]
	public void Shop_ShortOfFunds_OffersTopUpAndChangesNothing()
	{
		openShop();
		PlayerInfo.Instance.Gold = 100;
		PlayerInfo.Instance.Diamond = 0;
		ChoicePopup choice = Resources.FindObjectsOfTypeAll<ChoicePopup>().Single();
		Action<ShopButton, ChoicePopup.CHOICE_POPUP_TYPE> offers = (b, type) => {
			b.OnClick();
			Assert.True(choice.gameObject.activeSelf);
			Assert.Equal(type, Host.Get<ChoicePopup.CHOICE_POPUP_TYPE>(choice, "_popupType"));
			choice.close();
		};
		offers(button("ShopPopup", "Gold10000"), ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND);
		offers(button("ShopPopup", "SizeUp"), ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD);
		UIManager.Instance.showPopup("GoldPopup", 0, true);
		offers(button("GoldPopup", "Gold10000"), ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME);
		Host.Set(button("ShopPopup", "SizeUp"), "_isIngameButton", true);
		offers(button("ShopPopup", "SizeUp"), ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD_INGAME);

		Assert.Equal(100, PlayerInfo.Instance.Gold);
		Assert.Equal(0, PlayerInfo.Instance.Diamond);
		Assert.Equal(2, PlayerInfo.Instance.Item_SizeUp);
	}

	[Fact]
	public void InappRewardsAndPrices_FromAndroidSide()
	{
		PlayerInfo p = PlayerInfo.Instance;
		int[,] expected = {
			// diamond, gold, size up, no gutter, bonus pin, twin ball, ghost ball
			{ 15, 0, 0, 0, 0, 0, 0 }, { 26, 0, 0, 0, 0, 0, 0 }, { 55, 0, 0, 0, 0, 0, 0 }, { 173, 0, 0, 0, 0, 0, 0 },
			{ 300, 0, 0, 0, 0, 0, 0 }, { 625, 0, 0, 0, 0, 0, 0 }, { 20, 40000, 2, 2, 2, 0, 0 },
			{ 100, 200000, 0, 0, 0, 0, 0 }, { 0, 0, 10, 10, 10, 15, 15 } };
		Func<long[]> counters = () => new long[] { p.Diamond, p.Gold, p.Item_SizeUp, p.Item_NoGutter, p.Item_BonusPin, p.Item_TwinBall, p.Item_GhostBall };
		for (int pack = 0; pack < 9; ++pack)
		{
			long[] before = counters();
			Adapter.Instance.receiveInt("46|" + pack);
			long[] after = counters();
			for (int k = 0; k < 7; ++k) Assert.Equal(expected[pack, k], after[k] - before[k]);
		}

		Assert.Equal("BUY", GameManager.Instance.getInappPrice(0));
		Adapter.Instance.receiveString(45, "$1|$2|$3|$4|$5|$6|$7|$8|$9");
		Assert.Equal("$9", GameManager.Instance.getInappPrice(8));
		GameManager.Instance.setInappPrice("$1|$2");
		Assert.Equal("BUY", GameManager.Instance.getInappPrice(0));
	}

	[Fact]
	public void Sound_EffectsAndMusic()
	{
		AudioClip a = new AudioClip(), b = new AudioClip();
		SoundManager.PlaySound(a);
		SoundManager.PlaySound(b, 0.5f);
		SoundManager.PlayBGM(a);
		SoundManager.PlayBGM(a);
		Assert.Equal(new[] { a, b, a }, soundSource.played);
		Assert.True(soundSource.loop && soundSource.isPlaying);
		SoundManager.PlayBGM(b);
		Assert.Same(b, soundSource.clip);
	}

	[Fact]
	public void SoundSwitch_SavedOffMutesNewGame_SettingPopupTurnsItOn()
	{
		PlayerInfo.Instance.IsSound = false;
		SoundManager.PlaySound(new AudioClip());
		Assert.True(soundSource.mute && soundSource.played.Count == 0);
		PlayerInfo.Instance.level = 1;
		GameManager.Instance.gameMode = GameManager.GameModeType.STAGE;
		UIManager.Instance.changeScene("GameScene");
		Host.Run(2 / 30f);
		Game game = Game.Instance;
		Pin[] pins = Host.Get<PinControl[]>(game, "_pinControls").SelectMany(r => Host.Get<Pin[]>(r, "_pins")).ToArray();
		Assert.True(game._ball._audio.mute);
		Assert.All(pins, pin => Assert.True(Host.Get<AudioSource>(pin, "_audio").mute));

		UIManager.Instance.showPopup("SettingPopup");
		SettingPopup setting = UnityEngine.Object.FindObjectOfType<SettingPopup>();
		Assert.False(Host.Get<GameObject>(setting, "_soundOn").activeSelf);
		setting.changeSound();
		Assert.True(Host.Get<GameObject>(setting, "_soundOn").activeSelf && !Host.Get<GameObject>(setting, "_soundOff").activeSelf);
		Assert.False(soundSource.mute || game._ball._audio.mute || pins.Any(pin => Host.Get<AudioSource>(pin, "_audio").mute));
		restart();
		Assert.True(PlayerInfo.Instance.IsSound);
	}

	[Fact]
	public void Utils_NumberTextsAndEasing()
	{
		Assert.Equal(10f, Utils.WRAP_NUM(0, 360, 370));
		Assert.Equal(330f, Utils.WRAP_NUM(0, 360, -30));
		Assert.Equal("1.23M", Utils.getNumberUnit(1234567));
		Assert.Equal("999", Utils.getNumberUnit(999));
		Assert.Equal("-5", Utils.getNumberUnit(-5));
		Assert.Equal("123,456M", Utils.getLongNumberUnit(123456789012));
		Assert.Equal("1,999,999K", Utils.getLongNumberUnit(1999999999));
		Assert.Equal("999,999,999", Utils.getLongNumberUnit(999999999));
		Assert.Equal("", Utils.getLongNumberUnit(-1));
		Assert.Equal("1,234,567", Utils.getCommaNum(1234567));
		Assert.Equal(0.25f, Utils.EaseIn(0.5f));
		Assert.Equal(1f, Utils.EaseIn(2f));
		Assert.Equal(0.75f, Utils.EaseOut(0.5f));
		Assert.Equal(0.125f, Utils.EaseInOut(0.25f));
		Assert.Equal(0.875f, Utils.EaseInOut(0.75f));
	}

	[Fact]
	public void Utils_LoadTexture_PngIntoSprite_FalseForMissingOrBroken()
	{
		Image image = new GameObject("img").AddComponent<Image>();
		string png = Path.Combine(DataDir, "a.png"), broken = Path.Combine(DataDir, "b.png");
		File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg=="));
		File.WriteAllText(broken, "not an image");

		Assert.True(Utils.loadTextureFromFile(ref image, png));
		Sprite sprite = image.sprite;
		Assert.Equal(3, sprite.texture.width);
		Assert.Equal(2, sprite.texture.height);

		Assert.False(Utils.loadTextureFromFile(ref image, broken));
		Assert.False(Utils.loadTextureFromFile(ref image, Path.Combine(DataDir, "none.png")));
		Assert.Same(sprite, image.sprite);
	}

	[Fact]
	public void Bezier_EndPointsAndMidpoint()
	{
		Vector3[] p = { new Vector3(0, 0, 0), new Vector3(2, 4, 0), new Vector3(4, 0, 8) };
		Assert.Equal(p[0], Bezier.GetPosition(p, 0f));
		Assert.Equal(p[2], Bezier.GetPosition(p, 1f));
		Assert.Equal(new Vector3(2, 2, 2), Bezier.GetPosition(p, 0.5f));
	}
}
