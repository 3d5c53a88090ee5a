/*
 * The settings popup: the sound switch. It shows the saved choice when it opens; the switch turns
 * the music and the effects off or on (PlayerInfo.IsSound mutes them and saves the choice).
 */
using UnityEngine;

public class SettingPopup : UIScreen {

	[SerializeField] private GameObject _soundOn	= null;
	[SerializeField] private GameObject _soundOff	= null;

	void OnEnable() {
		showSound();
	}

	public void changeSound() {
		PlayerInfo.Instance.IsSound = !PlayerInfo.Instance.IsSound;
		SoundManager.PlaySound(_soundButton, 1.0f);
		showSound();
	}

	private void showSound() {
		_soundOn.SetActive(PlayerInfo.Instance.IsSound);
		_soundOff.SetActive(!PlayerInfo.Instance.IsSound);
	}
}
