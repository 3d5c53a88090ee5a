using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Game : MonoBehaviour {

	public enum SPLIT_TYPE
	{
		NONE = 0,
		GUTTER = 1,

		MISS = 2,
		BABY_SPLIT = 3,
		BEAD_POST = 4,
		BIG_FOUR = 5,
		LILY = 6,
		CHARLTY = 7,
		CINNCINNATI = 8,
		CLOTHES_LINE = 9,
		DIME_STORE = 10,
		GREEK_CHURCH = 11,
		HEAVY_SPLIT = 12,
		POISON_IVY = 13,
		TOAD_EYE = 14,
		DOUBLE_WOOD = 15,
		BIG_FIVE = 16,
		CHRISTMAS_TREE = 17,
		SPLIT_MADE = 18,
		SPARE = 19,
		ALL_SPARE = 20,
		ERROR = 21,
		STRIKE = 22,
		DOUBLE = 23,
		TURKEY = 24,
		FOUR_BAGGER = 25,
		FIVE_BAGGER = 26,
		SIX_BAGGER = 27,
		SEVEN_IN_A_ROW = 28,
		EIGHT_CONSECUTIVE_STRIKE = 29,
		NINE_CONSECUTIVE_STRIKE = 30,
		TEN_CONSECUTIVE_STRIKE = 31,
		ELEVEN_CONSECUTIVE_STRIKE = 32,
		PERFECT_GAME = 33,
		OTHER_STRIKE = 34
	}

	private int _mySpareChains;
	private int _enemySpareChains;
	private int _myStrikeChains;
	private int _enemyStrikeChains;
	private int _myStrikeCount;
	private int _enemyStrikeCount;

	private static Game _instance = null;

	[SerializeField] private PinControl[] _pinControls;
	[SerializeField] public MoveBall _ball;
	[SerializeField] private Computer _computer;
	[SerializeField] private MapTools _mapTools;

	// <INGAME UI>
	private UIIngame _ingameUI = null;
	public UIIngame ingameUI
	{
		get
		{
			if( _ingameUI == null )
			{
				_ingameUI = FindObjectOfType<UIIngame>();
			}

			return _ingameUI;
		}
	}
	// </INGAME UI>

	[SerializeField] private GameObject _gutterBlocker;

	// <게임인스턴스>
	public static Game Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType<Game>();
			}
			
			return _instance;
		}
	}
	// </게임인스턴스>


	// <현재 진행 중인 플레이어 순서>
	public int currentPlayer
	{
		get;
		set;
	}
	// </현재 진행 중인 플레이어 순서>

	// <현재 프레임 수가 어느정도인지>
	public int currentFrame
	{
		get;
		set;
	}
	// <현재 프레임 수가 어느정도인지>

	// <최대 프레임>
	public int defaultMaxFrame
	{
		get;
		set;
	}
	// </최대 프레임>

	// <현재 최대 프레임 수>
	public int currentMaxFrame
	{
		get;
		set;
	}
	// </현재 최대 프레임 수>

	// <현재 투구 순서>
	public int currentRound
	{
		get;
		set;
	}
	// </현재 투구 순서>

	private int currentTurn
	{
		get;
		set;
	}

	[SerializeField] private GameObject _ground;
	public int myBonusScore
	{
		get;
		set;
	}
	public int enemyBonusScore
	{
		get;
		set;
	}

	public int pinBitmask
	{
		get;
		set;
	}

	public int bonusPinBitmask
	{
		get;
		set;
	}
	
	public bool isTutorial
	{
		get;
		set;
	}

	private List<Score> _myScore = new List<Score>();
	private List<Score> _enemyScore = new List<Score>();
	public CameraMove _camMove;
	
	[SerializeField] private Camera _mainCam;
	[SerializeField] private SubCameraController _subCameraController;
	
	[SerializeField] private AudioClip _soundContinue;

	[SerializeField] private MultiTimer _multiTimer;

	private bool _isOrganizing;

	private SPLIT_TYPE _lastSplitState = SPLIT_TYPE.ERROR;

	void OnEnable()
	{
		// <구슬 교체 이벤트>
		PlayerInfo.Instance.ballDelegate += changedBall;
		// </구슬 교체 이벤트>

		// <상대방 구슬 교체 이벤트>
		GameManager.Instance.enemyBallChange += changedEnemyBall; 
		// </상대방 구슬 교체 이벤트>
	}

	void OnDisable()
	{
		// <구슬 교체 이벤트 제거>
		PlayerInfo.Instance.ballDelegate -= changedBall;
		// </구슬 교체 이벤트 제거>

		// <상대방 구슬 교체 이벤트 제거>
		GameManager.Instance.enemyBallChange -= changedEnemyBall;
		// </상대방 구슬 교체 이벤트제거>
	}

	void OnDestroy()
	{
		_instance = null;	
	}

	void Start()
	{
		GameManager.Instance.continueCount = 0;

		InputManager.Instance.touchEvent += onTouch;
		InputManager.Instance.keyEvent += onKey;

		// <게임모듸에 따라 시작 플레이어 다르게 설정함>
		if( GameManager.Instance.gameMode == GameManager.GameModeType.MULTI )
		{
			currentPlayer = GameManager.Instance.startPlayer;
		}
		else
		{
			currentPlayer = 1;
		}
		// </게임모듸에 따라 시작 플레이어 다르게 설정함>

		// <게임 정보 초기화>
		currentFrame = 0;
		defaultMaxFrame = 5;
		currentMaxFrame = defaultMaxFrame;
		currentRound = 0;

		pinBitmask = 1023;
		// </게임 정보 초기화>

		string path = null;

		// <불러오기 처리>
		if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE )
		{
			path = string.Format( "{0}{1}", Application.persistentDataPath, "/temp_stage.dat" );
		}
		else if( GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE )
		{
			path = string.Format( "{0}{1}", Application.persistentDataPath, "/temp_offline.dat" );
		}

		bool isLoad = false;

		if( File.Exists( path ) == true )
		{
			loadTemp( path );
			isLoad = true;
		}
		else
		{
			if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE )
			{
				_mapTools.loadStageData( PlayerInfo.Instance.level, GameManager.Instance.isBonusStage);
				_mapTools.loadFrameData( PlayerInfo.Instance.level, currentFrame, GameManager.Instance.isBonusStage );
			}
			else if( GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100 )
			{
				_mapTools.removeAllBG();
				_mapTools.createBG( BGType.BG_Bonus1 );
				_mapTools.createLane( LaneType.Lane_Bonus1);

				defaultMaxFrame = 1;
				currentMaxFrame = defaultMaxFrame;
			}
			else if( GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE )
			{
				if( isLoad == false )
				{
					int roomSelectIndex = UnityEngine.Random.Range( 0, 5 );
					
					_mapTools.removeAllBG();
					_mapTools.createBG( (BGType)roomSelectIndex );
					_mapTools.createLane( (LaneType)roomSelectIndex );
				}
			}
			else
			{
				_mapTools.removeAllBG();
				_mapTools.createBG( (BGType)GameManager.Instance.multiBGInfo );
				_mapTools.createLane( (LaneType)GameManager.Instance.multiBGInfo );
			}
		}
		// </불러오기 처리>

		// <스코어 정보 UI 초기화>
		ingameUI.reset ();
		// </스코어 정보 UI 초기화>

		resetSubCam();

		if (isLoad)
		{
			// <불러오기시 프레임 RUNNING 설정>
			for( int i = defaultMaxFrame; i < currentMaxFrame; ++i )
			{
				ingameUI.addFrameBox();
			}
			// <불러오기시 프레임 RUNNING 설정>
			ingameUI.setScore( 1, _myScore  );
			ingameUI.setScore( 2, _enemyScore );
		}

		// <멀티플 시작 팝업 노출>
		if( GameManager.Instance.gameMode == GameManager.GameModeType.MULTI )
		{
			if( GameManager.Instance.isKorVer )
			{
				UIManager.Instance.showPopup( "KorMultiStartPopup", 0, true );
			}
			else
			{
				UIManager.Instance.showPopup( "MultiStartPopup", 0, true );
			}
		}
		else
		{
			if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100 )
			{
				ingameUI.setStageAlert(true);
			}

			startCamMove();
		}
		// </멀티플 시작 팝업 노출>

		// <튜토리얼 체크>
		if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE && PlayerInfo.Instance.level == 1 )
		{
			isTutorial = true;
		}
		// </튜토리얼 체크>
	}

	public void stopAlertTimer()
	{
		if( _multiTimer != null )
		{
			_multiTimer.stopCheck();
		}
	}

	public void replay()
	{
		_ball.replay( GameManager.Instance._receiveVector );
	}

	private void startMultiPlayer()
	{
		// <멀티가 아닐 경우 return>
		if( GameManager.Instance.gameMode != GameManager.GameModeType.MULTI)
			return;
		// </멀티가 아닐 경우 return>

		if( GameManager.Instance.isComputer )
			return;

		StartCoroutine( checkMultiData() );
	}

	private IEnumerator checkMultiData()
	{
		while(_ball.hasBezierData() == false)
		{
			// <데이터가 있을 경우>
			if(GameManager.Instance.multiData.Count > 0)
			{
				byte[] data = GameManager.Instance.multiData.Dequeue();

				if( data != null && data.Length >= 1 + ( sizeof(float) + sizeof(bool) ) * 10 )
				{
					startReplay(data);
					break;
				}
			}
			// </데이터가 있을 경우>

			// <AI일 경우>
			if( GameManager.Instance.isComputer )
			{
				AIStart();
			}
			// </AI일 경우>

			yield return null;
		}
	}

	private void startReplay(byte[] data)
	{
		item_SizeUp((data[0] & (1)) != 0 );

		item_gutterBlocker((data[0] & (1 << 1)) != 0 );

		item_randomBonusPin((data[0] & (1 << 2 )) != 0 );

		item_twinBall((data[0] & (1 << 3)) != 0 );

		item_ghostBall((data[0] & (1 << 4)) != 0 );

		int byteCount = 1;

		for(int i=0 ; i<10 ; ++i)
		{
			float delayTime = BitConverter.ToSingle(data, byteCount);
			byteCount+=sizeof(float);

			GameManager.Instance._receivePinInfo[i]._delayTime = delayTime;

			bool isKinematic = BitConverter.ToBoolean(data, byteCount);
			byteCount+=sizeof(bool);

			GameManager.Instance._receivePinInfo[i]._isKinematic = isKinematic;
		}

		// <경로 전송 타입>
		if( (data[0] & (1 << 5)) != 0 )
		{
			Instance.skipRound();
		}
		// </경로 전송 타입>

		GameManager.Instance._receiveVector.Clear();
		float ballOffset = _ball._size * 0.5f;

		// <재생 할 경로 저장>
		while( byteCount + sizeof(float) * 2 <= data.Length )
		{
			Vector3 position = new Vector3( 0, ballOffset, 0 );

			float tempAxis = BitConverter.ToSingle(data, byteCount);
			byteCount += sizeof(float);
			position.x = tempAxis;

			tempAxis = BitConverter.ToSingle(data, byteCount);
			byteCount += sizeof(float);
			position.z = tempAxis;

			GameManager.Instance._receiveVector.Add(position);
		}
		// </재생 할 경로 저장>

		_ball.replay( GameManager.Instance._receiveVector );
	}

	// <결판 나면 호출 되는 함수>
	public void onFinishLine()
	{
		setLookSubcam( false );

		if( _ball.ballStatus == MoveBall.BallStatus.STAND_BY )
			return;

		skipRound();
	}
	// </결판 나면 호출 되는 함수>

	public void skipRound()
	{
		_ball.stopBall();

		// <멀티 핀 결판 타이머 중지>
		if( _multiTimer != null )
		{
			_multiTimer.stopCheck();
		}
		// </멀티 핀 결판 타이머 중지>

		if( _isOrganizing == false )
		{
			StartCoroutine( organizeRound() );
			StartCoroutine( checkPinClear() );
		}
	}

	private IEnumerator checkPinClear()
	{
		for(int i=0 ; i<20; ++i)
		{
			int bitmask = 0;

			yield return new WaitForSeconds(0.1f);

			for( int j = 0; j < _pinControls.Length; j++ )
			{
				bitmask |= _pinControls[j].getPinBitmask();
			}

			ingameUI.setPinVisualizer( bitmask );
		}
	}

	// <라운드 정리>
	private IEnumerator organizeRound()
	{
		_isOrganizing = true;
		yield return new WaitForSeconds( 2f );

		if( GameManager.Instance.isBonusStage || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100 )
		{
			yield return new WaitForSeconds( 1f );
		}

		pinBitmask = 0;

		int clearCount = 0;
		int totalClearCount = 0;
		for( int i = 0; i < _pinControls.Length; i++ )
		{
			pinBitmask |= _pinControls[i].organizationPin( out clearCount );
			totalClearCount += clearCount;
		}

		// <보너스 포인트 계산>
		int bonusBitmask = ~pinBitmask & bonusPinBitmask;
		int bonusScore = 0;
		for( int i = 0; i < 10; ++i )
		{
			if( ( bonusBitmask >> i & 1 ) == 1 )
			{
				bonusScore++;
			}
		}
		// </보너스 포인트 계산>

		Score score = new Score();
		score.frame = currentFrame;
		score.round = currentRound;

		// </스코어 정보 초기화>
		if( currentPlayer == 1 )
		{
			myBonusScore += bonusScore;
			score.bonusScore = bonusScore;

			// <투구 결과에 따라 핀 카운트 계산>
			// <라운드가 1일 경우 이전 투구 스코어를 뺌>
			if( currentRound == 1 )
			{
				// <10핀이 아닐 경우>
				if( _myScore[ _myScore.Count - 1 ].pinCount != 10 )
				{
					score.pinCount = totalClearCount - _myScore[ _myScore.Count - 1 ].pinCount;
				}
				// <10핀일 경우>
				else
				{
					score.pinCount = totalClearCount;
				}
				// </10핀일 경우>
			}
			// <라운드가 2일 경우 이전 투구 2개에 대한 점수를 뺌>
			else if( currentRound == 2 )
			{
				// <10핀이 아니거나 이전 투구 2개의 합이 10일 경우>
				if( _myScore[ _myScore.Count - 1 ].pinCount != 10 && _myScore[ _myScore.Count - 1 ].pinCount + _myScore[ _myScore.Count - 2 ].pinCount != 10 )
				{
					score.pinCount = totalClearCount - _myScore[ _myScore.Count - 1 ].pinCount;
				}
				// <10핀 또는 합이 10>
				else
				{
					score.pinCount = totalClearCount;
				}
				// </10핀 또는 합이 10>
			}
			else
			{
				score.pinCount = totalClearCount;
			}
			// </투구 결과에 따라 핀 카운트 계산>

			// <스코어 제너레이트>
			_myScore.Add(score);
			// </스코어 제너레이트>

			// <인게임 UI에 스코어 업데이트>
			ingameUI.setScore( currentPlayer, _myScore );
			// </인게임 UI에 스코어 업데이트>
		}
		else
		{
			enemyBonusScore += bonusScore;
			score.bonusScore = bonusScore;

			// <투구 결과에 따라 핀 카운트 계산>
			// <라운드가 1일 경우 이전 투구 스코어를 뺌>
			if( currentRound == 1 )
			{
				// <10핀이 아닐 경우>
				if( _enemyScore[ _enemyScore.Count - 1 ].pinCount != 10 )
				{
					score.pinCount = totalClearCount - _enemyScore[ _enemyScore.Count - 1 ].pinCount;
				}
				// <10핀일 경우>
				else
				{
					score.pinCount = totalClearCount;
				}
				// </10핀일 경우>
			}
			// <라운드가 2일 경우 이전 투구 2개에 대한 점수를 뺌>
			else if( currentRound == 2 )
			{
				// <10핀이 아니거나 이전 투구 2개의 합이 10일 경우>
				if( _enemyScore[ _enemyScore.Count - 1].pinCount != 10 && _enemyScore[ _enemyScore.Count - 1 ].pinCount + _enemyScore[ _enemyScore.Count - 2 ].pinCount != 10 )
				{
					score.pinCount = totalClearCount - _enemyScore[ _enemyScore.Count - 1 ].pinCount;
				}
				// <10핀 또는 합이 10>
				else
				{
					score.pinCount = totalClearCount;
				}
				// </10핀 또는 합이 10>
			}
			else
			{
				score.pinCount = totalClearCount;
			}
			// </투구 결과에 따라 핀 카운트 계산>

			// <스코어 제너레이트>
			_enemyScore.Add(score);
			// </스코어 제너레이트>

			// <인게임 UI에 스코어 업데이트>
			ingameUI.setScore( currentPlayer, _enemyScore );
			// </인게임 UI에 스코어 업데이트>
		}
		// </스코어 정보 초기화>

		ingameUI.setPinVisualizer(pinBitmask);

		checkPinState();

		// <멀티일때 이동>
		if( GameManager.Instance.gameMode == GameManager.GameModeType.MULTI && currentPlayer == 1)
		{
			for( int i = 0; i < _pinControls.Length; ++i)
			{
				_pinControls[ i ].setPinInfo();
			}
		}
		// </멀티일때 이동>

		Score lastScore = null;

		if( currentPlayer == 1 )
		{
			if( _myScore.Count > 1 )
			{
				lastScore = _myScore[ _myScore.Count - 2 ];
			}
		}
		else
		{
			if( _enemyScore.Count > 1 )
			{
				lastScore = _enemyScore[ _enemyScore.Count - 2 ];
			}
		}

		// <보너스 스테이지일 때 출력 스킵>
		if( GameManager.Instance.isBonusStage || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100 )
		{
			setNextRound();
		}
		else
		{
			ingameUI.setPinStateNotice( _lastSplitState, lastScore, score, pinBitmask, currentPlayer == 1 ? _myStrikeChains : _enemyStrikeChains);
		}
		// </보너스 스테이지일 때 출력 스킵>
	}
	// </라운드 정리>

	//<플레이어 차례에 공을 굴릴 수 있게 만듬>
	public void setPlayableBall()
	{
		if( currentFrame >= currentMaxFrame )
			return;

		_ball.ballStatus = MoveBall.BallStatus.STAND_BY;

		AIStart();

		// <멀티 플레이 일때 알림제>
		if( GameManager.Instance.gameMode == GameManager.GameModeType.MULTI && currentPlayer == 1 )
		{
			_multiTimer.gameObject.SetActive( true );
			_multiTimer.startCheck();

		}
		// </멀티 플레이 일때 알림제>
		else
		{
			if( _multiTimer != null )
			{
				_multiTimer.gameObject.SetActive( false );
			}
		}

		// <인게임 스테이지 UI 업데이트>
		ingameUI.setUIState( UIIngame.INGAME_UI_STAGE.BASE );
		// </인게임 스테이지 UI 업데이트>

		ingameUI.showBoxSelect( true );

		// <튜토리얼 체크>
		if( PlayerInfo.Instance.isFirstIngame || isTutorial )
		{
			showTutorial();
		}
		// </튜토리얼 체크>
	}
	//</플레이어 차례에 공을 굴릴 수 있게 만듬>

	// <다음 라운드 결정>
	public void setNextRound()
	{
		_isOrganizing = false;

		// <인게임 스테이지 UI 업데이트>
		ingameUI.setUIState( UIIngame.INGAME_UI_STAGE.BASE );
		// </인게임 스테이지 UI 업데이트>

		bool newFrame = false;
		currentRound += 1;

		// <프레임 진행여부 계산, 5프레임 이하일 때, 1라운드 올그만 깬거면 2라운드 무의미, 2라운드 넘어가면 턴 넘김>
		if( currentFrame < defaultMaxFrame - 1 )
		{
			if( pinBitmask == 0 )
			{
				currentRound = 2;
			}

			if( currentRound >= 2 )
			{
				newFrame = true;
			}
		}
		// <프레임 진행여부 계산, 5프레임 이하일 때, 1라운드 올그만 깬거면 2라운드 무의미, 2라운드 넘어가면 턴 넘김>
		// <프레임 진행여부 계산, 5프레임 이후 >
		else
		{
			if( currentRound >= 2 )
			{
				if( currentRound > 2 )
				{
					newFrame = true;
				}
				else
				{
					// <이전 2개 투구 합이 10이 아닐 경우>
					int preCount = ( currentPlayer == 1 ) ? _myScore[ _myScore.Count - 2 ].pinCount : _enemyScore[ _enemyScore.Count - 2 ].pinCount;

					if( pinBitmask != 0 && preCount != 10 )
					{
						newFrame = true;
					}
					// </이전 2개 투구 합이 10이 아닐 경우>
				}
			}
		}
		// <프레임 진행여부 계산, 5프레임 이후 >

		// <전체적인 rebound 처리>
		if( pinBitmask == 0 )
		{
			resetPins();
		}
		// </전체적인 rebound 처리>

		// <멀티 정보 전송>
		sendMultiData();
		// </멀티 정보 전송>

		_ball.reset( true );

		if( newFrame == false )
		{
			setPlayableBall();
		}

		resetItems();
		// <스킵 정보 초기화>
		GameManager.Instance.isSkipRound = false;
		// </스킵 정보 초기화>

		// <보너스 스테이지일 경우 항상 턴 오버>
		if( newFrame || GameManager.Instance.isBonusStage || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100 )
		{
			turnOver();
		}
		// </보너스 스테이지일 경우 항상 턴 오버>

		// <플레이어별 구슬 교체>
		if( Instance.currentPlayer != 1 )
		{
			_ball.ballChanged( GameManager.Instance.enemyBallType );
		}
		else
		{
			_ball.ballChanged( PlayerInfo.Instance.equipBall );
		}
		// <플레이어별 구슬 교체>

		if( newFrame == true )
		{
			_multiTimer.gameObject.SetActive( GameManager.Instance.gameMode == GameManager.GameModeType.MULTI && currentPlayer == 1 );
		}

		resetSubCam();

		// <현재 프레임에 맞게 오브젝트 컨트롤>
		ingameUI.setVisibleFrame(currentFrame);
		// </현재 프레임에 맞게 오브젝트 컨트롤>

		ingameUI.resetForNextRound();

		// <게임 오버>
		if( currentFrame >= currentMaxFrame )
		{
			int myScore = getTotalScore( 1 );
			int enemyScore = getTotalScore( 2 );

			// <승 패 정보>
			if( myScore > enemyScore )
			{
				GameManager.Instance.isWin = 1;
			}
			else if( myScore < enemyScore )
			{
				GameManager.Instance.isWin = -1;
			}
			else
			{
				GameManager.Instance.isWin = 0;
			}
			// </승 패 정보>

			if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE )
			{
				if( getTotalScore( 1 ) < GameManager.Instance.stageScore1 )
				{
					UIManager.Instance.showPopup( "ContinuePopup", 0, true );
				}
				else
				{
					UIManager.Instance.showPopup( "GameOverPopup", 0, true );
				}
			}
			else
			{
				UIManager.Instance.showPopup( "GameOverPopup", 0, true );
			}

			if( _multiTimer != null )
			{
				_multiTimer.stopCheck();
			}

			_ball.stopBall();
		}
		// </게임 오버>
		else
		{
			if( newFrame )
			{
				saveTemp();
			}
		}
	}
	// </다음 라운드 결정>

	//<아이템 목록 초기화>
	public void resetItems()
	{
		item_SizeUp( false );
		item_twinBall( false );
		item_ghostBall( false );
		item_gutterBlocker( false );
		item_randomBonusPin( false );
	}
	//</아이템 목록 초기화>

	//<핀 정비, 재배치>
	public void resetPins()
	{
		// <보너스 스테이지>
		if( GameManager.Instance.isBonusStage )
		{
			for( int i = 0; i < _pinControls.Length; ++i )
			{
				// <핀이 전부 없으면 return 합니다>
				if( _pinControls[i].isClearAllPins() == false )
					return;
				// </핀이 전부 없으면 return 합니다>
			}
		}
		// </보너스 스테이지>

		for( int i = 0; i < _pinControls.Length; ++i )
		{
			_pinControls[ i ].resetPin();
		}

		ingameUI.resetPinVisualizer();
		pinBitmask = 1023;
	}
	//</핀 정비, 재배치>

	//<플레이어 교체>
	private void turnOver()
	{
		currentRound = 0;
		currentTurn += 1;

		if( currentPlayer == 1 )
		{
			switch( GameManager.Instance.gameMode )
			{
			case GameManager.GameModeType.STAGE:
				currentPlayer = 1;	//<스테이지일 경우>
				break;

			case GameManager.GameModeType.MULTI:
				currentPlayer = 4;	//<멀티일 경우 >
				break;

			case GameManager.GameModeType.OFFLINE:
				currentPlayer = 2;	//<오프라인 일 경우>
				break;

			case GameManager.GameModeType.PIN_100:
				currentPlayer = 1;
				break;
			}
		}
		else
		{
			currentPlayer = 1;
		}

		// <프레임 증가 결정>
		if( currentTurn >= 2 ||
		   GameManager.Instance.gameMode == GameManager.GameModeType.STAGE ||
		   GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100 )
		{
			currentFrame += 1;
			currentTurn = 0;
		}
		// </프레임 증가 결정>

		// <핀 재배치>
		resetPins();
		// </핀 재배치>

		// <스테이지라면 가드 다시 설정>
		if( !GameManager.Instance.isBonusStage && GameManager.Instance.gameMode == GameManager.GameModeType.STAGE )
		{
			_mapTools.loadFrameData( PlayerInfo.Instance.level, currentFrame < defaultMaxFrame ? currentFrame : defaultMaxFrame - 1, GameManager.Instance.isBonusStage );
		}
		// </스테이지라면 가드 다시 설정>

		_ball.ballStatus = MoveBall.BallStatus.STOP;

		// <스테이지는 카메라 처리>
		if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE )
		{
			if( currentFrame < currentMaxFrame )
			{
				startCamMove();
			}
		}
		// </스테이지는 카메라 처리>
		// <멀티, 오프라인>
		else
		{
			if( currentFrame < currentMaxFrame )
			{
				ingameUI.setTurnNotice( currentPlayer );
			}
		}
		// </멀티, 오프라인>
	}
	//</플레이어 교체>

	//<사이즈 업>
	public void item_SizeUp(bool enable)
	{
		if( enable == true )
		{
			_ball.setScale( 1.5f );
		}
		else
		{
			_ball.setScale( 1f );
		}
	}
	//</사이즈 업>

	//<핀 사이즈 업>
	public void item_pinSize(bool enable)
	{
		float scale = 1f;

		if( enable )
			scale = 1.5f;

		for( int i = 0; i < _pinControls.Length; ++i )
		{
			_pinControls[i].setScale( scale );
		}
	}
	//</핀 사이즈 업>

	//<공 배신 그거>
	public void item_ghostBall(bool enable)
	{
		_ball.setGhostBall( enable );
	}
	//</공 배신 그거>

	//<공, 짝꿍>
	public void item_twinBall( bool enable )
	{
		_ball.setTwinBall( enable );
	}
	//</공, 짝꿍>

	//<수문장>
	public void item_gutterBlocker( bool enable )
	{
		_gutterBlocker.SetActive( enable );

		if( GameManager.Instance.isBonusStage || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100 )
		{
			// <마운틴 스테이지>
			_ground.transform.localScale = enable ? new Vector3( 13.4f, 1, 117 ) : new Vector3( 13.4f, 1, 117 );
			// </마운틴 스테이지>
		}
		else
		{
			_ground.transform.localScale = enable ? new Vector3( 8, 1, 117 ) : new Vector3( 5.4f, 1, 117 );
		}
	}
	//</수문장>

	//<보너스 점수>
	public void item_randomBonusPin( bool enable )
	{
		if( enable == true )
		{
			if( isBonusScorePinAble() == true )
			{
				setRandomBonusPin();
			}
		}
		else
		{
			bonusPinBitmask = 0;
		}

		ingameUI.setPinVisualizerBonusPin( bonusPinBitmask );

		for( int i=0; i<_pinControls.Length; ++i )
		{
			_pinControls[ i ].setBonusPin( bonusPinBitmask );
		}
	}
	//</보너스 점수>

	public void onTouch( UnityEngine.TouchPhase phase, int id, float x, float y, float dx, float dy )
	{
	}

	// <인풋 매니져 키보드 이벤트>
	public void onKey( KeyCode keyCode )
	{
	}
	// </인풋 매니져 키보드 이벤트>

	// <구간반복>
	public void continueGame()
	{
		SoundManager.PlaySound( _soundContinue, 1f );

		ingameUI.addFrameBox();
		currentMaxFrame += 1;

		++GameManager.Instance.continueCount;

		startCamMove();
	}
	// </구간반복>

	// <핀 스테이지 계산>
	public void checkPinState()
	{
		if( GameManager.Instance.isBonusStage )
			return;

		SPLIT_TYPE splitType = SPLIT_TYPE.ERROR;

		bool isStrike = false;

		List<Score> scores = null;

		if( currentPlayer == 1 )
		{
			scores = _myScore;
		}
		else
		{
			scores = _enemyScore;
		}

		if( _ball._isGutter == true )
		{
			if( scores[ scores.Count - 1 ].pinCount == 0 )
			{
				if( currentPlayer == 1 )
				{
					_myStrikeChains = 0;
				}
				else
				{
					_enemyStrikeChains = 0;
				}
				_lastSplitState = SPLIT_TYPE.GUTTER;
				return;
			}
		}

		// <스트라이크기준 조정 (1프레임 일 경우에 일단)>
		if( scores[ scores.Count - 1 ].round == 0 )
		{
			isStrike = true;
		}
		else if( scores[ scores.Count - 2 ].pinCount == 10 )
		{
			isStrike = true;
		}
		else
		{
			if( scores[ scores.Count - 1 ].round == 2 )
			{
				if( scores[ scores.Count - 2 ].pinCount != 0 )
				{
					if( scores[ scores.Count - 2 ].pinCount + scores[ scores.Count - 3 ].pinCount == 10 )
					{
						isStrike = true;
					}
				}
			}
		}
		// </스트라이크기준 조정>

		if( isStrike == true )
		{
			if( pinBitmask == 0 )
			{
				// <현재 연속 스트라이크 처리>
				int strikeChains = 0;
				if( currentPlayer == 1 )
				{
					strikeChains = ++_myStrikeChains;

					// <스트라이크 카운트 증가>
					_myStrikeCount++;
					// </스트라이크 카운트 증가>

					// <스테이지 스트라이크 카운트 저장>
					if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE )
					{
						PlayerInfo.Instance.stageStrikeCount++;
					}
					else if( GameManager.Instance.gameMode == GameManager.GameModeType.MULTI )
					{
						PlayerInfo.Instance.multiStrikeCount++;
					}
					// </스테이지 스트라이크 카운트 저장>
				}
				else
				{
					strikeChains = ++_enemyStrikeChains;

					// <스트라이크 카운트 증가>
					_enemyStrikeCount++;
					// </스트라이크 카운트 증가>
				}
				// </현재 연속 스트라이크 처리>

				// <퍼펙트 게임>
				if( strikeChains == defaultMaxFrame + 2 + ( currentMaxFrame - defaultMaxFrame ) * 3 )
				{
					splitType = SPLIT_TYPE.PERFECT_GAME;
				}
				// <4연속 이상일 경우>
				else
				{
					switch( strikeChains )
					{
					case 1:
						splitType = SPLIT_TYPE.STRIKE;
						break;

					case 2:
						splitType = SPLIT_TYPE.DOUBLE;
						break;

					case 3:
						splitType = SPLIT_TYPE.TURKEY;
						break;

					case 4:
						splitType = SPLIT_TYPE.FOUR_BAGGER;
						break;

					case 5:
						splitType = SPLIT_TYPE.FIVE_BAGGER;
						break;

					case 6:
						splitType = SPLIT_TYPE.SIX_BAGGER;
						break;

					case 7:
						splitType = SPLIT_TYPE.SEVEN_IN_A_ROW;
						break;

					case 8:
						splitType = SPLIT_TYPE.EIGHT_CONSECUTIVE_STRIKE;
						break;

					case 9:
						splitType = SPLIT_TYPE.NINE_CONSECUTIVE_STRIKE;
						break;

					case 10:
						splitType = SPLIT_TYPE.TEN_CONSECUTIVE_STRIKE;
						break;

					case 11:
						splitType = SPLIT_TYPE.ELEVEN_CONSECUTIVE_STRIKE;
						break;

					default:
						splitType = SPLIT_TYPE.OTHER_STRIKE;
						break;
					}
				}
				// </4연속 이상일 경우>
			}
			else
			{
				if( currentPlayer == 1 )
				{
					_myStrikeChains = 0;
				}
				else
				{
					_enemyStrikeChains = 0;
				}
			}
			
			// <기타 스트라이크>
			if( pinBitmask == 66 || pinBitmask == 204 ||
			    pinBitmask == 194 || pinBitmask == 772 )
			{
				splitType = SPLIT_TYPE.BABY_SPLIT;
			}
			else if( pinBitmask == 576 )
			{
				splitType = SPLIT_TYPE.BEAD_POST;
			}
			else if( pinBitmask == 616 )
			{
				splitType = SPLIT_TYPE.BIG_FOUR;
			}
			else if( pinBitmask == 592 )
			{
				splitType = SPLIT_TYPE.LILY;
			}
			else if( pinBitmask == 578 ||
			         pinBitmask == 580 )
			{
				splitType = SPLIT_TYPE.CHARLTY;
			}
			else if( pinBitmask == 640 )
			{
				splitType = SPLIT_TYPE.CINNCINNATI;
			}
			else if( pinBitmask == 75 ||
			         pinBitmask == 549 )
			{
				splitType = SPLIT_TYPE.CLOTHES_LINE;
			}
			else if( pinBitmask == 80 ||
			         pinBitmask == 528 )
			{
				splitType = SPLIT_TYPE.DIME_STORE;
			}
			else if( pinBitmask == 744 ||
					 pinBitmask == 872 )
			{
				splitType = SPLIT_TYPE.GREEK_CHURCH;
			}
			else if( pinBitmask == 68 ||
			         pinBitmask == 514 )
			{
				splitType = SPLIT_TYPE.HEAVY_SPLIT;
			}
			else if( pinBitmask == 548 )
			{
				splitType = SPLIT_TYPE.POISON_IVY;
			}
			else if( pinBitmask == 40 )
			{
				splitType = SPLIT_TYPE.TOAD_EYE;
			}
			else if( pinBitmask == 17 ||
			         pinBitmask == 130 ||
			         pinBitmask == 260 )
			{
				splitType = SPLIT_TYPE.DOUBLE_WOOD;
			}
			else if( pinBitmask == 618 ||
			         pinBitmask == 620 )
			{
				splitType = SPLIT_TYPE.BIG_FIVE;
			}
			else if( pinBitmask == 578 ||
			         pinBitmask == 580 )
			{
				splitType = SPLIT_TYPE.CHRISTMAS_TREE;
			}
			// </기타 스트라이크>
		}
		else
		{
			// <스페어>
			if( pinBitmask == 0 )
			{
				// <현재 연속 스페어 처리>
				int spareChains = 0;


				if( currentPlayer == 1 )
				{
					spareChains = ++_mySpareChains;

					// <스테이지 스페어 카운트 저장>
					if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE )
					{
						PlayerInfo.Instance.stageSpareCount++;
					}
					else if( GameManager.Instance.gameMode == GameManager.GameModeType.MULTI )
					{
						PlayerInfo.Instance.multiSpareCount++;
					}
					// </스테이지 스페어 카운트 저장>

				}
				else
				{
					spareChains = ++_enemySpareChains;
				}
				// </현재 연속 스페어 처리>

				// <스페어없이 올스페어>
				if( spareChains == currentMaxFrame )
				{
					splitType = SPLIT_TYPE.ALL_SPARE;
				}
				// <스페어없이 올스페어>
				// <기타 스페어>
				else
				{
					// <스플릿 메이드>
					if( _lastSplitState != SPLIT_TYPE.ERROR && _lastSplitState != SPLIT_TYPE.GUTTER
					   && _lastSplitState != SPLIT_TYPE.MISS )
					{
						splitType = SPLIT_TYPE.SPLIT_MADE;
					}
					// <스플릿 메이드>
					else
					{
						splitType = SPLIT_TYPE.SPARE;
					}
				}
				// <기타 스페어>
				// </현재 연속 스페어 처리>
			}
			// </스페어>
			// <미스>
			else if( pinBitmask == 1023 )
			{
				splitType = SPLIT_TYPE.MISS;
			}
			// </미스>
			// <에러 또는 미스 또는 거터>
			else
			{
				splitType = SPLIT_TYPE.ERROR;
			}
			// </에러 또는 미스 또는 거터>
		}

		// <스플릿 타입 저장>
		_lastSplitState = splitType;
		// </스플릿 타입 저장>
	}
	// </핀 스테이지 계산>

	// <보너스 스코어를 받을 수 있는지 체크>
	public bool isBonusScorePinAble()
	{
		// <모든 핀 일 경우>
		if( ( pinBitmask & bonusPinBitmask ) == pinBitmask )
			return false;
		// </모든 핀 일 경우>

		return true;
	}
	// </보너스 스코어를 받을 수 있는지 체크>

	// <남아있는 핀 비트마스크 가져오기>
	public int getBonusAblePinBitmask()
	{
		return pinBitmask & ~bonusPinBitmask;
	}
	// </남아있는 핀 비트마스크 가져오기>

	// <랜덤 보너스 스코어 핀 세팅>
	public void setRandomBonusPin()
	{
		int ableBitmask = getBonusAblePinBitmask();
		List<int> positions = new List<int>();

		for( int i = 0; i < 10; i++ )
		{
			if( ( ableBitmask >> i & 1 ) == 1 )
			{
				positions.Add( i + 1 );
			}
		}

		if( positions.Count == 0 )
			return;

		for( int i = 0; i < positions.Count; i++ )
		{
			bonusPinBitmask |= ( 1 << ( positions[i] - 1 ) );
		}

		ingameUI.setPinVisualizerBonusPin( bonusPinBitmask );
	}
	// </랜덤 보너스 스코어 핀 세팅>

	// <아이템 박스 좌우버튼 숨김/노출 함수>
	public void hideItemBox()
	{
		ingameUI.showBoxSelect( false );
	}
	// </아이템 박스 좌우버튼 숨김/노출 함수>

	// <아이템 버튼 사용 가능 여부>
	public bool isItemUseable()
	{
		return _ball.ballStatus == MoveBall.BallStatus.STAND_BY && currentPlayer != 4;
	}
	// </아이템 버튼 사용 가능 여부>

	// <아이템 버튼 비활성화>
	public void disableItemButton( Def.ITEM_TYPE type )
	{
		ingameUI.disableItemButton(type);
	}
	// </아이템 버튼 비활성화>

	// <공 시작>
	public void startBall()
	{
		_ball.startBall( 0 );
	}
	// </공 시작>

	// <공 교체>
	public void changedBall( int index )
	{
		_ball.ballChanged( index );

		//<멀티일때 상대편에게 전달>
		if( GameManager.Instance.gameMode == GameManager.GameModeType.MULTI )
		{
			byte[] data = new byte[2];
			
			data[0] = 13;
			data[1] = (byte)index;

			Adapter.Instance.send(MESSAGE.DATA, data);
		}
		//</멀티일때 상대편에게 전달>
	}
	// </공 교체>

	// <다른 플레이어한테 공회 움직임이 요청 왔을 시>
	public void changedEnemyBall( int index )
	{
		if( currentPlayer != 1 && _ball.ballStatus == MoveBall.BallStatus.STAND_BY )
		{
			_ball.ballChanged( index );
		}
	}
	// </다른 플레이어한테 공회 움직임이 요청 왔을 시>

	// <AI 경로 찾기 시작>
	public void AIStart()
	{
		// <Ai 턴 조건>
		if( currentPlayer != 4 )
			return;
		// <Ai 턴 조건>

		// <컴퓨터 X>
		if( GameManager.Instance.isComputer == false)
		{
			startMultiPlayer();
			return;
		}
		// </컴퓨터 X>


		// <좌표 리스트 가져옴>
		_ball.startAi( _computer.getLine( pinBitmask == 1023, _ball._size * 0.5f ) );
		// </좌표 리스트 가져옴>
	}
	// </AI 경로 찾기 시작>
	
	// <프레임 LABEL 업데이트>
	public void setFrameNotice()
	{
		ingameUI.setFrameNotice( currentFrame );
	}
	// </프레임 LABEL 업데이트>

	// <스트라이크 갯수>
	public int getStrikeCount( int player )
	{
		return player == 1 ? _myStrikeCount : _enemyStrikeCount;
	}
	// </스트라이크 갯수>

	// <파팩트 게임 체크>
	public bool isPerfectGame( int player )
	{
		int strikeChains = player == 1 ? _myStrikeChains : _enemyStrikeChains;

		return currentMaxFrame + 2 == strikeChains;
	}
	// </파팩트 게임 체크>

	// <플레이어 토탈 스코어 가져오기>
	public int getTotalScore(int player)
	{
		List<Score> scores = player == 1 ? _myScore : _enemyScore;
		int totalScore = player == 1 ? myBonusScore : enemyBonusScore;

		for( int i = 0; i < scores.Count; ++i )
		{
			// <스트라이크, 스페어>
			if( scores[i].round == 0 )
			{
				// <스트라이크 일 경우 다음 프레임의 핀 합계까지 구해서 + 처리>
				if( scores[i].pinCount == 10 )
				{
					// <추가 스코어는 최고 2개>
					for( int j = i; j < scores.Count && j <= i + 2; ++j )
					{
						totalScore += scores[j].pinCount;
					}
					// </추가 스코어는 최고 2개>
				}
				// </스트라이크 일 경우 다음 프레임의 핀 합계까지 구해서 + 처리>
				// <스페어 일 경우 다음프레임 1개만 추가 처리>
				else
				{
					if( ( i + 1 ) >= scores.Count )
					{
						totalScore += scores[ i ].pinCount;
					}
					else
					{
						if( scores[i].pinCount + scores[i + 1].pinCount == 10 )
						{
							for( int j = i; j < scores.Count && j <= i + 2; ++j )
							{
								totalScore += scores[j].pinCount;
							}
						}
						else
						{
							for( int j = i; j < scores.Count && j <= i + 1; ++j )
							{
								totalScore += scores[j].pinCount;
							}
						}
					}
				}
				// </스페어 일 경우 다음프레임 1개만 추가 처리>
			}
			// </스트라이크, 스페어>
		}

		return totalScore;
	}
	// </플레이어 토탈 스코어 가져오기>

	// <보너스 스테이지 종합 구슬>
	public int getBonusTotalPin()
	{
		int total = 0;
		int count100 = 0;

		for( int i = 0; i < _myScore.Count; ++i )
		{
			total = _myScore[i].pinCount;

			if( _myScore[i].pinCount >= 100 )
			{
				++count100;
				total -= 100;
			}

			total += count100 * 100;
		}

		return total;
	}
	// </보너스 스테이지 종합 구슬>

	// <멀티 데이터 전송>
	private void sendMultiData()
	{
		// <멀티가 아닐 경우 return>
		if( GameManager.Instance.gameMode != GameManager.GameModeType.MULTI )
			return;
		// </멀티가 아닐 경우 return>
		
		// <1player가 아닐 경우 return>
		if( currentPlayer != 1 )
			return;
		// </1player가 아닐 경우 return>

		int byteCount = GameManager.Instance._sendVector.Count * 8;
		byteCount += ( sizeof(float) + sizeof(bool) ) * 10;

		// <Type, Flags>
		byteCount += sizeof(byte) * 2;

		byte [] data = new byte[byteCount];

		int position = 2;

		data[0] = 3;

		// <특수효과 옵션 설정>
		data[1] |= (byte) (_ball._size != 1 ? ( 1 << 0 ) : 0 );
		data[1] |= (byte) ( _gutterBlocker.activeSelf ? ( 1 << 1 ) : 0);
		data[1] |= (byte) ( bonusPinBitmask != 0 ? (1<<2) : 0 );
		data[1] |= (byte) (_ball._twinBall.gameObject.activeSelf == true ? ( 1 << 3 ) : 0 );
		data[1] |= (byte) ( ( _ball.gameObject.layer == LayerMask.NameToLayer( "GhostBall" ) ? (1 << 4) : 0 ) );
		data[1] |= (byte) ( GameManager.Instance.isSkipRound ? (1 << 5) : 0 );
		// </특수효과 옵션 설정>

		for( int i = 0; i < 10; ++i )
		{
			byte[] temp = BitConverter.GetBytes( GameManager.Instance._sendPinInfo[i]._delayTime );
			Array.Copy( temp, 0, data, position, sizeof(float));

			position += sizeof(float);

			temp = BitConverter.GetBytes( GameManager.Instance._sendPinInfo[i]._isKinematic );
			Array.Copy( temp, 0, data, position, sizeof(bool));

			position += sizeof(bool);
		}

		byte[] tempPosition;
		for(int i=0 ; i<GameManager.Instance._sendVector.Count ; ++i)
		{
			tempPosition = BitConverter.GetBytes( GameManager.Instance._sendVector[i].x );
			Array.Copy( tempPosition, 0, data, position, sizeof(float) );
			
			position += sizeof(float);

			tempPosition = BitConverter.GetBytes( GameManager.Instance._sendVector[i].z );
			Array.Copy( tempPosition, 0, data, position, sizeof(float) );

			position += sizeof(float);
		}

		Adapter.Instance.send(MESSAGE.DATA, data);
	}
	// </멀티 데이터 전송>

	// <튜토리얼 팝업 출력>
	public void showTutorial()
	{
		if( currentPlayer == 4 )
			return;

		if( _ball.ballStatus != MoveBall.BallStatus.STAND_BY )
		{
			isTutorial = true;
			return;
		}

		ingameUI.showTutorial();
	}
	// </튜토리얼 팝업 출력>

	// <스틱 튜토리얼 열기>
	public void showTiltTutorial()
	{
		if( currentPlayer == 4 )
			return;

		ingameUI.showTutorial();
		ingameUI.setTutorialStep( TutorialPopup.TUTORIAL_STEP.TILT );
	}
	// </스틱 튜토리얼 열기>

	// <사운드 세팅>
	public void changedSound(bool isSound)
	{
		_ball._audio.mute = !isSound;

		for( int i = 0; i < _pinControls.Length; ++i )
		{
			_pinControls[i].changedSound( isSound );
		}
	}
	// </사운드 세팅>

	// <임시 파일 저장>
	public void saveTemp()
	{
		// <멀티일 경우 return>
		if( GameManager.Instance.gameMode == GameManager.GameModeType.MULTI )
			return;
		// </멀티일 경우 return>

		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter( ms );

		bw.Write( PlayerInfo.Instance.level );
		bw.Write( GameManager.Instance.isBonusStage );
		bw.Write( (int) _mapTools.getBGType() );
		bw.Write( (int) _mapTools.getLaneType() );

		// <MY SCORE>
		bw.Write( _myScore.Count );
		for( int i = 0; i < _myScore.Count; ++i )
		{
			bw.Write( _myScore[ i ].frame );
			bw.Write( _myScore[ i ].round );
			bw.Write( _myScore[ i ].pinCount );
			bw.Write( _myScore[ i ].bonusScore );
		}
		bw.Write( myBonusScore );
		// </MY SCORE>

		// <ENEMY SCORE>
		bw.Write( _enemyScore.Count );
		for( int i = 0; i < _enemyScore.Count; ++i )
		{
			bw.Write( _enemyScore[ i ].frame );
			bw.Write( _enemyScore[ i ].round );
			bw.Write( _enemyScore[ i ].pinCount );
			bw.Write( _enemyScore[ i ].bonusScore );
		}
		bw.Write( enemyBonusScore );
		// </ENEMY SCORE>

		// <특수효과 옵션 설정>
		int flags = 0;
		flags |= ( _ball._size != 1 ? ( 1 << 0 ) : 0 );
		flags |= ( _gutterBlocker.activeSelf ? ( 1 << 1 ) : 0);
		flags |= ( bonusPinBitmask != 0 ? (1<<2) : 0 );
		flags |= (_ball._twinBall.gameObject.activeSelf == true ? ( 1 << 3 ) : 0 );
		flags |= ( ( _ball.gameObject.layer == LayerMask.NameToLayer( "GhostBall" ) ? (1 << 4) : 0 ) );
		bw.Write( flags );
		// </특수효과 옵션 설정>

		bw.Write( GameManager.Instance.continueCount );

		bw.Write( currentFrame );
		bw.Write( defaultMaxFrame );
		bw.Write( currentMaxFrame );
		bw.Write( currentTurn );
		bw.Write( currentRound );
		bw.Write( _mySpareChains );
		bw.Write( _myStrikeChains );
		bw.Write( _myStrikeCount );
		bw.Write( _enemySpareChains );
		bw.Write( _enemyStrikeChains );
		bw.Write( _enemyStrikeCount );
		bw.Write( currentPlayer );
		bw.Write( GameManager.Instance.enemyBallType );

		bw.Flush();
		bw.Close();
		bw = null;

		string path = null;

		// <STAGE>
		if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE )
		{
			path = string.Format( "{0}{1}", Application.persistentDataPath, "/temp_stage.dat" );
		}
		// </STAGE>
		// <OFFLINE>
		else if( GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE )
		{
			path = string.Format( "{0}{1}", Application.persistentDataPath, "/temp_offline.dat" );
		}
		// </OFFLINE>

		FileStream fs = new FileStream( path, FileMode.Create );
		bw = new BinaryWriter( fs );

		byte[] datas = ms.GetBuffer();
		int length = datas.Length;
		bw.Write( length );
		bw.Write( datas );

		long checkSum = 0;
		for( int i = 0; i < length; ++i )
		{
			checkSum += datas[i];
		}

		bw.Write( checkSum );

		bw.Flush();
		bw.Close();

		fs.Close();
		ms.Close();
	}
	// </임시 파일 저장>

	// <임시 파일 불러오기>
	public void loadTemp( string path )
	{
		FileStream fs = new FileStream( path, FileMode.Open );
		BinaryReader br = new BinaryReader( fs );

		// <BYTE 배열>
		int length = br.ReadInt32();
		byte [] datas = br.ReadBytes( length );

		// <CHECK SUM>
		long checkSumOld = br.ReadInt64();
		// </CHECK SUM>

		br.Close();
		fs.Close();
		br = null;
		// </BYTE 배열>

		// <CHECK SUM>
		long checkSum = 0;
		for( int i = 0; i < datas.Length; ++i )
		{
			checkSum += datas[i];
		}

		if( checkSumOld != checkSum )
		{
			Debug.LogError( "data invalied" );
		}
		// </CHECK SUM>

		MemoryStream ms = new MemoryStream( datas );
		br = new BinaryReader( ms );

		PlayerInfo.Instance.level = br.ReadInt32();
		GameManager.Instance.isBonusStage = br.ReadBoolean();

		int bgType = br.ReadInt32();
		int laneType = br.ReadInt32();

		// <MY SCORE>
		int myScoreCount = br.ReadInt32();
		for( int i = 0; i < myScoreCount; ++i )
		{
			Score score = new Score();

			score.frame = br.ReadInt32();
			score.round = br.ReadInt32();
			score.pinCount = br.ReadInt32();
			score.bonusScore = br.ReadInt32();

			_myScore.Add( score );
		}

		myBonusScore = br.ReadInt32();
		// </MY SCORE>

		// <ENEMY SCORE>
		int enemyScoreCount = br.ReadInt32();
		for( int i = 0; i < enemyScoreCount; ++i )
		{
			Score score = new Score();

			score.frame = br.ReadInt32();
			score.round = br.ReadInt32();
			score.pinCount = br.ReadInt32();
			score.bonusScore = br.ReadInt32();

			_enemyScore.Add( score );
		}

		enemyBonusScore = br.ReadInt32();
		// </ENEMY SCORE>

		// <특수효과 옵션 설정>
		int flags = br.ReadInt32();

		item_SizeUp( ( flags & ( 1 << 0 ) ) == ( 1 << 0 ) );
		item_gutterBlocker( ( flags & ( 1 << 1 ) ) == ( 1 << 1 ) );
		item_randomBonusPin( ( flags & ( 1 << 2 ) ) == ( 1 << 2 ) );

		item_twinBall( ( flags & ( 1 << 3 ) ) == ( 1 << 3 ) );
		item_ghostBall( ( flags & ( 1 << 4 ) ) == ( 1 << 4 ) );
		// </특수효과 옵션 설정>

		GameManager.Instance.continueCount = br.ReadInt32();

		currentFrame = br.ReadInt32();

		if( GameManager.Instance.gameMode == GameManager.GameModeType.STAGE )
		{
			_mapTools.loadStageData( PlayerInfo.Instance.level, GameManager.Instance.isBonusStage );
			_mapTools.loadFrameData( PlayerInfo.Instance.level, currentFrame, GameManager.Instance.isBonusStage );
		}
		else
		{
			_mapTools.removeAllBG();
			_mapTools.createBG( (BGType)bgType );
			_mapTools.createLane( (LaneType)laneType );
		}

		defaultMaxFrame = br.ReadInt32();
		currentMaxFrame = br.ReadInt32();
		currentTurn = br.ReadInt32();
		currentRound = br.ReadInt32();
		_mySpareChains = br.ReadInt32();
		_myStrikeChains = br.ReadInt32();
		_myStrikeCount = br.ReadInt32();
		_enemySpareChains = br.ReadInt32();
		_enemyStrikeChains = br.ReadInt32();
		_enemyStrikeCount = br.ReadInt32();
		currentPlayer = br.ReadInt32();
		GameManager.Instance.enemyBallType = br.ReadInt32();

		br.Close();
		ms.Close();
	}
	// </임시 파일 불러오기>

	// <카메라 0,0,0에서 플레이어 위치로 이동>
	public void startCamMove()
	{
		_camMove.camStart();
	}
	// </카메라 0,0,0에서 플레이어 위치로 이동>

	// <카메라 스킵>
	public void skipCamMove()
	{
		_camMove.skip();
	}
	// </카메라 스킵>

	// <서브카메라를 플레이어 턴 일때 플레이어 전용으로 리셋>
	public void resetSubCam()
	{
		if( _subCameraController == null )
			return;

		if( currentPlayer != 4 )
		{
			_subCameraController._camera.enabled = false;
			_mainCam.enabled = true;
		}
		else
		{
			_subCameraController._camera.enabled = true;
			_mainCam.enabled = false;
			_subCameraController.reset();
		}
	}
	// <서브카메라를 플레이어 턴 일때 플레이어 전용으로 리셋>

	// <서브카메라 설정>
	public void setLookSubcam( bool isLookAt )
	{
		if( _subCameraController == null )
			return;

		if( GameManager.Instance.gameMode != GameManager.GameModeType.MULTI || currentPlayer != 4 )
		{
			_subCameraController.setLookAt( false );
			return;
		}

		_subCameraController.setLookAt( isLookAt );
	}
	// <서브카메라 설정>
}
