/*
 * A bowling pin component. It scores itself and the active pins linked below it, records its
 * velocity at the first hit and how long after resetDelayTime that hit came, and plays impact
 * sounds. It can also be reset, or knocked over with a delayed explosion force. getPinInfo reports
 * that hit delay and whether the pin is still active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Pin : MonoBehaviour
{
	public Pin[] _child = new Pin[2];
	public Vector3 forceVector = Vector3.zero;
	[SerializeField]
	AudioSource _audio;
	[SerializeField]
	AudioClip _soundPin;
	[SerializeField]
	AudioClip _soundGround;
	[SerializeField]
	Material _matNormal;
	[SerializeField]
	Material _matBonus;

	float _checkStartTime;
	float _delayTime;
	bool _isGroundSoundAble = true;


	/// <summary>
	/// Scores 1 for itself, 1.5 per active direct child, and 1 per active deeper descendant. For
	/// example, one active child with one active grandchild gives 1 + 1.5 + 1 = 3.5.
	/// </summary>
	public float getValue()
	{
		float value = 1;
		if (_child[0] != null && _child[0].gameObject.activeSelf)
		{
			value += 1.5f;
			value += _child[0].getChildValue();
		}
		if (_child[1] != null && _child[1].gameObject.activeSelf)
		{
			value += 1.5f;
			value += _child[1].getChildValue();
		}
		return value;
	}

	/// <summary>
	/// Recursive count of active pins below this one. An inactive child also cuts off its own
	/// subtree.
	/// </summary>
	public int getChildValue()
	{
		int value = 0;
		if (_child[0] != null && _child[0].gameObject.activeSelf)
		{
			value++;
			value += _child[0].getChildValue();
		}
		if (_child[1] != null && _child[1].gameObject.activeSelf)
		{
			value++;
			value += _child[1].getChildValue();
		}
		return value;
	}

	public void reset(Vector3 position)
	{
		forceVector = Vector3.zero;
		// The pin is kinematic while its pose is set, then released so physics resumes from the
		// new pose.
		GetComponent<Rigidbody>().isKinematic = true;
		transform.localPosition = position;
		transform.localEulerAngles = Vector3.zero;
		GetComponent<Rigidbody>().isKinematic = false;
	}

	public void resetDelayTime()
	{
		_checkStartTime = Time.timeSinceLevelLoad;
		_delayTime = 0;
	}

	public void changedSound(bool isSound)
	{
		_audio.mute = !isSound;
	}

	void OnCollisionEnter(Collision other)
	{
		// The ground sound plays at most once per enable, and only after the pin has been hit and
		// forceVector is no longer zero.
		if (other.gameObject.layer == LayerMask.NameToLayer("Ground") && forceVector != Vector3.zero)
		{
			if (_isGroundSoundAble)
			{
				_isGroundSoundAble = !_isGroundSoundAble;
				if (_soundGround != null)
				{
					_audio.PlayOneShot(_soundGround);
				}
			}
		}
		else
		{
			if (other.gameObject.layer == LayerMask.NameToLayer("Pin") && _soundPin != null)
			{
				_audio.PlayOneShot(_soundPin, 0.2f);
			}

			if (other.gameObject.layer == LayerMask.NameToLayer("Ball") ||
				other.gameObject.layer == LayerMask.NameToLayer("Pin") ||
				other.gameObject.layer == LayerMask.NameToLayer("GhostBall") ||
				other.gameObject.layer == LayerMask.NameToLayer("TwinBall"))
			{

				// A zero forceVector means not yet hit, so only the first qualifying contact
				// stores the velocity.
				if (forceVector == Vector3.zero)
				{
					forceVector = GetComponent<Rigidbody>().velocity;
				}

				// Zero means not yet recorded. The delay is measured from the last resetDelayTime
				// call.
				if (_delayTime == 0)
				{
					_delayTime = Time.timeSinceLevelLoad - _checkStartTime;
				}
			}
		}
	}

	void OnEnable()
	{
		// Clears the per-hit state so a re-enabled pin behaves as untouched.
		_isGroundSoundAble = true;
		forceVector = Vector3.zero;
		_audio.mute = !PlayerInfo.Instance.IsSound;
	}

	public void setBonusPin(bool isBonus)
	{
		GetComponent<MeshRenderer>().material = isBonus ? _matBonus : _matNormal;
	}

	public GameManager.PIN_INFO getPinInfo()
	{
		return new GameManager.PIN_INFO(_delayTime, gameObject.activeSelf);
	}

	public void applyForce(float delayTime, bool isKinematic, Vector3 ballPosition)
	{
		GetComponent<Rigidbody>().isKinematic = isKinematic;
		if (isKinematic == false)
		{
			StartCoroutine(addforce(delayTime, ballPosition));
		}
	}

	IEnumerator addforce(float delayTime, Vector3 ballPosition)
	{
		// The force lands at 80% of the requested delay.
		yield return new WaitForSeconds(delayTime * 0.8f);
		Vector3 angularVelocity = new Vector3(0, 0, 90);
		// The pin tips sideways only when it is more than 0.5 units to either side of the ball.
		// Otherwise it spins only around z.
		if ((transform.position.x - ballPosition.x) > 0.5f)
		{
			angularVelocity.x = 90;
		}
		else if ((transform.position.x - ballPosition.x) < -0.5f)
		{
			angularVelocity.x = -90;
		}
		GetComponent<Rigidbody>().angularVelocity = angularVelocity;
		GetComponent<Rigidbody>().AddExplosionForce(1000, ballPosition, 20);
		yield break;
	}
}
