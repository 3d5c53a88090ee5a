/*
 * The thrown ball. While it stands by, the player's upward swipe becomes a path of three lane
 * points (depths 0, 50 and 100, as Computer.getLine plans the opponent's), and the ball rolls
 * that Bezier path until it reaches the pins or touches one, where it is left to the physics.
 * A ball that leaves the ground rolls on down the gutter. The player's path goes to
 * GameManager._sendVector for the opponent; a replay rolls the opponent's path and gives the
 * pins the fall that the opponent's pins had.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveBall : MonoBehaviour
{
	public enum BallStatus
	{
		STAND_BY = 0,
		MOVE,
		STOP
	}

	private const float ROLL_TIME = 2f;
	private const float AI_DELAY = 1f;
	private const float START_WIDTH = 4f;
	private const float AIM_SCALE = 10f;
	private const float MIN_SWIPE = 0.1f;

	public BallStatus ballStatus = BallStatus.STOP;
	public float _size = 1f;
	public bool _isGutter;
	public Transform _twinBall;
	public AudioSource _audio;

	[SerializeField] private BallPower _ballPower;
	[SerializeField] private Transform _ground;
	[SerializeField] private Pin[] _pins = new Pin[10];

	private List<Vector3> _path = new List<Vector3>();
	private List<Vector2> _touches = new List<Vector2>();
	private float _time;
	private float _gutterX;

	void Start()
	{
		InputManager.Instance.touchEvent += onTouch;

		ballChanged( PlayerInfo.Instance.equipBall );
		_audio.mute = !PlayerInfo.Instance.IsSound;
	}

	// <스와이프를 레인 위 세 점으로>
	public void onTouch( TouchPhase phase, int id, float x, float y, float dx, float dy )
	{
		if( ballStatus != BallStatus.STAND_BY || Game.Instance.currentPlayer == 4 )
			return;

		if( phase == TouchPhase.Began )
		{
			_touches.Clear();
		}

		_touches.Add( new Vector2( x, y ) );

		if( phase != TouchPhase.Ended )
			return;

		Vector2 start = _touches[ 0 ];
		Vector2 end = _touches[ _touches.Count - 1 ];

		// <위로 밀지 않았으면 투구 아님>
		if( end.y - start.y < Screen.height * MIN_SWIPE )
			return;
		// </위로 밀지 않았으면 투구 아님>

		// <스와이프 높이의 가운데에 가장 가까운 점>
		float middleY = ( start.y + end.y ) * 0.5f;
		Vector2 middle = start;
		for( int i = 1; i < _touches.Count; ++i )
		{
			if( Mathf.Abs( _touches[ i ].y - middleY ) < Mathf.Abs( middle.y - middleY ) )
			{
				middle = _touches[ i ];
			}
		}
		// </스와이프 높이의 가운데에 가장 가까운 점>

		float startX = ( start.x / Screen.width - 0.5f ) * START_WIDTH;

		_path.Clear();
		_path.Add( new Vector3( startX, _size * 0.5f, 0f ) );
		_path.Add( new Vector3( startX + ( middle.x - start.x ) / Screen.width * AIM_SCALE, _size * 0.5f, 50f ) );
		_path.Add( new Vector3( startX + ( end.x - start.x ) / Screen.width * AIM_SCALE, _size * 0.5f, 100f ) );

		Game.Instance.hideItemBox();
		startBall( 0 );
	}
	// </스와이프를 레인 위 세 점으로>

	// <경로를 따라 굴리기 시작>
	public void startBall( float delay )
	{
		if( hasBezierData() == false )
			return;

		// <내 투구 경로는 상대에게 보냄>
		if( Game.Instance.currentPlayer == 1 )
		{
			GameManager.Instance._sendVector.Clear();
			GameManager.Instance._sendVector.AddRange( _path );
		}
		// </내 투구 경로는 상대에게 보냄>

		for( int i = 0; i < _pins.Length; ++i )
		{
			_pins[ i ].resetDelayTime();
		}

		_time = -delay;
		transform.localPosition = _path[ 0 ];
		GetComponent<Rigidbody>().isKinematic = true;
		ballStatus = BallStatus.MOVE;
		_audio.Play();
	}
	// </경로를 따라 굴리기 시작>

	public void startAi( List<Vector3> line )
	{
		_path = new List<Vector3>( line );
		startBall( AI_DELAY );
	}

	// <상대 투구 재생: 상대 핀이 쓰러진 대로 핀에 힘을 줌>
	public void replay( List<Vector3> path )
	{
		if( path.Count == 0 )
			return;

		_path = new List<Vector3>( path );

		for( int i = 0; i < _pins.Length; ++i )
		{
			if( _pins[ i ].gameObject.activeSelf )
			{
				_pins[ i ].applyForce( GameManager.Instance._receivePinInfo[ i ]._delayTime, GameManager.Instance._receivePinInfo[ i ]._isKinematic, _path[ _path.Count - 1 ] );
			}
		}

		startBall( 0 );
	}
	// </상대 투구 재생>

	public bool hasBezierData()
	{
		return _path.Count > 0;
	}

	void Update()
	{
		if( ballStatus != BallStatus.MOVE || Time.deltaTime <= 0 )
			return;

		_time += Time.deltaTime;
		if( _time < 0 )
			return;

		Vector3 position = Bezier.GetPosition( _path.ToArray(), _time / ROLL_TIME );

		// <바닥 밖으로 나가면 거터>
		if( _isGutter == false && Mathf.Abs( position.x ) > _ground.localScale.x * 0.5f )
		{
			_isGutter = true;
			_gutterX = position.x;
		}

		if( _isGutter )
		{
			position.x = _gutterX;
		}
		// </바닥 밖으로 나가면 거터>

		GetComponent<Rigidbody>().velocity = ( position - transform.localPosition ) / Time.deltaTime;
		transform.localPosition = position;

		// <핀에 도착하면 물리에 맡김>
		if( _time >= ROLL_TIME )
		{
			stopBall();
		}
		// </핀에 도착하면 물리에 맡김>
	}

	// <경로 굴리기 중지: 지금 속도로 물리에 맡김, 서 있던 공은 다음 차례까지 투구 불가>
	public void stopBall()
	{
		if( ballStatus == BallStatus.STOP )
			return;

		ballStatus = BallStatus.STOP;
		GetComponent<Rigidbody>().isKinematic = false;
	}
	// </경로 굴리기 중지>

	// <다음 투구 준비: 경로를 지우고 출발점으로>
	public void reset( bool resetPosition )
	{
		_path.Clear();
		_touches.Clear();
		_isGutter = false;
		_ballPower.reset();
		GameManager.Instance._sendVector.Clear();

		if( resetPosition )
		{
			GetComponent<Rigidbody>().isKinematic = true;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			transform.localPosition = new Vector3( 0f, _size * 0.5f, 0f );
		}
	}
	// </다음 투구 준비>

	public void setScale( float scale )
	{
		_size = scale;
		transform.localScale = new Vector3( scale, scale, scale );
	}

	public void setTwinBall( bool enable )
	{
		_twinBall.gameObject.SetActive( enable );
	}

	public void setGhostBall( bool enable )
	{
		gameObject.layer = LayerMask.NameToLayer( enable ? "GhostBall" : "Ball" );
	}

	public void ballChanged( int ballType )
	{
		_ballPower.onChangeBall( ballType );
	}
}
