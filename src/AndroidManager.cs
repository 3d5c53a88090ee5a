/*
 * Bridges the game and the Android side. Adapter is a persistent Unity singleton that the game
 * calls with MESSAGE values; it casts each one to an int code and forwards it through
 * AndroidManager to the "send" method on the current Android activity. In the other direction, the
 * string-taking receive methods split a pipe-delimited payload and parse the leading type code.
 * They hand typed values to an overload whose switch writes the result into GameManager,
 * PlayerInfo or the running Game. AndroidManager also queries Java plugin classes for device codes
 * and falls back to fixed defaults when those return nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// Lives on its own GameObject that is kept across scene loads. The AndroidManager it owns is
/// created in Awake, so every send path relies on Awake having run.
/// </summary>
public class Adapter : MonoBehaviour
{
	private AndroidManager _manager;
	
	private static Adapter _instance = null;
	public static Adapter Instance
	{
		get{
			// Reuses an Adapter already in the scene before creating one. AddComponent runs Awake
			// at once, so a freshly created instance already has its manager.
			if(_instance == null)
			{
				_instance = FindObjectOfType<Adapter>();
			}	

			if (_instance == null)
			{
				GameObject obj = new GameObject("Adapter");
				_instance = obj.AddComponent<Adapter>();
			}

			return _instance;
		}
	}
	
	void Awake()
	{
		// Keeps this object, and with it the manager and the receiver of callbacks, alive across
		// scene changes.
		DontDestroyOnLoad(this.gameObject);

		createManager();
	}
	
	private void createManager()
	{
		_manager = new AndroidManager();
	}

	public void send(MESSAGE type)
	{
		// Interstitial requests are dropped only while PlayerInfo.reviewVisibleCount equals
		// exactly 2. Any other count, and every other message type, is forwarded.
		if (type == MESSAGE.SHOW_ADMOB_INTER)
		{
			if (PlayerInfo.Instance.reviewVisibleCount == 2)
			{
				// Do nothing.
				return;
			}
		}
		send((int)type);	
	}
	private void send(int type)
	{
		_manager.send(type);		
	}	

	public void send(MESSAGE type, int data)
	{
		send((int)type, data);
	}
	private void send(int type, int data)
	{
		_manager.send(type, data);
	}


	public void send(MESSAGE type, string data)
	{
		// Screen analytics go through the Unity analytics plugin, so this message type never
		// reaches AndroidManager. All other string messages do.
		if(type == MESSAGE.ANALYTICS_SCREEN)
		{
			// Android java를 사용하는것보다 효율적일것 같아 unity plugin 사용함
			GoogleAnalyticsV4.getInstance().LogScreen(data);
		}
		else
		{
			send((int)type, data);	
		}
	}
	private void send(int type, string data)
	{
		_manager.send(type, data);
	}
	
	public void send(MESSAGE type, string strData, int intData)
	{
		send((int)type, strData, intData);	
	}	
	private void send(int type, string strData, int intData)
	{
		_manager.send(type, strData, intData);
	}
	
	
	public void send(MESSAGE type, byte[] data)
	{
		send((int)type, data);
	}
	private void send(int type, byte[] data)
	{
		_manager.send(type, data);	
	}

	public void send(MESSAGE type, int data, byte[] byteArray)
	{
		send((int)type, data, byteArray);
	}
	private void send(int type, int data, byte[] byteArray)
	{
		_manager.send(type, data, byteArray);	
	}
	
	
	public void send(MESSAGE type, string strData0, string strData1, string strData2)
	{
		send((int)type, strData0, strData1, strData2);	
	}	
	private void send(int type, string strData0, string strData1, string strData2)
	{
		_manager.send(type, strData0, strData1, strData2);
	}
	
    // receive  data from java..
    public void receive(string data)
	{
        // The payload is only the decimal type code, so "19" dispatches to receive(19).
        int type = Int32.Parse(data);
        receive(type);
    }
    public void receive(int type)
	{
        // Codes not listed fall to default and are ignored. Code 41 answers by sending the local
        // 12-byte player record from GameManager.myMultiInfo back out through send.
        switch (type)
        {
		case 19:
            GameManager.Instance.isSignin = true;
            break;
			
		case 25:
            GameManager.Instance.isSignin = false;
            break;
			
		case 40:
			GameManager.Instance.isComputer = true;
			break;

		case 41:
			send(MESSAGE.SEND_MYINFO, GameManager.Instance.myMultiInfo);
			break;

		case 15:
			GameManager.Instance.isNeedTouchRestore = true;
			break;

		default:
            break;        
		}
    }

    public void receiveInt(string receiveData)
	{
        // Expects "type|value" with both parts decimal integers; for example "37|5" adds 5
        // diamonds. Any tokens after the second are ignored.
        string[] token = receiveData.Split('|');
        int type = Int32.Parse(token[0]);
        int data = Int32.Parse(token[1]);
        receiveInt(type, data);
    }
    public void receiveInt(int type, int data)
	{
        switch (type)
        {
        	case 46:
		        GameManager.Instance.rewardInappPurchase(data);
		        break;
				
		    case 37:
			    // Negative amounts for code 37 are skipped, so this path never lowers the diamond
			    // count.
			    if (data >= 0)
			    {
				    PlayerInfo.Instance.Diamond += data;
			    }
			    break;
				
		    case 1:
				GameManager.Instance.pingDelayTime = data;
				break;
        }
    }

    public void receiveString(string receiveData)
	{   
        // sperate data by information  
        string[] token = receiveData.Split('|');
        // The first token is the type and the rest is rejoined with '|', so a payload that
        // contains pipes survives intact: "45|a|b|c" yields type 45 and data "a|b|c". At least one
        // '|' must be present for token[1] to exist.
        int type = Int32.Parse(token[0]);
        string data = token[1];
        for (int i = 2; i < token.Length; ++i)
        {
            data = string.Format("{0}|{1}", data, token[i]);
        }
        receiveString(type, data);
    }
    public void receiveString(int type, string data)
	{
        switch (type)
        {
            case 50:
                GameManager.Instance.enemyName = data;
                break;

            case 51:
                GameManager.Instance.myName = data;
                break;

            case 45:
                GameManager.Instance.setInappPrice(data);
                break;
				
			case 27:
                // Enables cloud saving before parsing, then loads the received data into
                // PlayerInfo and immediately writes it back to the cloud.
                GameManager.Instance.isCloudSaveAble = true;
                // parse playerInfo data from cloud
                PlayerInfo.Instance.jsonParse(data);
                // save playerInfo data to cloud
                PlayerInfo.Instance.saveCloudForce();
                break;
			
			case 57:

		        // Each recognized status string shows a localized toast; an unrecognized string
		        // shows nothing.
		        if (data.Equals("USER_CANCEL"))
		        {
		        	send(MESSAGE.TOAST, XmlLocalization.GetValue(30));
		        }
		        else if (data.Equals("CONNECT_FAIL"))
		        {
		        	send(MESSAGE.TOAST, XmlLocalization.GetValue(31));
		        }
		        else if (data.Equals("CONNECTED"))
		        {
		        	send(MESSAGE.TOAST, XmlLocalization.GetValue(32));
		        }
                else if (data.Equals("WAIT_RESPONSE")) 
                {
                    send(MESSAGE.TOAST, XmlLocalization.GetValue(34));
                }
		        break;

            default:
                break;        
        }
    }

    public void receiveByteArray(string data)
	{   
        // sperate data by information  
        string[] token = data.Split('|');
        
        // Every token after the type is one decimal byte from 0 to 255. "3|10|20" gives type 3 and
        // bytes {10, 20}, while "3" alone gives an empty array.
        byte[] ret = new byte[token.Length - 1];
        for (int i = 0; i < ret.Length; ++i)
        {
            ret[i] = Byte.Parse(token[i + 1]);
        }
        receiveByteArray(Int32.Parse(token[0]), ret);
    }
    public void receiveByteArray(int type, byte[] data)
	{
        switch (type)
        {
		// Codes 3 and MULTI_MESSAGE only queue data for GameManager to consume later. Only the
		// first byte of a MULTI_MESSAGE payload is kept.
		case 2:
			GameManager.Instance.isReadyForStart = true;
			break;

		case 3:
            GameManager.Instance.multiData.Enqueue(data);
            break;	
			
		case (int)Def.PROTOCOL.MULTI_MESSAGE:
			if (data.Length > 0)
			{
				GameManager.Instance._multiMessage.Enqueue(data[0]);
			}
			break;
			
		case 13:
			if (data.Length > 0)
			{
				GameManager.Instance.enemyBallType = data[0];
			}
			break;
			
		case (int)Def.PROTOCOL.USE_ITEM:
			// Item use is applied only when a Game exists, its current player is 4 and the ball is
			// standing by; otherwise the message is dropped.
			if (data.Length > 0 &&
				Game.Instance != null && 
				Game.Instance.currentPlayer == 4 &&
				Game.Instance._ball.ballStatus == MoveBall.BallStatus.STAND_BY)
			{
				Def.ITEM_TYPE type_item = (Def.ITEM_TYPE)data[0];
				if (type_item == Def.ITEM_TYPE.SIZE_UP)
				{
					Game.Instance.item_SizeUp(true);
				}
				else if (type_item == Def.ITEM_TYPE.NO_GUTTER)
				{
					Game.Instance.item_gutterBlocker(true);
				}
				else if (type_item == Def.ITEM_TYPE.BONUS_PIN)
				{
					Game.Instance.item_randomBonusPin(true);
				}
				else if (type_item == Def.ITEM_TYPE.TWIN_BALL)
				{
					Game.Instance.item_twinBall(true);
				}
				else
				{
					// Any item byte that matches none of the four earlier types falls through to
					// the ghost ball.
					Game.Instance.item_ghostBall(true);	
				}
			}
			break;
			
        default:
            break;        
        }
    }
	
	/// <summary>
	/// Parses "first|myBytes|enemyBytes". The flag is 1 when this side starts, and each byte list
	/// is comma-separated decimals in the 12-byte layout built by GameManager.myMultiInfo: 2 nation
	/// bytes, the win count at offset 2, total plays at 6, the ball at 10 and the background at 11.
	/// </summary>
	public void gamestart(string receiveData)
	{   
        // sperate data by information  
        string[] token 		= receiveData.Split('|');
        if (token.Length < 3)
        {
            return;
        }
        bool isFirst		= (Int32.Parse(token[0]) == 1);		
        string[] my_data	= token[1].Split(',');
		string[] enemy_data	= token[2].Split(',');
      	
        byte[] myByte 		= new byte[my_data.Length];
        for (int i = 0; i < myByte.Length; ++i)
        {
            myByte[i] = Byte.Parse(my_data[i]);
        }

        byte[] enemyByte 	= new byte[enemy_data.Length];
        for (int i = 0; i < enemyByte.Length; ++i)
        {
            enemyByte[i] = Byte.Parse(enemy_data[i]);
        }

        // Returns without starting a match when the opponent's record is shorter than 12 bytes, or
        // when this side's record is short while this side goes first, because byte 11 is then
        // read from it.
        if (enemyByte.Length < 12 || (isFirst && myByte.Length < 12))
        {
            return;
        }

        // Two zero bytes mean no nation code, mirroring how myMultiInfo encodes "none".
        if (enemyByte[0] == 0 && enemyByte[1] == 0)
        {
            GameManager.Instance.enemyNational = "none"; 
        }
        else
        {
            string nationCode   = new string(System.Text.Encoding.UTF8.GetChars(enemyByte, 0, 2));
            GameManager.Instance.enemyNational    = nationCode;
        }
        
        // 플레이어 정보 설정
		GameManager.Instance.enemyWin        	= BitConverter.ToInt32(enemyByte, 2);
        // Like the win count above, this reads 4 bytes with BitConverter in platform byte order,
        // matching how myMultiInfo encodes them on the sender.
        GameManager.Instance.enemyTotalPlay  	= BitConverter.ToInt32(enemyByte, 6);
		int enemyEquip							= enemyByte[10];
		// The ball index is capped at 9, so a received 12 becomes 9.
		if (enemyEquip >= 10)
		{
			enemyEquip = 9;
		}
        GameManager.Instance.enemyBallType      = enemyEquip;
        
        // 배경 설정
        int multi_bg_info		= (isFirst) ? myByte[11] : enemyByte[11];
        // Both sides take the background byte from the starting player's record, so they agree.
        // Values of 5 and above reset to 0; for example, 7 becomes 0.
        if (multi_bg_info >= 5)
        {
            multi_bg_info = 0;
        }
        GameManager.Instance.multiBGInfo      = multi_bg_info;
		
		// The starting side is player 1, otherwise 4. The match is always marked multiplayer
		// against a human, and GameScene is loaded only after all of this state is set.
		GameManager.Instance.startPlayer      	= (isFirst) ? 1 : 4;
        GameManager.Instance.isBonusStage 		= false;
        GameManager.Instance.isComputer 		= false;
        GameManager.Instance.gameMode = GameManager.GameModeType.MULTI;

        UIManager.Instance.changeScene("GameScene");
	}
	
	/// <summary>
	/// Each of these delegates straight to AndroidManager and returns its default when the platform
	/// gives nothing.
	/// </summary>
	public string getNationalCode()	{ return _manager.getNationalCode();	}
	public string getLanguageCode()	{ return _manager.getLanguageCode();	}
	public string getUUID()			{ return _manager.getUUID();}
	public string getVersionName()	{ return _manager.getVersionName();}
}


/// <summary>
/// Wraps Unity's Java interop. jc and jo are created on first use and then cached, with jo being
/// the current activity on which every send overload calls the Java "send" method.
/// </summary>
public class AndroidManager
{
    AndroidJavaClass _jc;
    AndroidJavaObject _jo;
    
    AndroidJavaClass jc
    {
        get 
        { 
            if( _jc == null )
            {
                _jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            }
            return _jc;
        }
    }

    AndroidJavaObject jo
    {
        get 
        { 
            if( _jo == null )
            {
                _jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return _jo; 
        }
    }


    public void send(int type)
    {
        // The object array becomes the Java call's argument list, so its count and order must
        // match a send method on the activity.
        jo.Call("send", new object[] { type });
    }

    public void send(int type, int data)
    {
        jo.Call("send", new object[] { type, data });
    }

    public void send(int type, string data)
    {
        jo.Call("send", new object[] { type, data });
    }

    public void send(int type, string strData, int intData)
    {
        jo.Call("send", new object[] { type, strData, intData });
    }

    public void send(int type, byte[] data)
    {
        jo.Call("send", new object[] { type, data });
    }

    public void send(int type, int data, byte[] byteArray)
    {
        jo.Call("send", new object[] { type, data, byteArray });
    }
    
    public void send(int type, string strData0, string strData1, string strData2)
    {
        jo.Call("send", new object[] { type, strData0, strData1, strData2 });
    }

    public string getNationalCode()
    {
        // Falls back to "none" when the plugin returns null or empty. The using blocks dispose the
        // Java class and instance references after the call.
        string ret = "none";

        using (AndroidJavaClass jc = new AndroidJavaClass("com.velrovo.plugins.Plugins"))
        using (AndroidJavaObject plugin = jc.CallStatic<AndroidJavaObject>("Instance"))
        {
            string _code = plugin.Call<string>("GetNationalCode");
            if (!string.IsNullOrEmpty(_code))
            {
                ret = _code;
            }
        }
        return ret;
    }

    // 언어 선택을 위함
    public string getLanguageCode()
    {
        // Follows the same pattern as getNationalCode but defaults to "en".
        string ret = "en";
        using (AndroidJavaClass jc = new AndroidJavaClass("com.velrovo.plugins.Plugins"))
        using (AndroidJavaObject plugin = jc.CallStatic<AndroidJavaObject>("Instance"))
        {
            string _code = plugin.Call<string>("GetLanguageCode");
            if (!string.IsNullOrEmpty(_code))
            {
                ret = _code;
            }
        }
        return ret;
    }
	
	public string getUUID()
	{
		// Unlike the other getters, this calls a static method on a different Java class and
		// passes the current activity. It returns an empty string when nothing is returned.
		string ret = string.Empty;
		using (AndroidJavaClass jc = new AndroidJavaClass("com.velrovo.plugins.Reward"))
		{
			string _deviceUUID = jc.CallStatic<string>("getDeviceUuid", jo);
			if (!string.IsNullOrEmpty(_deviceUUID))
			{
				ret = _deviceUUID;
			}
		}
		return ret;
	}
	
	public string getVersionName()
	{
		// Defaults to "1.0.0" when the plugin returns null or empty.
		string ret = "1.0.0";
		using (AndroidJavaClass jc = new AndroidJavaClass("com.velrovo.plugins.Plugins"))
		using (AndroidJavaObject plugin = jc.CallStatic<AndroidJavaObject>("Instance"))
		{
			string _name = plugin.Call<string>("getVersionName");
			if (!string.IsNullOrEmpty(_name))
			{
				ret = _name;
			}
		}
		return ret;
	}
}
