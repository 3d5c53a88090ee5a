/*
 * Two toggle handlers flip the terms-of-use and info agreement flags and show or hide their check
 * images. Each toggle restarts a coroutine that checks once per second and, when both flags are
 * set, records the agreement on PlayerInfo and changes to MainScene or MoreScene. Escape quits
 * only while at least one flag is unset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AgreeScene : MonoBehaviour {
	private bool _agreeUse = false;
	private bool _agreeInfo = false;

	[SerializeField]
	private Image _imgAgreeUse;
	[SerializeField]
	private Image _imgAgreeInfo;

	public void agreeUse() {
		_agreeUse = !_agreeUse;
		_imgAgreeUse.enabled = _agreeUse;
		// Stopping by name before starting keeps a single checkAgree loop running; StopCoroutine
		// by name only finds coroutines that were started with the string overload, as here.
		StopCoroutine ("checkAgree");
		StartCoroutine ("checkAgree");
	}
	public void agreeInfo() {
		_agreeInfo = !_agreeInfo;
		_imgAgreeInfo.enabled = _agreeInfo;
		StopCoroutine ("checkAgree");
		StartCoroutine ("checkAgree");
	}

	IEnumerator checkAgree() {
		while (true) {
			yield return new WaitForSeconds (1.0f);
			if (_agreeUse && _agreeInfo) {
				PlayerInfo.Instance.isAgreeInfo = true;
				if (PlayerInfo.Instance.isFirstTime || !MoreManager.Instance.isMoreViewOk ())
					UIManager.Instance.changeScene ("MainScene");
				else
					UIManager.Instance.changeScene("MoreScene");
			}
		}
	}
	// Update is called once per frame
	void Update () {
		if (!_agreeUse || !_agreeInfo) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				Application.Quit ();
			}
		}
	}
}
