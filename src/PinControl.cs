/*
 * A rack of ten pins (pin 1 at the front is _pins[0], bit 0 of a mask). A pin counts as fallen
 * once it is inactive or leans more than 45 degrees from upright; organizationPin then takes the
 * fallen pins off the lane, and resetPin sets all ten up again on the spots they stood on when
 * the rack was made.
 */
using UnityEngine;

public class PinControl : MonoBehaviour
{
	private const float FALLEN_ANGLE = 45f;

	[SerializeField] private Pin[] _pins = new Pin[10];

	private Vector3[] _spots;

	void Awake()
	{
		_spots = new Vector3[ _pins.Length ];

		for( int i = 0; i < _pins.Length; ++i )
		{
			_spots[ i ] = _pins[ i ].transform.localPosition;
		}
	}

	// <서 있는 핀 비트마스크>
	public int getPinBitmask()
	{
		int bitmask = 0;

		for( int i = 0; i < _pins.Length; ++i )
		{
			if( _pins[ i ].gameObject.activeSelf && Vector3.Angle( _pins[ i ].transform.up, transform.up ) <= FALLEN_ANGLE )
			{
				bitmask |= 1 << i;
			}
		}

		return bitmask;
	}
	// </서 있는 핀 비트마스크>

	// <쓰러진 핀 치우기: 서 있는 핀 비트마스크와 치워진 핀 수>
	public int organizationPin( out int clearCount )
	{
		int bitmask = getPinBitmask();
		clearCount = 0;

		for( int i = 0; i < _pins.Length; ++i )
		{
			if( ( bitmask >> i & 1 ) == 0 )
			{
				_pins[ i ].gameObject.SetActive( false );
				clearCount++;
			}
		}

		return bitmask;
	}
	// </쓰러진 핀 치우기>

	public bool isClearAllPins()
	{
		return getPinBitmask() == 0;
	}

	// <핀 재배치>
	public void resetPin()
	{
		for( int i = 0; i < _pins.Length; ++i )
		{
			_pins[ i ].gameObject.SetActive( true );
			_pins[ i ].reset( _spots[ i ] );
		}
	}
	// </핀 재배치>

	// <멀티: 상대에게 보낼 핀 정보>
	public void setPinInfo()
	{
		for( int i = 0; i < _pins.Length; ++i )
		{
			GameManager.Instance._sendPinInfo[ i ] = _pins[ i ].getPinInfo();
		}
	}
	// </멀티: 상대에게 보낼 핀 정보>

	public void setScale( float scale )
	{
		for( int i = 0; i < _pins.Length; ++i )
		{
			_pins[ i ].transform.localScale = new Vector3( scale, scale, scale );
		}
	}

	public void setBonusPin( int bitmask )
	{
		for( int i = 0; i < _pins.Length; ++i )
		{
			_pins[ i ].setBonusPin( ( bitmask >> i & 1 ) == 1 );
		}
	}

	public void changedSound( bool isSound )
	{
		for( int i = 0; i < _pins.Length; ++i )
		{
			_pins[ i ].changedSound( isSound );
		}
	}
}
