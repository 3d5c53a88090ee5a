/*
 * Keeps the more-games page's list and its image files in Application.persistentDataPath. At start
 * it fetches the list from strListUrl over WWW, keeps it as moregames.json and has ImageLoader cache
 * each image the list names that is not there yet. The page is ready (isMoreViewOk) when the list
 * holds twelve games and all its images are cached. getIconlist fills the twelve icons (package,
 * image file, installed or not as the Android side answers) and the page's other images; the screen
 * mode follows the screen's shape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Kept across scene loads as the single instance: Awake loads the list saved by an earlier run,
/// then Start fetches a fresh one in the background.
/// </summary>
public class MoreManager : MonoBehaviour
{
	private const string className = "com.velrovo.util.MoreManager";
	private const string listFile = "moregames.json";
	public const int ICON_COUNT = 12;
	private static readonly string[] etcKeys = {"BACKGROUND", "BTNBACK", "GOTIT", "XBTN", "MOREBTN", "STARTBTN"};

	public enum MOBI_EXIST
	{
		_notexist = 0,
		_exist = 1,
	}

	public enum MOBI_SCREEN
	{
		_portrait = 0,
		_landscape = 1,
	}

	public struct IconInfo
	{
		public string strPackage;
		public string strImgfile;
		public MOBI_EXIST nExist;
	}

	public struct MoreEtcImgInfo
	{
		public string strBackgroundfile;
		public string strBtnbackfile;
		public string strGotitfile;
		public string strXbtnfile;
		public string strMorebtnfile;
		public string strStartbtnfile;
	}

	// 더보기 목록 주소
	public string strListUrl = "http://cdn.example/MoreGames/moregames.json";

	private LitJson.JsonData m_jsonList;
	private ImageLoader m_imageLoader;

	private static MoreManager _instance = null;
	/// <summary>
	/// Uses a MoreManager already in the scene if one exists; otherwise it makes a new GameObject
	/// for it, whose Awake then claims the instance.
	/// </summary>
	public static MoreManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<MoreManager>();

				if(_instance == null)
				{
					GameObject obj = new GameObject("MoreManager");
					_instance = obj.AddComponent<MoreManager>();
				}
			}
			return _instance;
		}
	}

	// 세로모드(0), 가로모드(1)
	public MOBI_SCREEN m_cScreen
	{
		// A square screen counts as portrait; for example, 1080 by 1920 gives portrait and 1920 by
		// 1080 gives landscape.
		get
		{
			return Screen.width > Screen.height ? MOBI_SCREEN._landscape : MOBI_SCREEN._portrait;
		}
	}

	void Awake()
	{
		// A second MoreManager, for example one placed in a scene that is loaded again, destroys
		// its own GameObject so only the first one survives.
		if(_instance == null || _instance == this)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);

			m_imageLoader = gameObject.AddComponent<ImageLoader>();

			string str_fullpath = Application.persistentDataPath + "/" + listFile;
			// The list saved by an earlier download lets the page be ready before this run's
			// download ends.
			if(File.Exists(str_fullpath))
			{
				setList(File.ReadAllText(str_fullpath));
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		StartCoroutine(LoadList());
	}

	private IEnumerator LoadList()
	{
		WWW www = new WWW(strListUrl);
		yield return www;

		// Only a list that parses into at least one entry is saved and replaces the one in memory;
		// after a failed download or unreadable text, the earlier list and file stay.
		if(www.error == null && setList(www.text))
		{
			File.WriteAllBytes(Application.persistentDataPath + "/" + listFile, www.bytes);

			foreach(string url in getImageUrls())
			{
				// Images already in the cache are not fetched again; a load is started for each
				// url whose cache file is missing.
				if(!File.Exists(ImageLoader.getCacheFilePath(url)))
				{
					m_imageLoader.Start_ImageLoad(url);
				}
			}
		}

		www.Dispose();
	}

	private bool setList(string str_json)
	{
		LitJson.JsonData jsonList = JSONParser.Read(str_json);

		// JSONParser returns an empty object for text that is not JSON, so it is rejected here
		// along with an empty array or object.
		if(jsonList.Count <= 0)
		{
			Debug.LogError("json parse failed");
			return false;
		}

		m_jsonList = jsonList;
		return true;
	}

	private List<string> getImageUrls()
	{
		// The six page images come first, in etcKeys order, then each game's IMAGE in list order.
		List<string> urls = new List<string>();

		for(int i = 0 ; i < etcKeys.Length ; ++ i)
		{
			urls.Add(m_jsonList[etcKeys[i]].ToString());
		}

		LitJson.JsonData jsonGames = m_jsonList["GAMES"];
		for(int i = 0 ; i < jsonGames.Count ; ++ i)
		{
			urls.Add(jsonGames[i]["IMAGE"].ToString());
		}

		return urls;
	}

	public bool isMoreViewOk()
	{
		// Not ready until a list is loaded and it holds at least twelve games; a single uncached
		// image also keeps the page closed.
		if(m_jsonList == null || m_jsonList["GAMES"].Count < ICON_COUNT)
			return false;

		foreach(string url in getImageUrls())
		{
			if(!File.Exists(ImageLoader.getCacheFilePath(url)))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Needs a loaded list with at least iconInfo.Length games; callers should check isMoreViewOk
	/// first.
	/// </summary>
	public void getIconlist(ref IconInfo[] iconInfo, ref MoreEtcImgInfo etcInfo)
	{
		LitJson.JsonData jsonGames = m_jsonList["GAMES"];

		for(int i = 0 ; i < iconInfo.Length ; ++ i)
		{
			iconInfo[i].strPackage = jsonGames[i]["PACKAGE"].ToString();
			iconInfo[i].strImgfile = ImageLoader.getCacheFilePath(jsonGames[i]["IMAGE"].ToString());
			// Asks the Android side once for each icon, so each call to getIconlist reflects the
			// apps installed right now.
			iconInfo[i].nExist = mobi_isInstalled(iconInfo[i].strPackage) ? MOBI_EXIST._exist : MOBI_EXIST._notexist;
		}

		etcInfo.strBackgroundfile = ImageLoader.getCacheFilePath(m_jsonList["BACKGROUND"].ToString());
		etcInfo.strBtnbackfile = ImageLoader.getCacheFilePath(m_jsonList["BTNBACK"].ToString());
		etcInfo.strGotitfile = ImageLoader.getCacheFilePath(m_jsonList["GOTIT"].ToString());
		etcInfo.strXbtnfile = ImageLoader.getCacheFilePath(m_jsonList["XBTN"].ToString());
		etcInfo.strMorebtnfile = ImageLoader.getCacheFilePath(m_jsonList["MOREBTN"].ToString());
		etcInfo.strStartbtnfile = ImageLoader.getCacheFilePath(m_jsonList["STARTBTN"].ToString());
	}

#region JAVA

	bool mobi_isInstalled(string str_package)
	{
		bool b_installed = false;

		// The using block disposes the Java class handle as soon as the answer is back.
		using(var cls = new AndroidJavaClass(className))
		{
			b_installed = cls.CallStatic<bool>("mobi_isInstalled", str_package);
		}

		return b_installed;
	}

#endregion
}
