/*
 * Moves the main camera from its start point over the lane to the player's point behind the ball
 * at the start of a frame; when it arrives the game announces the frame, and the frame notice
 * then hands the ball to the player. skip ends the move at once.
 */
using UnityEngine;
using System.Collections;

public class CameraMove : MonoBehaviour
{
	private const float MOVE_TIME = 1.5f;

	[SerializeField] private Transform _startPoint;
	[SerializeField] private Transform _playerPoint;

	private bool _isMoving;

	public void camStart()
	{
		StopAllCoroutines();
		StartCoroutine( move() );
	}

	public void skip()
	{
		if( _isMoving == false )
			return;

		StopAllCoroutines();
		endMove();
	}

	private IEnumerator move()
	{
		_isMoving = true;

		for( float time = 0f; time < MOVE_TIME; time += Time.deltaTime )
		{
			float percent = Utils.EaseOut( time / MOVE_TIME );

			transform.position = Vector3.Lerp( _startPoint.position, _playerPoint.position, percent );
			transform.rotation = Quaternion.Lerp( _startPoint.rotation, _playerPoint.rotation, percent );

			yield return null;
		}

		endMove();
	}

	// <도착: 프레임 알림>
	private void endMove()
	{
		_isMoving = false;

		transform.position = _playerPoint.position;
		transform.rotation = _playerPoint.rotation;

		Game.Instance.setFrameNotice();
	}
	// </도착: 프레임 알림>
}
