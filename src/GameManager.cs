/*
 * Holds game-wide state as a persistent singleton: the mode, stage scores and rewards, sign-in,
 * multiplayer match data and packet buffers, device codes and in-app prices. Most fields are
 * written by Adapter's callbacks and read by game code. Some setters fire side effects: signing in
 * starts achievements, leaderboards and a saved-game load, and a ball change raises an event.
 * Device codes and the language are fetched through Adapter on first read and cached, and the
 * language setter also switches the localization language.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text;

public class GameManager : MonoBehaviour
{
	// =========================================================
	// static valuable
	// =========================================================
	private static GameManager _instance = null;
	/// <summary>
	/// Creates the object on first access and marks it to survive scene loads. Unlike Adapter, it
	/// does not look for an existing instance in the scene first.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("GameManager");
				_instance = obj.AddComponent<GameManager>();
				DontDestroyOnLoad(obj);
			}

			return _instance;
		}
	}
	
	
	// =========================================================
	// game valuable
	// =========================================================
	public enum GameModeType
	{
		STAGE = 0,
		OFFLINE,
		MULTI,
		PIN_100
	}
	public GameModeType gameMode { get; set; }
	
	// stage score
    public int stageScore1 { get; set; }
    public int stageScore2 { get; set; }
    public int stageScore3 { get; set; }
	public int stageScorePerfect { get; set; }
	
	// stage reward
    public int stageReward1 { get; set; }
    public int stageReward2 { get; set; }
    public int stageReward3 { get; set; }
	public int stageRewardPerfect { get; set; }
	
	// bonus stage (7 롤) 보상
	public int bonusRewardChip { get; set; }
    public RewardType bonusRewardType1 { get; set; }
    public RewardType bonusRewardType2 { get; set; }
    public RewardType bonusRewardType3 { get; set; }
	public RewardType bonusRewardTypePerfect { get; set; }
	
	
	public bool isBonusStage { get; set; }
	public int continueCount { get; set; }
	
	/// <summary>
	/// 로그인을 하고 있는 상태인가?
	/// </summary>
	private bool 	_isSignin;
	/// <summary>
	/// Setting true, even when it is already true, checks achievements, submits leaderboards and
	/// asks the platform to load the saved game. Setting false only stores the value.
	/// </summary>
	public bool isSignin 
	{
		set 
		{	
            _isSignin = value;
            if (_isSignin)
            {
                PlayerInfo.Instance.checkAchievements();
                PlayerInfo.Instance.submitAllLeaderboards();
                Adapter.Instance.send(MESSAGE.LOAD_SAVEDGAME);
            }
		}
		get { return _isSignin; }
	}
	

	public long 	bettingPrice	{ get; set; }
	public int 		isWin 			{ get; set; }
      
	public bool 	isComputer		{ get; set; }

    public int startPlayer {get; set;}

	// 선택한 공 정보
	private int _enemyBallType;
	public delegate void enemyBallEquip(int index);
	public event enemyBallEquip enemyBallChange;
	/// <summary>
	/// Every assignment, including one with the same value, raises enemyBallChange with the new
	/// index if anyone is subscribed.
	/// </summary>
	public int enemyBallType
	{
		set
        {
			_enemyBallType = value;
			if (enemyBallChange != null)
			{
				enemyBallChange(_enemyBallType);
			}
		}
		get { return _enemyBallType; }
	}

	public int multiBGInfo 	{ get; set; }
    /// <summary>
    /// Builds a fresh 12-byte record on every read, in the layout that Adapter.gamestart parses.
    /// The background byte is random from 0 to 4, so two reads can differ.
    /// </summary>
    public byte[] myMultiInfo
    {
        get
        {
            byte[] ret = new byte[12];
            // 국가 코드 
            if (Instance.myNational.Equals("none"))
            {
                // "none" is encoded as two zero bytes; any other code copies its first two UTF-8
                // bytes.
                ret[0] = 0;
                ret[1] = 0;
            }
            else
            {
                byte[] nation = System.Text.Encoding.UTF8.GetBytes(Instance.myNational); 
                Array.Copy(nation, 0, ret, 0, 2);
            }

            // 승리횟수
            byte[] countBytes = BitConverter.GetBytes(PlayerInfo.Instance.win);
            // BitConverter writes 4 bytes in platform byte order, filling bytes 2 to 5 with wins
            // and, below, bytes 6 to 9 with total plays.
            Array.Copy(countBytes, 0, ret, 2, 4);

            // 총 플레이횟수
            countBytes = BitConverter.GetBytes(PlayerInfo.Instance.totalPlay);
            Array.Copy(countBytes, 0, ret, 6, 4);
			
			ret[10] = (byte)PlayerInfo.Instance.equipBall;

            int bg = UnityEngine.Random.Range(0, 5);
            ret[11] = (byte)bg;

            return ret;
        }
    }
	public bool isSkipRound	{ get; set;}  
	public bool isReadyForStart {get; set;}
	
	public bool isKorVer
	{
		get
		{
			// true 이면 korea version
			bool isSelectKorea 		= myLanguage.Equals("ko");
			bool isNoneNationalCode = myNational.Equals("none"); 
			bool isKoreanDevice     = myNational.Equals("kr");

			return false;
		}
	}
	
	public bool isRealKorVer
	{
		get
		{
			// true 이면 korea version
			bool isSelectKorea 		= myLanguage.Equals("ko");
			bool isNoneNationalCode = myNational.Equals("none"); 
			bool isKoreanDevice     = myNational.Equals("kr");

			// True when the language is "ko", the nation is "kr", or no nation code is known.
			return (isSelectKorea || isNoneNationalCode || isKoreanDevice);
		}
	}
	
	
	// =========================================================
	// multi stage
	// =========================================================
	// 멀티 플레이를 위한 패킷 변수
    public struct PIN_INFO
	{
		public PIN_INFO(float delayTime, bool isKinematic)
		{
			_delayTime 		= delayTime;
			_isKinematic 	= isKinematic;
		}
		
        public float _delayTime;
        public bool  _isKinematic;
    }
	
    /// <summary>
    /// Buffers for multiplayer packets. The pin arrays hold ten entries each, and Adapter's
    /// byte-array callbacks fill multiData (code 3) and _multiMessage (MULTI_MESSAGE).
    /// </summary>
    public List<Vector3>    _sendVector         = new List<Vector3>();
    public List<Vector3>    _receiveVector      = new List<Vector3>();
    
    public PIN_INFO[]       _sendPinInfo        = new PIN_INFO[10];
    public PIN_INFO[]       _receivePinInfo     = new PIN_INFO[10];
	
    public Queue<byte[]>    multiData   = new Queue<byte[]>();
    public Queue<int>       _multiMessage = new Queue<int>();

	private string _versionName;
	public string versionName
	{
		get
		{
			// Fetched from the platform while the cache is empty. Because the platform getter
			// falls back to "1.0.0", later reads use the cache.
			if( string.IsNullOrEmpty(_versionName) )
			{
				_versionName = Adapter.Instance.getVersionName();
			}	
			
			return _versionName;
		}
	}
	
	private string _myNational;
	public string myNational
	{
		get 
		{
			// A null or empty cache triggers a platform query, which yields "none" when no code is
			// available.
			if(string.IsNullOrEmpty(_myNational))
			{
				_myNational = Adapter.Instance.getNationalCode();
			}
			
			// Codes longer than two characters are cut to their first two, so a five-character
			// code returns its first two characters. "none" is kept whole.
			if(_myNational.Length > 2 && !_myNational.Equals("none"))
			{
				return _myNational.Substring(0, 2);
			}
			else
			{
				return _myNational;
			}
		}
		set
		{
			_myNational = value;
		}
	}
	
	
	private string _myLanguage;
	public string myLanguage
	{
		get{
			if(string.IsNullOrEmpty(_myLanguage))
			{
				// Assigns through the property setter rather than the field, so the first read
				// also selects the localization language.
				myLanguage = Adapter.Instance.getLanguageCode();
			}
			return _myLanguage;
		}
		set
		{
			_myLanguage = value;
			
			// Null or empty becomes "en", and any code not listed below also maps to English.
			if(string.IsNullOrEmpty(_myLanguage))
			{
				_myLanguage = "en";
			}
			
			// change resource file using by languageCode..
			if (_myLanguage.Equals("ko"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.ko;
			}
			else if (_myLanguage.Equals("ja"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.ja;
			}
			else if (_myLanguage.Equals("zhc"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.zhc;
			}
			else if (_myLanguage.Equals("zht"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.zht;
			}
			else if (_myLanguage.Equals("de"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.de;
			}
			else if (_myLanguage.Equals("it"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.it;
			}
			else if (_myLanguage.Equals("es"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.es;
			}
			else if (_myLanguage.Equals("fr"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.fr;
			}
			else if (_myLanguage.Equals("id"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.id;
			}
			else if (_myLanguage.Equals("pt"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.pt;
			}
			else if (_myLanguage.Equals("vi"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.vi;
			}
			else if (_myLanguage.Equals("tr"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.tr;
			}
			else if (_myLanguage.Equals("th"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.th;
			}
			else if (_myLanguage.Equals("ru"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.ru;
			}
            else if (_myLanguage.Equals("hi"))
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.hi;
			}
			else
			{
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.en;
			}
		}
	}

    /// <summary>
    /// These defaults are shown until the platform supplies values. enemyNational accepts any
    /// value, while the two name setters ignore null or empty.
    /// </summary>
    private string _enemyNational       = "none";
    private string _myName              = "ME";
    private string _enemyName           = "Player";
	
    public string enemyNational
    {
        get
        {
            return _enemyNational;
        }
        set
        {
            _enemyNational = value;
        }
    }
	
    public string myName
    {
        get{
            return _myName;
        }
        set{
            // Null or empty names are ignored, so the defaults "ME" and "Player" remain.
            if (!string.IsNullOrEmpty(value))
            {
                _myName = value;
            }
        }
    }
	
	public string enemyName
	{
		get{
			return _enemyName;
		}
		set
		{
            if (!string.IsNullOrEmpty(value))
            {
                _enemyName = value;
            }
		}
	}
	
	public int enemyWin			{ get; set; }
	public int enemyTotalPlay	{ get; set; }
	
	// inapp price
	private string[] _price = new string[9];
	public void setInappPrice(string price)
	{
		// Expects exactly nine '|'-separated prices. Any other count replaces every price with
		// "BUY".
		string[] split = price.Split('|');
		if (split.Length == _price.Length)
		{
			_price = split;
		}
		else
		{
			for (int i = 0; i < _price.Length; ++i)
			{
				_price[i] = "BUY";
			}
		}
	}
	public string getInappPrice(int index)
	{
		// The index must be from 0 to 8, and an unset slot shows "BUY".
		if (string.IsNullOrEmpty(_price[index]))
		{
			return "BUY";
		}
		return _price[index];
	}
	
	// purchase item reword
	public void rewardInappPurchase(int index)
	{
		// Maps a purchase index to its reward bundle through PlayerInfo's properties. Indexes
		// outside 0 to 8 grant nothing.
		switch (index)
		{
            case 0:
                PlayerInfo.Instance.Diamond         += 15;   
                break;

            case 1:
                PlayerInfo.Instance.Diamond         += 26;
                break;

            case 2:
                PlayerInfo.Instance.Diamond         += 55;
                break;

            case 3:
                PlayerInfo.Instance.Diamond         += 173;
                break;

            case 4:
                PlayerInfo.Instance.Diamond         += 300;
                break; 

            case 5:
                PlayerInfo.Instance.Diamond         += 625;   
                break;

            case 6:
                PlayerInfo.Instance.Diamond         += 20;
                PlayerInfo.Instance.Gold            += 40000;
                PlayerInfo.Instance.Item_SizeUp     += 2;
                PlayerInfo.Instance.Item_NoGutter   += 2;
                PlayerInfo.Instance.Item_BonusPin   += 2;
                break;

            case 7:
                PlayerInfo.Instance.Diamond     += 100;
                PlayerInfo.Instance.Gold        += 200000;
                break;

            case 8:
                PlayerInfo.Instance.Item_SizeUp     += 10;
                PlayerInfo.Instance.Item_NoGutter   += 10;
                PlayerInfo.Instance.Item_BonusPin   += 10;

                PlayerInfo.Instance.Item_TwinBall   += 15;
                PlayerInfo.Instance.Item_GhostBall  += 15;   
                break;

            default:
                break;
		}
	}
    
	// special offers
	public bool isCheckSpecialPackage {get;set;}
    
    // 멀티플레이에서 ping 딜레이
    public int pingDelayTime {get; set;}
    
    // WDC 광고 차단 버튼 여부
    public bool isYoutubeButton {get; set;}
    
    // cloud 가능 상태
    public bool isCloudSaveAble {get; set;}
    
    // 터치 복원이 필요하다!
    public bool isNeedTouchRestore {get; set;}
}
