/*
 * Base class for screens and popups. close plays the button sound and asks UIManager to close
 * either the top popup or the whole scene, depending on _isPopup; backkey defaults to close and
 * returns true.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour {

	#region Variable
	[SerializeField] private bool _isPopup	= false;

	[SerializeField] protected AudioClip _soundButton;

	#endregion


	#region Member Func

	public void changeScene(string sceneName) {
		UIManager.Instance.changeScene(sceneName);
	}

	public virtual void close() {
		SoundManager.PlaySound(_soundButton, 1.0f);

		if(_isPopup) {
			UIManager.Instance.closePopup();
		}
		else{
			UIManager.Instance.closeScene();
		}
	}

	public virtual bool backkey() {
		close();
		return true;
	}

	// option
	public virtual void setExtraValue(int extraValue) {
		
	}

	#endregion
}
