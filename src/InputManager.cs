/*
 * Turns the frame's input into events: touchEvent(phase, id, x, y, dx, dy) from the touches, else
 * from the mouse (pointer 0; dx, dy the move since the last event), and keyEvent(keyCode) for each
 * key pressed this frame.
 * It lives with the scene, so the handlers that a scene's objects add go with it.
 */
using UnityEngine;
using System;

public class InputManager : MonoBehaviour
{
	private static InputManager _instance = null;
	public static InputManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("InputManager");
				_instance = obj.AddComponent<InputManager>();
			}

			return _instance;
		}
	}

	public delegate void TouchEventHandler(TouchPhase phase, int id, float x, float y, float dx, float dy);
	public event TouchEventHandler touchEvent;

	public delegate void KeyEventHandler(KeyCode keyCode);
	public event KeyEventHandler keyEvent;

	private static readonly KeyCode[] _keys = (KeyCode[])Enum.GetValues(typeof(KeyCode));
	private Vector3 _lastPosition;

	void Update()
	{
		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touchEvent != null)
				{
					touchEvent(touch.phase, touch.fingerId, touch.position.x, touch.position.y, touch.deltaPosition.x, touch.deltaPosition.y);
				}
			}
		}
		else
		{
			Vector3 pos = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				_lastPosition = pos;
				raiseTouch(TouchPhase.Began, pos);
			}
			else if (Input.GetMouseButton(0))
			{
				raiseTouch((pos == _lastPosition) ? TouchPhase.Stationary : TouchPhase.Moved, pos);
			}
			if (Input.GetMouseButtonUp(0))
			{
				raiseTouch(TouchPhase.Ended, pos);
			}
		}

		if (keyEvent != null)
		{
			foreach (KeyCode key in _keys)
			{
				if (Input.GetKeyDown(key))
				{
					keyEvent(key);
				}
			}
		}
	}

	private void raiseTouch(TouchPhase phase, Vector3 pos)
	{
		float dx = pos.x - _lastPosition.x;
		float dy = pos.y - _lastPosition.y;
		_lastPosition = pos;
		if (touchEvent != null)
		{
			touchEvent(phase, 0, pos.x, pos.y, dx, dy);
		}
	}
}
