/*
 * Keeps one persistent CrossManager that stores cross-promotion state in PlayerPrefs, fetches a
 * promotion feed through HttpManager, filters its entries and caches their images under
 * persistentDataPath for CrossPopup to show. Awake runs init once per process to count plays and
 * record device country and language, and Start subscribes to HttpManager responses. setCrossKind,
 * called directly or through NativeCrossSet, saves the display settings and sends a request tagged
 * 0 or 1, and OnHttpResponse routes the reply to setCrossJson or setCrossCDNJson. Both parsers
 * write a URL and a package per slot index plus a count and reset the read index, which CrossPopup
 * then walks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class CrossManager : MonoBehaviour
{
    /// <summary>
    /// Android Java class whose static methods supply the device country and language in
    /// cross_getDeviceCountry and cross_getDeviceLanguage.
    /// </summary>
    private const string className = "com.velrovo.util.CrossManager";
	/// <summary>
	/// In-memory switch read by getCrossCDNEnable; it is not persisted, starts false and is set
	/// true by init, and while it is false neither parser stores entries.
	/// </summary>
	private bool bDownLoadOn;
	/// <summary>
	/// Stored as its int value under CDN_CROSS_SCREEN_ORIENTAL; setCrossKind casts its orient
	/// argument straight to this enum, so 0 and 1 are the meaningful inputs.
	/// </summary>
	private enum Orientation {
		oriental_horizontal = 0,
		oriental_vertical = 1,
	}
	private bool noticeOn;
	private bool noticeRcved;

	//한글 국가
	public bool isKor;
	//한글 언어
	public bool isKorLan;
	/// <summary>
	/// Toast text for push opt-in, used by checkPushTopic on first registration and by setPushTopic
	/// when turning push on; the next string is the opt-out text.
	/// </summary>
	string pushonmsg = "푸시 수신동의가 처리되었습니다.";
	string pushoffmsg = "푸시 수신거부가 처리되었습니다.";
	/// <summary>
	/// Set true by setCrossKind with kind 0; it makes setCrossJson skip the play-count gate, and it
	/// makes CrossPopup skip loading and resizing the image and log PUSH_CROSS events.
	/// </summary>
	public bool isCrossPush;

	private static CrossManager _instance = null;
    /// <summary>
    /// Returns the live instance, otherwise one found in the scene, otherwise a new GameObject with
    /// the component; AddComponent runs Awake at once while _instance is still null, so the new
    /// object registers itself, runs init and survives scene loads.
    /// </summary>
    public static CrossManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CrossManager>();

                //If it is still null, create a new instance
                if (_instance == null)
                {
                    GameObject obj = new GameObject("CrossManager");
                    _instance = obj.AddComponent<CrossManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// The first instance claims the singleton and initializes; any later one destroys its whole
    /// GameObject, so init, and with it the play count, runs once per process unless
    /// purgeCrossManager clears the reference.
    /// </summary>
    void Awake ()
    {
        if (_instance == null)
        {
            //If I am the first instance, make me the Singleton
            _instance = this;
            _instance.init();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            //If a Singleton already exists and you find
            //another reference in scene, destroy it!
            Destroy(this.gameObject);
        }
    }

	/// <summary>
	/// Clears only the static reference; the next Instance access looks up or creates an object
	/// again, and that object's Awake runs init and counts another play.
	/// </summary>
	void purgeCrossManager()
	{
		_instance = null;
	}

    bool init()
    {
        // Enabling only sets the flag, because the clearing branch runs only for false; the
        // parsers need it true to store entries.
        setCrossCDNEnable(true);

        // The play count grows by one per init; setCrossJson compares it against START_PLAY_COUNT.
        setPlayCnt(getPlayCnt() + 1);

        // Country and language come from the Android side and are saved before the two-letter
        // checks below read them back from PlayerPrefs.
        setCountry(cross_getDeviceCountry());
        setLanguage(cross_getDeviceLanguage());

       	// Only the first two characters are compared, so any country value starting with "kr"
       	// matches.
       	isKor = string.Compare(getCountry(), 0 ,"kr", 0, 2 ) == 0 ;
        isKorLan = string.Compare(getLanguage(), 0 , "ko", 0,  2) == 0 ;
        isCrossPush = false;

        return true;
    }

	void Start()
	{
        // Responses are handled only once this subscription exists, so requests sent through
        // setCrossKind rely on Start having run first.
        HttpManager.Instance.OnHttpResponse += OnHttpResponse;
	}

	void setCountry(string value)
	{
		PlayerPrefs.SetString("CDN_CROSS_COUNTRY", value);
		PlayerPrefs.Save();
	}
	string getCountry()
	{
		return PlayerPrefs.GetString("CDN_CROSS_COUNTRY", string.Empty);
	}
	void setLanguage(string value)
	{
		PlayerPrefs.SetString("CDN_CROSS_LANG", value);
		PlayerPrefs.Save();
	}
	string getLanguage()
	{
		return PlayerPrefs.GetString("CDN_CROSS_LANG", string.Empty);
	}
	void setAID(string value)
	{
		PlayerPrefs.SetString("CDN_CROSS_APPID", value);
		PlayerPrefs.Save();
	}
	string getAID()
	{
		return PlayerPrefs.GetString("CDN_CROSS_APPID", string.Empty);
	}

	/// <summary>
	/// Persisted launch counter, 0 before the first init.
	/// </summary>
	public int getPlayCnt()
	{
		return PlayerPrefs.GetInt("CDN_CROSS_PLCNT", 0);
	}

	void setPlayCnt(int val)
	{
		PlayerPrefs.SetInt("CDN_CROSS_PLCNT", val);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Reads the stored image URL for a slot; unset slots return "empty", and slots beyond
	/// getCrossCnt can still hold values from an earlier, larger feed because nothing clears them.
	/// </summary>
	public string getCrossUrl(int index)
	{
		string s_key = string.Format("CDN_CROSS_URL{0}", index);

		return PlayerPrefs.GetString(s_key, "empty");
	}
	void setCrossUrl(int index, string url)
	{
		string s_key = string.Format("CDN_CROSS_URL{0}", index);

		PlayerPrefs.SetString(s_key, url);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Same slot scheme as getCrossUrl, holding the package or id that CrossPopup.OnClick sends
	/// when that slot's image is clicked.
	/// </summary>
	public string getCrossPackage(int index)
	{
		string s_key = string.Format("CDN_CROSS_PACKAGE{0}", index);

		return PlayerPrefs.GetString(s_key, "empty");
	}
	void setCrossPackage(int index, string url)
	{
		string s_key = string.Format("CDN_CROSS_PACKAGE{0}", index);
		
		PlayerPrefs.SetString(s_key, url);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Set true when a parser stores an entry, and false by setCrossCDNEnable(false) or by
	/// CrossPopup once the last slot has been passed.
	/// </summary>
	public bool getCrossOn()
	{
		return PlayerPrefs.GetInt("CDN_CROSS_ON", 0) == 1;
	}
	public void setCrossOn(bool val)
	{
		PlayerPrefs.SetInt("CDN_CROSS_ON", val ? 1 : 0);
		PlayerPrefs.Save();
	}
	public int getCrossCnt()
	{
		return PlayerPrefs.GetInt("CDN_CROSS_CNT", 0);
	}
	void setCrossCnt(int val)
	{
		PlayerPrefs.SetInt("CDN_CROSS_CNT", val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Next slot CrossPopup will show; both parsers reset it to 0 after storing a feed.
	/// </summary>
	public int getCrossIndex()
	{
		return PlayerPrefs.GetInt("CDN_CROSS_IDX", 0);
	}

	public void setCrossIndex(int val)
	{
		PlayerPrefs.SetInt("CDN_CROSS_IDX", val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Defaults to on when never written.
	/// </summary>
	bool getNotiOn()
	{
		return PlayerPrefs.GetInt("CDN_CROSS_NOTION", 1) == 1;
	}
	void setNotiOn(bool val)
	{
		PlayerPrefs.SetInt("CDN_CROSS_NOTION", val ? 1 : 0);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Names the JSON field that holds each package's id for this platform; setCrossJson reads
	/// jsonPackage[getCrossOs()].
	/// </summary>
	string getCrossOs()
	{
		return PlayerPrefs.GetString("CDN_CROSS_OS", string.Empty);
	}
	void setCrossOs(string val)
	{
		PlayerPrefs.SetString("CDN_CROSS_OS", val);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Names the JSON field that holds each package's image URL for the wanted size.
	/// </summary>
	string getCrossSize()
	{
		return PlayerPrefs.GetString("CDN_CROSS_SIZE", string.Empty);
	}
	void setCrossSize(string val)
	{
		PlayerPrefs.SetString("CDN_CROSS_SIZE", val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Extension appended after a dot to every stored image URL, and so part of the cached file
	/// name.
	/// </summary>
	string getCrossImgExt()
	{
		return PlayerPrefs.GetString("CDN_CROSS_IMGEXT", string.Empty);
	}

	void setCrossImgExt(string val)
	{
		PlayerPrefs.SetString("CDN_CROSS_IMGEXT", val);
		PlayerPrefs.Save();
	}
	
	string getNotiOnLang()
	{
		return PlayerPrefs.GetString("CDN_CROSS_NOTION_LANG", string.Empty);
	}

	void setNotiOnLang(string val)
	{
		PlayerPrefs.SetString("CDN_CROSS_NOTION_LANG", val);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Set once by checkPushTopic on its first run; after that only the stored topic is updated.
	/// </summary>
	bool getNotiRegEnd()
	{
		return PlayerPrefs.GetInt("CDN_CROSS_NOTIREGEND",0) == 1;
	}
	void setNotiRegEnd(bool val)
	{
		PlayerPrefs.SetInt("CDN_CROSS_NOTIREGEND", val ? 1 : 0);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// START_PLAY_COUNT from the last feed: the play count needed before any entry is stored.
	/// </summary>
	int getCDNCrossStartPlayCnt()
	{
		return PlayerPrefs.GetInt("CDN_CROSS_START_CNT", 0);
	}
	void setCDNCrossStartPlayCnt(int val)
	{
		PlayerPrefs.SetInt("CDN_CROSS_START_CNT",val);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Marks that the play-count gate has been passed once, so the skip counter is seeded only on
	/// that first pass.
	/// </summary>
	bool getCDNCrossStartOn()
	{
		return PlayerPrefs.GetInt("CDN_CROSS_START_ON", 0) == 1;
	}
	void setCDNCrossStartOn(bool val)
	{
		PlayerPrefs.SetInt("CDN_CROSS_START_ON",val ? 1 : 0);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// EXEC_PLAY_COUNT from the last feed: how many gated launches must pass between stored feeds.
	/// </summary>
	int getCDNCrossDelayPlayCnt()
	{
		return PlayerPrefs.GetInt("CDN_CROSS_DELAY_CNT", 0);
	}
	void setCDNCrossDelayPlayCnt(int val)
	{
		PlayerPrefs.SetInt("CDN_CROSS_DELAY_CNT",val);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Launches counted since the last stored feed; setCrossJson resets it to 0 after storing
	/// entries.
	/// </summary>
	int getCDNCrossSkipPlayCnt()
	{
		return PlayerPrefs.GetInt("CDN_CROSS_SKIP_CNT",0);
	}
	void setCDNCrossSkipPlayCnt(int val)
	{
		PlayerPrefs.SetInt("CDN_CROSS_SKIP_CNT",val);
		PlayerPrefs.Save();
	}
	string getNotiOnKoreanAppname()
	{
		return PlayerPrefs.GetString("CDN_CROSS_NOTION_KOAPPNAME", string.Empty);
	}
	void setNotiOnKoreanAppname(string val)
	{
		PlayerPrefs.SetString("CDN_CROSS_NOTION_KOAPPNAME", val);
		PlayerPrefs.Save();
	}

#region Cross Const

	/// <summary>
	/// Saves the display settings first because the response handlers read them back from
	/// PlayerPrefs. kind 0 fetches str_url as the push feed with request id 0, kind 1 builds the
	/// notification URL with request id 1, and any other kind saves the settings and sends nothing,
	/// leaving isCrossPush unchanged.
	/// </summary>
	public void setCrossKind(string str_osname, string str_imgextname, string str_sizename, int kind,
	                                    string str_aid, string str_url, int orient)
	{
        setCrossOs(str_osname);
		setCrossImgExt(str_imgextname);
		setCrossSize(str_sizename);
		setAID(str_aid);
		setCrossCDNOrientation((Orientation)orient);

		if( kind == 0 )
		{
			isCrossPush = true;
			// An empty URL sends no request, so nothing is parsed and the stored slots stay as
			// they were.
			if( !string.IsNullOrEmpty(str_url) )
			{
				HttpManager.Instance.Get(0, str_url);
			}
		}
		else if(kind == 1)
		{
			isCrossPush = false;

			// A country that is empty or the literal "null" is sent as "empty"; screen is "col" or
			// "row" from getCrossCDNOrientation.
			string s_url = string.Format("http://cross.example/ExtNotify/ExtNotify.aspx?os={0}&id={1}&country={2}&screen={3}",
						"aos",
						str_aid,
						string.IsNullOrEmpty(getCountry()) || getCountry().Equals("null") ? "empty" : getCountry(),
						getCrossCDNOrientation()
					   					  );

			HttpManager.Instance.Get(1, s_url);
		}
	}

    void OnHttpResponse(int kind, WWW www)
    {
        if(www.error != null)
		{
			Debug.LogError("[Error] " + www.error);
			return;
		}

        if(kind == 0)
        {
            setCrossJson(www.text);
		}
        else
        {
			setCrossCDNJson(www.text);
        }

    }

	/// <summary>
	/// Parses the push or promotion feed: a deny list of app ids, play-count settings and a PACKAGE
	/// array. Entries that pass the country and self checks and have both an image and an id get
	/// the next slot, and their image is downloaded unless already cached.
	/// </summary>
	void setCrossJson(string str_json)
	{
		LitJson.JsonData jsonVersionInfo = JSONParser.Read(str_json);

        if(jsonVersionInfo.Count <= 0)
        {
			Debug.LogError("json parse failed");
			return;
        }

		// DENY_APPID is a '|'-separated list; "empty" or empty turns the check off, and a match
		// with this app's id abandons the whole feed without touching stored slots.
		string s_denyappid = jsonVersionInfo["DENY_APPID"].ToString();

		string[] denyAppIds = s_denyappid.Split('|');

		if(!s_denyappid.Equals("empty") && !string.IsNullOrEmpty(s_denyappid))
		{
			for(int i = 0 ; i < denyAppIds.Length ; ++ i)
			{
				string denyAppId = denyAppIds[i];
				if( denyAppId.Equals(getAID()) )
					return;
			}
		}

		// Gate for non-push feeds. Example with START_PLAY_COUNT 3 and EXEC_PLAY_COUNT 2: launches
		// 1 and 2 return; launch 3 seeds skip to 2, raises it to 3 and proceeds, and once entries
		// are stored skip becomes 0; launch 4 raises it to 1 and returns, launch 5 reaches 2 and
		// proceeds.
		if(!isCrossPush)
		{
			
			int start_play_count = System.Convert.ToInt32(jsonVersionInfo["START_PLAY_COUNT"].ToString());
			int exec_play_count = System.Convert.ToInt32(jsonVersionInfo["EXEC_PLAY_COUNT"].ToString());

			setCDNCrossStartPlayCnt(start_play_count);
			setCDNCrossDelayPlayCnt(exec_play_count);

			// The feed's counts are saved before this return, so they are kept even on launches
			// that store nothing.
			if(getPlayCnt() < start_play_count)
				return;

			if(!getCDNCrossStartOn())
			{
				setCDNCrossStartOn(true);
				setCDNCrossSkipPlayCnt(exec_play_count);
			}

			setCDNCrossSkipPlayCnt(getCDNCrossSkipPlayCnt() + 1);

			if(getCDNCrossSkipPlayCnt() < exec_play_count)
				return;
			
		}

		int index = 0;
		int package_cnt = jsonVersionInfo["PACKAGE"].Count;

		for(int i = 0 ; i < package_cnt ; ++ i)
		{
			LitJson.JsonData jsonPackage = jsonVersionInfo["PACKAGE"][i];

			// Both country lists are '|'-separated; "empty", empty or "all" turns a list off, and
			// when both are active the allow list decides and the deny list is ignored.
			string s_allowcountrycode = jsonPackage["ALLOW_CONTRY_CODE"].ToString();
			string[] s_allowcontry_array = s_allowcountrycode.Split('|');
			
			string s_denycontrycode = jsonPackage["DENY_CONTRY_CODE"].ToString();
			string[] s_denycontry_array = s_denycontrycode.Split('|');

			// Missing or empty field values become "empty" so one sentinel check below covers both
			// cases.
			string s_imageUrl = jsonPackage[getCrossSize()].ToString();

			if(string.IsNullOrEmpty(s_imageUrl))
			{
				s_imageUrl = "empty";
			}

			string s_packageId = jsonPackage[getCrossOs()].ToString();

			if(string.IsNullOrEmpty(s_packageId))
			{
				s_packageId = "empty";
			}

			bool bAllowContryCheck =  !( s_allowcountrycode.Equals("empty") || string.IsNullOrEmpty(s_allowcountrycode) || s_allowcountrycode.Equals("all"));
			bool bDenyContryCheck =   !( s_denycontrycode.Equals("empty") || string.IsNullOrEmpty(s_denycontrycode) || s_denycontrycode.Equals("all"));

			// Without a known device country, any entry limited by country is skipped.
			if( (getCountry().Equals("null") || string.IsNullOrEmpty(getCountry()) ) && (bAllowContryCheck || bDenyContryCheck))
				continue;

			//자기자신은 광고를 건너띈다
			if( getAID().Equals(s_packageId) )
				continue;

			//국가에 따른 건너뜀 체크

			bool skipForCountry = false;

			// Compares the first two characters of the device country with each code, so country
			// "kr" against list "jp|kr" clears the skip; in the deny branch the same match sets
			// it.
			if(bAllowContryCheck)
			{
				skipForCountry = true;

				for(int j = 0 ; j < s_allowcontry_array.Length ; ++ j)
				{
					string countryCode = s_allowcontry_array[j];

					if(string.Compare(getCountry(), 0 , countryCode, 0 , 2 ) == 0)
					{
						skipForCountry = false;
						continue;
					}
				}
			}
			else if(bDenyContryCheck)
			{
				skipForCountry = false;

				for(int j = 0 ; j < s_denycontry_array.Length ; ++ j)
				{
					string countryCode = s_denycontry_array[j];

					if(string.Compare(getCountry(), 0 , countryCode, 0 , 2 ) == 0)
					{
						skipForCountry = true;
						continue;
					}
				}
			}

			//광고를 건너띈다
			if(skipForCountry)
				continue;

			// Example: an image URL ending in "/p/a1" with extension "png" is stored with ".png"
			// appended and cached as persistentDataPath/a1.png. Slots are numbered only over
			// accepted entries, so index can trail i.
			if(getCrossCDNEnable() && !s_imageUrl.Equals("empty") && !s_packageId.Equals("empty"))
			{
				s_imageUrl +=".";
				s_imageUrl += getCrossImgExt();

				setCrossOn(true);
				setCrossUrl(index, s_imageUrl);
				setCrossPackage(index,s_packageId);

				bool bExists = false;
				string str_fullpath = getCacheFilePath(s_imageUrl);
							
				// File.Exists returns false for a null path, so a URL with no usable file name
				// still starts LoadImage, which then returns at once.
				if(File.Exists(str_fullpath))
				{
					bExists = true;
				}
							
				if(!bExists)
				{
					StartCoroutine(LoadImage(s_imageUrl));
				}

				index ++;
			}
		}
		
		// Count and read index are written even when no entry passed; getCrossOn is only ever set
		// true in this method.
		setCrossCnt(index);
		setCrossIndex(0);

		// Starts the next EXEC_PLAY_COUNT wait after a non-push feed, as in the example above.
		if(getCrossOn() && !isCrossPush)
		{
			setCDNCrossSkipPlayCnt(0);
		}
	}
	
	/// <summary>
	/// Uses the text after the last '/' as the cache file name and returns null when that is empty,
	/// "." or "..", contains a path part or has invalid file-name characters; a URL ending in
	/// "/img/banner.png" gives persistentDataPath/banner.png.
	/// </summary>
	private static string getCacheFilePath(string url)
	{
		string name = url.Substring(url.LastIndexOf('/') + 1);
		if(name.Length == 0 || name == "." || name == ".." || name != Path.GetFileName(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			return null;
		return Application.persistentDataPath + "/" + name;
	}

	/// <summary>
	/// Downloads url into its cache path; a null path or a zero-size response writes nothing, and
	/// an existing file of the same name is overwritten.
	/// </summary>
	private IEnumerator LoadImage(string url)
	{
		string str_fullpath = getCacheFilePath(url);
		if(str_fullpath == null)
		{
			yield break;
		}

		WWW www = new WWW(url);
		yield return www;
		
		if(www.size == 0)
		{
			www.Dispose();
			yield break;
		}

		byte[] bytes = www.bytes;
		File.WriteAllBytes(str_fullpath, bytes);
		
		www.Dispose();
		www = null;
		yield return null;
		
	}

	/// <summary>
	/// The stored value defaults to vertical; vertical gives "col" and any other value "row".
	/// </summary>
	string getCrossCDNOrientation()
	{
		int nVal = PlayerPrefs.GetInt("CDN_CROSS_SCREEN_ORIENTAL", (int)Orientation.oriental_vertical);
		
		if( nVal == (int)Orientation.oriental_vertical )
		{
			return "col";
		}
		else
		{
			return "row";
		}
	}
	
	void setCrossCDNOrientation(Orientation dir)
	{
		PlayerPrefs.SetInt("CDN_CROSS_SCREEN_ORIENTAL", (int)dir);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Parses the notification list: when notilistcnt is above 0, each notilist entry with both a
	/// url and an id fills the next slot just as setCrossJson does, without deny, country or
	/// play-count checks.
	/// </summary>
	void setCrossCDNJson(string str_json)
	{
		LitJson.JsonData jsonVersionInfo = JSONParser.Read(str_json);
		
		if(jsonVersionInfo.Count <= 0)
		{
			Debug.LogError("json parse error");
			return;
		}

		if(int.Parse(jsonVersionInfo["notilistcnt"].ToString()) <= 0)
		{
			return;
		}
		LitJson.JsonData jsonNotilist = jsonVersionInfo["notilist"];

		int index = 0;
		int popup_count = jsonNotilist.Count;
		for(int i = 0 ; i < popup_count ; ++ i)
		{
			LitJson.JsonData jsonPopup = jsonNotilist[i];
			
			string s_url = jsonPopup["url"].ToString();
			
			if(string.IsNullOrEmpty(s_url))
			{
				s_url = "empty";
			}
			
			string s_id = jsonPopup["id"].ToString();
			
			if(string.IsNullOrEmpty(s_id))
			{
				s_id = "empty";
			}
			
			if(getCrossCDNEnable() && !s_url.Equals("empty") && !s_id.Equals("empty"))
			{
				s_url = string.Format("{0}.{1}",s_url,getCrossImgExt());
				setCrossOn(true);
				setCrossUrl(index, s_url);
				setCrossPackage(index, s_id);
				
				string str_fullpath = getCacheFilePath(s_url);
				
				if(!File.Exists(str_fullpath))
				{
					StartCoroutine(LoadImage(s_url));
				}
				
				index ++;
			}
		}
		
		setCrossCnt(index);
		setCrossIndex(0);
	}

	/// <summary>
	/// Both parsers check this before storing an entry.
	/// </summary>
	bool getCrossCDNEnable()
	{
		return bDownLoadOn;
	}

	/// <summary>
	/// Disabling also clears on, count and index so CrossPopup finds nothing to show.
	/// </summary>
	public void setCrossCDNEnable(bool val)
	{
		bDownLoadOn = val;
		if( !val )
		{
			setCrossOn(false);
			setCrossCnt(0);	
			setCrossIndex(0);
		}
	}
#endregion


#region Cross Notice

	/// <summary>
	/// Maps the stored language to a topic named notion_ plus a code and keeps it in PlayerPrefs.
	/// The first run marks registration done, turns notices on and, for Korean, toasts the opt-in
	/// message with the app name and date; later runs only replace the topic when the language now
	/// maps elsewhere.
	/// </summary>
	void checkPushTopic()
	{
		string str = string.Empty;
		bool isKoreanLanguage = false;

		//종교적으로 위험성이 있어 언어로 통합 : kr, tw, cn, jp
		if(string.Compare(getLanguage(), 0, "ko", 0, 2) == 0)		//Korean
        {
            str = string.Format("notion_{0}", "ko");
            isKoreanLanguage = true;
        }
		else if(string.Compare(getLanguage(), 0, "ja", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "ja");
        }
        else if(string.Compare(getLanguage(), 0, "zh", 0, 2) == 0)
        {
            // Chinese variants: zh_TW, zh_HK, zh-hant and zh-hk map to zh_tw; zh_CN, zh-hans and
            // any other zh value map to zh_cn. Each check compares only as many characters as its
            // literal has.
            if(string.Compare(getLanguage(), 0, "zh_CN", 0, 5) == 0)
            {
                str = string.Format("notion_{0}", "zh_cn");
            }
            else if(string.Compare(getLanguage(), 0, "zh_TW", 0, 5) == 0)
            {
                str = string.Format("notion_{0}", "zh_tw");
            }
            else if(string.Compare(getLanguage(), 0, "zh_HK", 0, 5) == 0)
            {
                str = string.Format("notion_{0}", "zh_tw");
            }
            else if(string.Compare(getLanguage(), 0, "zh-hant", 0, 7) == 0)
            {
                str = string.Format("notion_{0}", "zh_tw");
            }
            else if(string.Compare(getLanguage(), 0, "zh-hk", 0, 5) == 0)
            {
                str = string.Format("notion_{0}", "zh_tw");
            }
            else if(string.Compare(getLanguage(), 0, "zh-hans", 0, 7) == 0)
            {
                str = string.Format("notion_{0}", "zh_cn");
            }
            else
            {
                str = string.Format("notion_{0}", "zh_cn");
            }
        }
        else if(string.Compare(getLanguage(), 0, "es", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "es");
        }
        else if(string.Compare(getLanguage(), 0, "ru", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "ru");
        }
        else if(string.Compare(getLanguage(), 0, "pt", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "pt");
        }
        else if(string.Compare(getLanguage(), 0, "de", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "de");
        }
        else if(string.Compare(getLanguage(), 0, "fr", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "fr");
        }
        else if(string.Compare(getLanguage(), 0, "it", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "it");
        }
        else if(string.Compare(getLanguage(), 0, "th", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "th");
        }
        else if(string.Compare(getLanguage(), 0, "in", 0, 2) == 0 || string.Compare(getLanguage(), 0, "id", 0, 2) == 0)
        {
            // Both "in" and "id" prefixes share the topic notion_in; any unlisted language falls
            // back to notion_en.
            str = string.Format("notion_{0}", "in");
        }
        else if(string.Compare(getLanguage(), 0, "vi", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "vi");
        }
        else if(string.Compare(getLanguage(), 0, "hi", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "hi");
        }
        else if(string.Compare(getLanguage(), 0, "tr", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "tr");
        }
        else
        {
            str = string.Format("notion_{0}", "en");
        }
		
		if(!getNotiRegEnd()) 
		{
			setNotiRegEnd(true);
			setNotiOn(true);
			setNotiOnLang(str);

			if(isKoreanLanguage)
			{
				DateTime dt = DateTime.Now;
				
				string strMsg = string.Format("[{0}] {1} ({2}-{3}-{4})", getNotiOnKoreanAppname(), pushonmsg, dt.Year, dt.Month, dt.Day);
				cross_toast(strMsg);
			} 
		}
		else if(getNotiRegEnd() && !str.Equals(getNotiOnLang()))
		{
			//지역변경
			setNotiOnLang(str);
		}
	}

	/// <summary>
	/// Uses the same language mapping as checkPushTopic but only stores the on or off flag and, for
	/// Korean, toasts the matching message; the stored topic is not changed.
	/// </summary>
	void setPushTopic(bool bPushOn)
	{
		string str = string.Empty;
		bool isKoreanLanguage = false;

		//종교적으로 위험성이 있어 언어로 구분  : kr, tw, cn, jp
		if(string.Compare(getLanguage(), 0 , "ko", 0, 2) == 0)		//Korean
        {
            str = string.Format("notion_{0}", "ko");
            isKoreanLanguage = true;
        }
		else if(string.Compare(getLanguage(), 0, "ja", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "ja");
        }
        else if(string.Compare(getLanguage(), 0, "zh", 0, 2) == 0)
        {
            if(string.Compare(getLanguage(), 0, "zh_CN", 0, 5) == 0)
            {
                str = string.Format("notion_{0}", "zh_cn");
            }
            else if(string.Compare(getLanguage(), 0, "zh_TW", 0, 5) == 0)
            {
                str = string.Format("notion_{0}", "zh_tw");
            }
			else if(string.Compare(getLanguage(), 0, "zh_HK", 0, 5) == 0) 
            {
                str = string.Format("notion_{0}", "zh_tw");
            }
            else if(string.Compare(getLanguage(), 0, "zh-hant", 0, 7) == 0)
            {
                str = string.Format("notion_{0}", "zh_tw");
            }
            else if(string.Compare(getLanguage(), 0, "zh-hk", 0, 5) == 0)
            {
                str = string.Format("notion_{0}", "zh_tw");
            }
            else if(string.Compare(getLanguage(), 0, "zh-hans", 0, 7) == 0)
            {
                str = string.Format("notion_{0}", "zh_cn");
            }
            else
            {
                str = string.Format("notion_{0}", "zh_cn");
            }
        }
        else if(string.Compare(getLanguage(), 0, "es", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "es");
        }
        else if(string.Compare(getLanguage(), 0, "ru", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "ru");
        }
        else if(string.Compare(getLanguage(), 0, "pt", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "pt");
        }
        else if(string.Compare(getLanguage(), 0, "de", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "de");
        }
        else if(string.Compare(getLanguage(), 0, "fr", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "fr");
        }
        else if(string.Compare(getLanguage(), 0, "it", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "it");
        }
        else if(string.Compare(getLanguage(), 0, "th", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "th");
        }
        else if(string.Compare(getLanguage(), 0, "in", 0, 2) == 0 || string.Compare(getLanguage(), 0, "id", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "in");
        }
        else if(string.Compare(getLanguage(), 0, "vi", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "vi");
        }
        else if(string.Compare(getLanguage(), 0, "hi", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "hi");
        }
        else if(string.Compare(getLanguage(), 0, "tr", 0, 2) == 0)
        {
            str = string.Format("notion_{0}", "tr");
        }
        else
        {
            str = string.Format("notion_{0}", "en");
        }
		
		setNotiOn(bPushOn);

		if(isKoreanLanguage)
		{
			string strMsg;
			DateTime dt = DateTime.Now;

			if(bPushOn)
			{
				strMsg = string.Format("[{0}] {1} ({2}-{3}-{4})", getNotiOnKoreanAppname(), pushonmsg, dt.Year, dt.Month, dt.Day);
			}
			else
			{
				strMsg = string.Format("[{0}] {1} ({2}-{3}-{4})", getNotiOnKoreanAppname(), pushoffmsg, dt.Year, dt.Month, dt.Day);
			}
			cross_toast(strMsg);
		}
	}

#endregion


	void cross_toast(string message)
	{
	}


#region JAVA

	/// <summary>
	/// Calls the static cross_getCountry on the Android class; the using block disposes the class
	/// handle after the call.
	/// </summary>
	string cross_getDeviceCountry()
	{
		string str = null;

		using(var cls = new AndroidJavaClass(className))
		{
			str = cls.CallStatic<string>("cross_getCountry");
		}

		return str;
	}
	
	/// <summary>
	/// Same pattern as cross_getDeviceCountry, calling cross_getLanguage.
	/// </summary>
	string cross_getDeviceLanguage()
	{
		string str = null;
		
		using(var cls = new AndroidJavaClass(className))
		{
			str = cls.CallStatic<string>("cross_getLanguage");
		}
		
		return str;
	}

#endregion

#region iOS Native

	/// <summary>
	/// Takes seven '|'-separated fields in the order listed below and passes them to setCrossKind;
	/// any other count is ignored, and a non-numeric kind or orientation field makes int.Parse
	/// throw.
	/// </summary>
	void NativeCrossSet(string value)
	{
		string[] fields = value.Split('|');

		// osName imageType sizeType notitype aid url orientType
		if(fields.Length == 7)
		{
			setCrossKind(fields[0], fields[1], fields[2], int.Parse(fields[3]), fields[4], fields[5], int.Parse(fields[6]));
		}
	}



	#endregion
}
