/*
 * Aims a camera at a moving target and narrows its field of view as the target moves forward in z.
 * Awake records the starting rotation and field of view so reset can restore them. setLookAt and
 * reset toggle a static flag that Update checks every frame.
 */
using UnityEngine;

public class SubCameraController : MonoBehaviour {

	#region Variable

	[SerializeField] private Transform _target = null;
	public Camera _camera = null;

	private Vector3 _originRotate	= Vector3.zero;
	private float _originFov		= 60.0f;

	[SerializeField] static bool _lookAt = false;
	
	#endregion

	#region Unity CallBack
	
	void Awake() {
		_originRotate	= transform.localEulerAngles;
		_originFov		= GetComponent<Camera>().fieldOfView;
	}

	#endregion

	#region Public Member Func

	public void reset() {
		SubCameraController._lookAt = false;
		transform.localEulerAngles = _originRotate;
		GetComponent<Camera>().fieldOfView = _originFov;
	}

	public void setLookAt(bool isLookAt) {
		SubCameraController._lookAt = isLookAt;
	}

	#endregion

	#region Update

	void Update() {
		if(_lookAt == false) {
			return;
		}

		// Mathf.Lerp clamps t, so the aim height runs from 0.5 to 4 over z 0 to 60; for example, z
		// 30 gives 2.25.
		transform.LookAt(new Vector3(0.0f, Mathf.Lerp(0.5f, 4.0f, _target.position.z / 60.0f), _target.position.z));
		GetComponent<Camera>().fieldOfView = Mathf.Lerp(_originFov, 7, Utils.EaseOut(_target.position.z / 60.0f));
	}

	#endregion
}
