/*
 * Animates one obstacle in FixedUpdate according to _action, using a shared timer _time, a pause
 * flag _isStop and a direction flag _pingPong. Each leg lasts _extraValue seconds; the obstacle
 * then waits _stopTime seconds before it reverses or advances. _extraValue also sets the rotation
 * period and the push strength applied to the ball. MapTools reads and writes the body transform,
 * target, extra value and stop time through the accessors below to save and rebuild layouts.
 */
using System;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    /// <summary>
    /// Map files store these names as text and parse them back by name, so renaming a value breaks
    /// existing files.
    /// </summary>
    public enum ObstacleActionType
    {
        NONE = 0,
        MOVE,
        WAKEUP_DOWN,
        ROTATE,
        SHUTTER,
        SHUTTER2,
    };

    /// <summary>
    /// Numeric values index MapTools' _obstacleList, so the order must match that prefab array.
    /// </summary>
    public enum ObstacleType
    {
        JUMP_2 = 0,
        JUMP_4,
        LADDER_1,
        LADDER_2,
        PILLAR_1,
        PILLAR_2,
        PILLAR_3,
        PILLAR_4,
        PILLAR_V,
        SPIN_1,
        SPIN_2,
        SPIN_3,
        SPEED_1,
        SPEED_2,
        SHUTTER_1,
        SHUTTER_2,
        SHUTTER_3,
    };

    public ObstacleType _type;
    public ObstacleActionType _action;

    [SerializeField]
    private Transform _body;
    [SerializeField]
    private Transform _target;
    [SerializeField]
    private Transform[] _shutter;

    /// <summary>
    /// _pingPong picks the leg direction, _isStop marks the pause between legs, and _time counts
    /// the seconds spent in the current leg or pause.
    /// </summary>
    private bool _pingPong;
    private bool _isStop;
    private float _time;
    /// <summary>
    /// _shutterCount is the shutter currently shrinking in SHUTTER2, and it wraps at
    /// _maxShutterCount.
    /// </summary>
    private int _shutterCount;
    private int _maxShutterCount;
    private Vector3 _axis = Vector3.zero;
    [SerializeField]
    private float _extraValue = 1.0f;
    [SerializeField]
    private float _stopTime = 1.0f;

    private Vector3 _originPosition = Vector3.zero;
    private Vector3 _targetPosition = Vector3.zero;

	// Use this for initialization
	void Start () {
        
	}

    void OnEnable()
    {
        // Captures the world start and target points on enable; MOVE lerps between these cached
        // values, not the live transforms.
        _originPosition = transform.position;
        if (_target != null)
            _targetPosition = _target.position;
        _maxShutterCount = _shutter.Length;
    }
	
    /// <summary>
    /// Time.deltaTime inside FixedUpdate returns the fixed step, so each leg takes the same physics
    /// time regardless of frame rate.
    /// </summary>
    void FixedUpdate()
    {
        switch (_action)
        {
            case ObstacleActionType.NONE:
            default:
                break;
            case ObstacleActionType.WAKEUP_DOWN:
                {
                    _time += Time.deltaTime;

                    // During a pause the timer keeps counting; once it reaches _stopTime it resets
                    // to 0 and motion resumes in the same step.
                    if (_isStop)
                    {
                        if (_time >= _stopTime)
                        {
                            _time = 0;
                            _isStop = false;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (_pingPong)
                    {
                        // Returning leg: with _extraValue 2 and _time 1 the angle is (1 - 0.5) *
                        // -90 = -45, and it reaches 0 at _time 2.
                        _axis.x = (1 - (_time / _extraValue)) * -90;
                        if (_axis.x >= 0)
                        {
                            _axis.x = 0;
                            _pingPong = !_pingPong;
                            _isStop = true;
                            _time = 0;
                        }
                    }
                    else
                    {
                        // The outgoing leg tips from 0 to -90 degrees around x; the clamp keeps it
                        // from overshooting before the pause starts.
                        _axis.x = (_time / _extraValue) * -90;
                        if (_axis.x <= -90)
                        {
                            _axis.x = -90;
                            _pingPong = !_pingPong;
                            _isStop = true;
                            _time = 0;
                        }
                    }
                    // The whole rotation is replaced, so any other rotation on this transform is
                    // overwritten each step.
                    transform.rotation = Quaternion.Euler(_axis);
                }
                break;
            case ObstacleActionType.ROTATE:
                {
                    // Turns 360 / _extraValue degrees per second about y, one full turn every
                    // _extraValue seconds; a value of 4 gives 90 degrees per second.
                    _axis.y = (360 / _extraValue) * Time.deltaTime;
                    transform.Rotate(_axis);
                }
                break;
            case ObstacleActionType.MOVE:
                {
                    _time += Time.deltaTime;

                    if (_isStop)
                    {
                        if (_time >= _stopTime)
                        {
                            _time = 0;
                            _isStop = false;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (_pingPong)
                    {
                        // Lerp clamps its fraction to 1, so an overshooting _time still ends
                        // exactly on the endpoint.
                        transform.position = Vector3.Lerp(_targetPosition, _originPosition, _time / _extraValue);
                    }
                    else
                    {
                        transform.position = Vector3.Lerp(_originPosition, _targetPosition, _time / _extraValue);
                    }
                    
                    if (_time >= _extraValue)
                    {
                        _pingPong = !_pingPong;
                        _isStop = true;
                        _time = 0;
                    }

                    // MOVE dereferences _target each step, so this action needs a target assigned;
                    // the marker is held at the cached target point.
                    if (_target.gameObject.activeSelf)
                    {
                        _target.position = _targetPosition;
                    }
                }
                break;
            case ObstacleActionType.SHUTTER:
                {
                    _time += Time.deltaTime;

                    if (_isStop)
                    {
                        if (_time >= _stopTime)
                        {
                            _time = 0;
                            _isStop = false;
                        }
                        else
                        {
                            break;
                        }
                    }
                    float scale = 0.0f;
                    scale = _time / _extraValue;
                    if (scale >= 1)
                    {
                        scale = 1.0f;
                    }

                    // SHUTTER only animates the shutter at _shutterCount, which this branch never
                    // advances: it shrinks to zero height, pauses, then grows back.
                    if (_pingPong)
                    {
                        _shutter[_shutterCount].localScale = new Vector3(1, scale, 1);
                    }
                    else
                    {
                        _shutter[_shutterCount].localScale = new Vector3(1, 1 - scale, 1);
                    }

                    if (_time >= _extraValue)
                    {
                        _pingPong = !_pingPong;
                        _isStop = true;
                        _time = 0;
                    }
                }
                break;
            case ObstacleActionType.SHUTTER2:
                {
                    _time += Time.deltaTime;

                    if (_isStop)
                    {
                        if (_time >= _stopTime)
                        {
                            _time = 0;
                            _isStop = false;
                        }
                        else
                        {
                            break;
                        }
                    }
                    float scale = 0.0f;
                    scale = _time / _extraValue;
                    if (scale >= 1)
                    {
                        scale = 1.0f;
                    }

                    // The current shutter shrinks while the previous one, wrapping to the last for
                    // index 0, grows; with three shutters, shutter 0 shrinks as 2 grows, then 1
                    // shrinks as 0 grows.
                    _shutter[_shutterCount].localScale = new Vector3(1, 1 - scale, 1);
                    if (_shutterCount > 0)
                    {
                        _shutter[_shutterCount - 1].localScale = new Vector3(1, scale, 1); ;
                    }
                    else
                    {
                        _shutter[_maxShutterCount - 1].localScale = new Vector3(1, scale, 1); ;
                    }
                    
                    if (_time >= _extraValue)
                    {
                        scale = 1.0f;
                        _time = 0;
                        _isStop = true;
                        // Each completed leg advances to the next shutter and wraps to 0 after the
                        // last.
                        _shutterCount++;
                        if (_shutterCount >= _maxShutterCount)
                        {
                            _shutterCount = 0;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Rotation and scale act on _body rather than on this transform, so the saved values are
    /// _body's local ones.
    /// </summary>
    public Vector3 obstacleRotation
    {
        get { return _body.localEulerAngles; }
        set { _body.localEulerAngles = value; }
    }

    public Vector3 obstacleScale
    {
        get { return _body.localScale; }
        set { _body.localScale = value; }
    }

    /// <summary>
    /// Returns the target's world position, or zero when no target is assigned.
    /// </summary>
    public Vector3 getTargetPosition()
    {
        if (_target == null)
        {
            return Vector3.zero;
        }
        return _target.position;
    }

    /// <summary>
    /// Moves both the marker and the cached point MOVE uses; without a target the call does
    /// nothing.
    /// </summary>
    public void setTargetPosition(Vector3 position)
    {
        if (_target != null)
        {
            _target.position = position;
            _targetPosition = position;
        }
    }

    public float getStopTime()
    {
        return this._stopTime;
    }

    public void setStopTime(float stopTime)
    {
        this._stopTime = stopTime;
    }

    public float getExtraValue()
    {
        return this._extraValue;
    }

    public void setExtraValue(float actionTime)
    {
        this._extraValue = actionTime;
    }

    public void setOriginPosition(Vector3 origin)
    {
        this._originPosition = transform.position;
    }

    void OnCollisionEnter(Collision other)
    {
        
    }

    /// <summary>
    /// While an object named Ball stays in the trigger, each physics step adds _extraValue of
    /// velocity along this obstacle's forward axis, ignoring mass, so speed keeps building the
    /// longer the contact lasts.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.name.Equals("Ball"))
        {
            other.GetComponent<Rigidbody>().AddForceAtPosition(transform.forward * this._extraValue, transform.position, ForceMode.VelocityChange);
        }
    }
}
