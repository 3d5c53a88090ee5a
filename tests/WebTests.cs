/*
 * Cross promotion, the more-games page and downloads, served from this machine (file URLs and a
 * listener on 127.0.0.1), through the game's own classes on the stand-in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WebTests : TestBase
{
	// a 1x1 PNG
	private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

	/// <summary>
	/// The served files sit inside this test's own data folder, so they are deleted with it.
	/// </summary>
	private string WebDir => Path.Combine(DataDir, "web");
	/// <summary>
	/// A file URI with a trailing slash, so a file name can be appended directly.
	/// </summary>
	private string Web => new Uri(WebDir + "/").AbsoluteUri;

	// puts a file on the "server" (a PNG unless text is given) and gives its URL
	private string serve(string name, string text = null)
	{
		Directory.CreateDirectory(WebDir);
		if (text == null) File.WriteAllBytes(Path.Combine(WebDir, name), Png);
		else File.WriteAllText(Path.Combine(WebDir, name), text.Replace('\'', '"').Replace("W/", Web));
		return Web + name;
	}

	// downloads run in the background: frames until done, with room for a busy machine
	private static bool until(Func<bool> done) => Host.RunUntil(done, 30000);

	/// <summary>
	/// The path under which the game caches downloaded files.
	/// </summary>
	private static string cached(string name) => Application.persistentDataPath + "/" + name;

	/// <summary>
	/// Collects the second argument of each matching "send" call, or null when the call has only
	/// one argument.
	/// </summary>
	private static List<string> sent(MESSAGE type) => AndroidJavaObject.Log
		.Where(c => c.Method == "send" && (int)c.Args[0] == (int)type).Select(c => c.Args.Length > 1 ? (string)c.Args[1] : null).ToList();

	// sizes under "hd", package names under "aos"; the phone is in Korea, the own app is com.me
	private string crossList(int start, int exec) => serve("cross.json", ("{'DENY_APPID':'com.denied','START_PLAY_COUNT':#S,'EXEC_PLAY_COUNT':#E,'PACKAGE':[" +
		"{'ALLOW_CONTRY_CODE':'kr|jp','DENY_CONTRY_CODE':'empty','hd':'W/a','aos':'com.a'}," +
		"{'ALLOW_CONTRY_CODE':'us','DENY_CONTRY_CODE':'empty','hd':'W/b','aos':'com.b'}," +
		"{'ALLOW_CONTRY_CODE':'all','DENY_CONTRY_CODE':'kr','hd':'W/c','aos':'com.c'}," +
		"{'ALLOW_CONTRY_CODE':'empty','DENY_CONTRY_CODE':'us','hd':'W/d','aos':'com.me'}," +
		"{'ALLOW_CONTRY_CODE':'empty','DENY_CONTRY_CODE':'us','hd':'W/e','aos':'com.e'}]}").Replace("#S", start.ToString()).Replace("#E", exec.ToString()));

	private CrossManager korea()
	{
		// Country "kr" is the answer the game gets for the phone's country.
		AndroidJavaObject.SetAnswer("com.velrovo.util.CrossManager", "cross_getCountry", "kr");
		foreach (string n in new[] { "a", "b", "c", "d", "e" }) serve(n + ".png");
		CrossManager cross = CrossManager.Instance;
		// One frame lets the new manager start. This counts one play, as the first test checks.
		Host.Frame();
		return cross;
	}

	[Fact]
	public void NativeCrossSetKeepsThePackagesAllowedHereAndCachesTheirImages()
	{
		CrossManager cross = korea();
		Assert.Equal(1, cross.getPlayCnt());   // one launch, one count
		// The pipe-separated fields carry the same settings as setCrossKind plus the list URL. Of
		// the five entries, a is kept (kr is allowed), b is dropped (only us), c is dropped (kr is
		// denied), d is dropped (it is the own app com.me), and e is kept (only us is denied).
		// That leaves com.a and com.e, even though the play counts are 99.
		cross.gameObject.SendMessage("NativeCrossSet", "aos|png|hd|0|com.me|" + crossList(99, 99) + "|0");

		// Waits for the list and for the last kept image, because the downloads finish in the
		// background.
		Assert.True(until(() => cross.getCrossCnt() == 2 && File.Exists(cached("e.png"))));
		Assert.Equal(new[] { "com.a", "com.e" }, new[] { cross.getCrossPackage(0), cross.getCrossPackage(1) });
		Assert.Equal(Web + "a.png", cross.getCrossUrl(0));
		Assert.True(cross.getCrossOn());
		Assert.True(File.Exists(cached("a.png")));
		// Images of dropped packages are never downloaded.
		Assert.False(File.Exists(cached("b.png")) || File.Exists(cached("c.png")) || File.Exists(cached("d.png")));
	}

	[Fact]
	public void CrossListOutsideThePushWaitsForThePlayCounts()
	{
		CrossManager cross = korea();
		// The same settings as the native set but with no list. Since isCrossPush is false, the
		// play counts in the list decide whether it is shown.
		cross.setCrossKind("aos", "png", "hd", 0, "com.me", "", 0);
		cross.isCrossPush = false;
		bool done = false;
		// Any response sets the flag, so each request is awaited in turn.
		HttpManager.Instance.OnHttpResponse += (id, www) => done = true;

		List<int> counts = new List<int>();
		foreach (int start in new[] { cross.getPlayCnt() + 1, cross.getPlayCnt(), cross.getPlayCnt(), cross.getPlayCnt() })
		{
			// Each request is made after the CDN switch is turned off and on again.
			cross.setCrossCDNEnable(false);
			cross.setCrossCDNEnable(true);
			done = false;
			// EXEC_PLAY_COUNT 2 stays the same, and only the start count changes relative to the
			// current play count.
			HttpManager.Instance.Get(0, crossList(start, 2));
			Assert.True(until(() => done));
			counts.Add(cross.getCrossCnt());
		}
		// too few plays; the first shown list; one play skipped; shown again
		Assert.Equal(new[] { 0, 2, 0, 2 }, counts);
	}

	[Fact]
	public void NoticeListIsKeptAndThePopupCyclesThroughItsCachedImages()
	{
		CrossManager cross = korea();
		cross.setCrossKind("aos", "png", "hd", 0, "com.me", "", 0);
		cross.isCrossPush = false;
		serve("n1.png");
		serve("n3.png");
		// Request id 1 marks a notice list. The entry with an empty url is left out, so the ids
		// 11, 13 and 14 are kept as the packages, and n2 stays in the list although it is never
		// served.
		HttpManager.Instance.Get(1, serve("noti.json", "{'notilistcnt':'4','notilist':[{'url':'W/n1','id':'11'},{'url':'','id':'12'},{'url':'W/n2','id':'13'},{'url':'W/n3','id':'14'}]}"));
		Assert.True(until(() => cross.getCrossCnt() == 3 && File.Exists(cached("n3.png"))));
		Assert.Equal(new[] { "11", "13", "14" }, new[] { cross.getCrossPackage(0), cross.getCrossPackage(1), cross.getCrossPackage(2) });
		Assert.Equal(Web + "n2.png", cross.getCrossUrl(1));

		// The popup is built under a "Menu" object inside a Host.Building scope.
		using (Host.Building()) MoreSceneBuilder.CrossPopup(Make.Go("Menu").transform);
		UIManager.Instance.showPopup("CrossPopup");
		CrossPopup popup = Resources.FindObjectsOfTypeAll<CrossPopup>()[0];
		Assert.NotNull(Host.Get<Image>(popup, "_imgButton").sprite);
		// Showing the first item's image moves the index on to 1.
		Assert.Equal(1, cross.getCrossIndex());

		popup.OnClick();   // n2 was never served: on to n3, the last
		Assert.Equal(3, cross.getCrossIndex());
		Assert.False(cross.getCrossOn());
		Assert.True(popup.gameObject.activeSelf);
		popup.OnClick();
		// Each click reports the id of the item being shown: 11 first, then 14.
		Assert.Equal(new List<string> { "11", "14" }, sent(MESSAGE.MOREGAMES_GAME));
		Assert.False(popup.gameObject.activeSelf);
	}

	[Fact]
	public void MorePageIsReadyWhenItsFilesAreCachedAndFillsTheGrid()
	{
		// Besides the icons, the page needs these six images before it is ready.
		string[] etc = { "bg", "back", "gotit", "x", "more", "start" };
		foreach (string n in etc) serve(n + ".png");
		for (int i = 0; i < 12; i++) serve("icon" + i + ".png");
		MoreManager more = MoreManager.Instance;
		// The list URL is set after the files are served, so the downloads find them.
		more.strListUrl = serve("more.json", "{'BACKGROUND':'W/bg.png','BTNBACK':'W/back.png','GOTIT':'W/gotit.png','XBTN':'W/x.png','MOREBTN':'W/more.png','STARTBTN':'W/start.png','GAMES':[" +
			string.Join(",", Enumerable.Range(0, 12).Select(i => "{'PACKAGE':'com.game" + i + "','IMAGE':'W/icon" + i + ".png'}")) + "]}");

		Assert.False(more.isMoreViewOk());
		// The page becomes ready only after the list and every image are cached, with the list
		// stored as moregames.json.
		Assert.True(until(more.isMoreViewOk));
		Assert.True(File.Exists(cached("moregames.json")));
		MoreManager.IconInfo[] icons = new MoreManager.IconInfo[12];
		MoreManager.MoreEtcImgInfo etcInfo = new MoreManager.MoreEtcImgInfo();
		// Fills the given arrays through ref with package names and cached file paths.
		more.getIconlist(ref icons, ref etcInfo);
		Assert.Equal(Enumerable.Range(0, 12).Select(i => "com.game" + i), icons.Select(i => i.strPackage));
		Assert.Equal(cached("icon7.png"), icons[7].strImgfile);
		Assert.Equal(cached("bg.png"), etcInfo.strBackgroundfile);

		// portrait 2 x 6, filled column by column: button 1 holds icon 2
		UIManager.Instance.changeScene("MoreScene");
		Host.Frame();
		UIMoregames page = UnityEngine.Object.FindObjectOfType<UIMoregames>();
		MoreButton[] buttons = Host.Get<MoreButton[]>(page, "_moreBtns");
		Assert.Equal("com.game2", buttons[1].packageInfo);
		// A game that is not installed shows its icon at full colour with no overlay.
		Assert.Equal(Color.white, buttons[1]._imgIcon.color);
		Assert.False(buttons[1]._imgGotIt.enabled);
		buttons[1].OnClick();
		// The developer button sends one MOREGAMES_DEV message, separate from the game message.
		Host.Get<Image>(page, "_imgMore").GetComponent<MoreButton>().OnClick();
		Assert.Equal(new List<string> { "com.game2" }, sent(MESSAGE.MOREGAMES_GAME));
		Assert.Single(sent(MESSAGE.MOREGAMES_DEV));

		// landscape 4 x 3, the games installed: faded with the overlay
		Screen.width = 1280;
		Screen.height = 720;
		AndroidJavaObject.SetAnswer("com.velrovo.util.MoreManager", "mobi_isInstalled", true);
		page.gameObject.SetActive(false);
		// Turning the page off and on again redoes its layout for the new screen size and install
		// state.
		page.gameObject.SetActive(true);
		Assert.Equal("com.game4", buttons[1].packageInfo);
		Assert.True(buttons[1]._imgIcon.color.a < 0.5f);
		Assert.True(buttons[1]._imgGotIt.enabled);

		// The start button leaves the page for the menu after one frame.
		Host.Get<Image>(page, "_imgStart").GetComponent<MoreButton>().OnClick();
		Host.Frame();
		Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		File.Delete(cached("icon11.png"));
		// Readiness is checked against the cache each time, so one missing icon makes the page not
		// ready again.
		Assert.False(more.isMoreViewOk());
	}

	[Fact]
	public void HttpManagerReachesALocalListener_IntroFetchesTopicFile()
	{
		// Port 0 lets the system choose a free port. The listener is stopped so that HttpListener
		// can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		using HttpListener http = new HttpListener();
		http.Prefixes.Add(root);
		http.Start();
		// Echoes the method, the raw URL and the body of each request. GetContext throws once the
		// listener is disposed at the end of the test, and the catch ends the loop.
		Task.Run(() =>
		{
			try
			{
				while (true)
				{
					HttpListenerContext ctx = http.GetContext();
					string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
					ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes(ctx.Request.HttpMethod + " " + ctx.Request.RawUrl + " " + body));
					ctx.Response.Close();
				}
			}
			catch (Exception) { }
		});

		Dictionary<int, string> got = new Dictionary<int, string>();
		// Responses are stored by request id, so the order in which they arrive does not matter.
		HttpManager.Instance.OnHttpResponse += (id, www) => got[id] = www.text;
		HttpManager.Instance.Get(1, root + "list?os=aos");
		// The fields are sent form-encoded, so the space in "a b" arrives as "+".
		HttpManager.Instance.Post(2, root + "send", new Dictionary<string, string> { { "id", "7" }, { "name", "a b" } });
		// the intro's JSONLoader copies the topic file from the data folder's web/ into the cache
		Directory.CreateDirectory(Path.Combine(DataDir, "web"));
		File.WriteAllText(Path.Combine(DataDir, "web", "firebase_topic_push.json"), "{\"topic\":\"all\"}");
		UIManager.Instance.changeScene(Scenes.INTRO);
		string topic = Application.temporaryCachePath + "/topic_push.json";

		// frames of no game time: the intro stays until the downloads are done
		Assert.True(Host.RunUntil(() => got.Count == 2 && File.Exists(topic), 30000, 0f));
		// A GET has no body, which leaves a trailing space after the URL.
		Assert.Equal("GET /list?os=aos ", got[1]);
		Assert.Equal("POST /send id=7&name=a+b", got[2]);
		Assert.Equal("{\"topic\":\"all\"}", File.ReadAllText(topic));
	}
}
