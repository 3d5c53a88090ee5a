/*
 * The in-game UI that Game drives: the score boards of player 1 and of player 2/4, the pin
 * visualizer (standing and bonus pins), the throw notice, the turn and frame notices, the stage
 * alert with the stage's target scores, the perfect gauge, the item boxes and the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIIngame : MonoBehaviour
{
	public enum INGAME_UI_STAGE
	{
		BASE = 0
	}

	[SerializeField] private GameObject _base;

	[SerializeField] private ScoreBoardManager _scoreBoard1;
	[SerializeField] private ScoreBoardManager _scoreBoard2;

	// <핀 표시: 핀마다 이미지 하나, bit 0 = 1번 핀>
	[SerializeField] private Image[] _pins;
	[SerializeField] private Sprite _sprPinStand;
	[SerializeField] private Sprite _sprPinDown;
	[SerializeField] private Sprite _sprPinBonus;
	private int _pinBitmask = 1023;
	private int _bonusPinBitmask = 0;
	// </핀 표시>

	[SerializeField] private PinStateNoticeManager _pinStateNotice;
	[SerializeField] private TurnNoticeManager _turnNotice;

	[SerializeField] private GameObject _frameNotice;
	[SerializeField] private Text _frameNoticeText;

	[SerializeField] private GameObject _stageAlert;
	[SerializeField] private Text _stageAlertText;
	[SerializeField] private RectTransform _scoreGageBar;
	[SerializeField] private ScoreGagePosition[] _scoreGages;

	[SerializeField] private PerfectGageManager _perfectGage;
	[SerializeField] private ItemBoxManager _itemBoxManager;
	[SerializeField] private TutorialPopup _tutorialPopup;

	// <스코어 정보 UI 초기화>
	public void reset()
	{
		_scoreBoard1.reset();
		_scoreBoard2.reset();
		_scoreBoard2.gameObject.SetActive( GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE || GameManager.Instance.gameMode == GameManager.GameModeType.MULTI );

		// <퍼펙트 게이지는 스테이지만>
		bool isPerfectGage = GameManager.Instance.gameMode == GameManager.GameModeType.STAGE && GameManager.Instance.isBonusStage == false;
		_perfectGage.gameObject.SetActive( isPerfectGage );
		if( isPerfectGage )
		{
			_perfectGage.init();
		}
		// </퍼펙트 게이지는 스테이지만>

		_itemBoxManager.reset();
		resetPinVisualizer();
	}
	// </스코어 정보 UI 초기화>

	public void addFrameBox()
	{
		_scoreBoard1.addFrameBox();
		_scoreBoard2.addFrameBox();
	}

	// <플레이어 1은 왼쪽, 2/4는 오른쪽 보드>
	public void setScore( int player, List<Score> score )
	{
		if( player == 1 )
		{
			_scoreBoard1.setScore( score, Game.Instance.myBonusScore );
		}
		else
		{
			_scoreBoard2.setScore( score, Game.Instance.enemyBonusScore );
		}
	}
	// </플레이어 1은 왼쪽, 2/4는 오른쪽 보드>

	public void setVisibleFrame( int frame )
	{
		_scoreBoard1.setVisibleFrame( frame );
		_scoreBoard2.setVisibleFrame( frame );
	}

	// <스테이지 알림: 목표 점수>
	public void setStageAlert( bool isShow )
	{
		_stageAlert.SetActive( isShow );
		if( isShow == false )
			return;

		bool isStage = GameManager.Instance.gameMode == GameManager.GameModeType.STAGE;
		_stageAlertText.text = isStage ? string.Format( "STAGE {0}", PlayerInfo.Instance.level ) : "100 PIN";
		_scoreGageBar.gameObject.SetActive( isStage );
		if( isStage )
		{
			int[] targets = { GameManager.Instance.stageScore1, GameManager.Instance.stageScore2, GameManager.Instance.stageScore3 };
			for( int i = 0; i < _scoreGages.Length; i++ )
			{
				_scoreGages[i].setScoreTarget( targets[i], GameManager.Instance.stageScorePerfect, _scoreGageBar.rect.width );
			}
		}

		StartCoroutine( closeStageAlert() );
	}

	private IEnumerator closeStageAlert()
	{
		yield return new WaitForSeconds( 2f );
		_stageAlert.SetActive( false );
	}
	// </스테이지 알림: 목표 점수>

	// <핀 표시>
	public void setPinVisualizer( int bitmask )
	{
		_pinBitmask = bitmask;
		refreshPinVisualizer();
	}

	public void resetPinVisualizer()
	{
		setPinVisualizer( 1023 );
	}

	public void setPinVisualizerBonusPin( int bitmask )
	{
		_bonusPinBitmask = bitmask;
		refreshPinVisualizer();
	}

	private void refreshPinVisualizer()
	{
		for( int i = 0; i < _pins.Length; i++ )
		{
			if( ( _pinBitmask >> i & 1 ) == 0 )
			{
				_pins[i].sprite = _sprPinDown;
			}
			else
			{
				_pins[i].sprite = ( _bonusPinBitmask >> i & 1 ) == 1 ? _sprPinBonus : _sprPinStand;
			}
		}
	}
	// </핀 표시>

	// <투구 결과 알림, 끝나면 Game.setNextRound>
	public void setPinStateNotice( Game.SPLIT_TYPE state, Score lastScore, Score score, int pinBitmask, int strikeChains )
	{
		_pinStateNotice.setPinState( state, lastScore, score, pinBitmask, strikeChains );
	}
	// </투구 결과 알림>

	public void setTurnNotice( int player )
	{
		_turnNotice.setTurnNotice( player );
	}

	// <프레임 알림, 끝나면 공을 굴릴 수 있음>
	public void setFrameNotice( int frame )
	{
		_frameNotice.SetActive( true );
		_frameNoticeText.text = string.Format( "FRAME {0}", frame + 1 );
		StartCoroutine( closeFrameNotice() );
	}

	private IEnumerator closeFrameNotice()
	{
		yield return new WaitForSeconds( 1f );
		_frameNotice.SetActive( false );
		Game.Instance.setPlayableBall();
	}
	// </프레임 알림>

	public void setUIState( INGAME_UI_STAGE state )
	{
		_base.SetActive( state == INGAME_UI_STAGE.BASE );
	}

	// <아이템 박스>
	public void showBoxSelect( bool isShow )
	{
		_itemBoxManager.showBoxSelect( isShow );
	}

	public void disableItemButton( Def.ITEM_TYPE type )
	{
		_itemBoxManager.disableItemButton( type );
	}

	public void resetForNextRound()
	{
		_itemBoxManager.reset();
	}
	// </아이템 박스>

	// <튜토리얼>
	public void showTutorial()
	{
		_tutorialPopup.show();
	}

	public void setTutorialStep( TutorialPopup.TUTORIAL_STEP step )
	{
		_tutorialPopup.setStep( step );
	}
	// </튜토리얼>
}
