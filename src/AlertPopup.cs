/*
 * Shows one of two alert messages, chosen by the integer passed to setExtraValue and read as
 * ALERT_TYPE.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertPopup : UIScreen {

	#region Define

	public enum ALERT_TYPE {
		NETWORK_DISCONNECT,
		GAMECENTER_REQUIRED
	}
	#endregion

	[SerializeField] private Text _text = null;

	private ALERT_TYPE _type	= ALERT_TYPE.NETWORK_DISCONNECT;

	public override void setExtraValue(int extraValue) {
		_type	= (ALERT_TYPE)extraValue;

		switch(_type) {
			case ALERT_TYPE.NETWORK_DISCONNECT:
				_text.text	= XmlLocalization.GetValue(35);
				// The disconnect alert pauses the game by zeroing the time scale. backkey sets it
				// back to 1 before counting a loss and returning to MainScene.
				Time.timeScale	= 0.0f;
				break;

			case ALERT_TYPE.GAMECENTER_REQUIRED:
				_text.text	= XmlLocalization.GetValue(38);
				break;
		}
	}

	public void cancel() {
		backkey();
	}

	public override bool backkey() {
		SoundManager.PlaySound(_soundButton, 1.0f);

		switch(_type) {
			case ALERT_TYPE.NETWORK_DISCONNECT:
				Time.timeScale	= 1.0f;
				PlayerInfo.Instance.lose += 1;
				UIManager.Instance.changeScene("MainScene");
				break;

			case ALERT_TYPE.GAMECENTER_REQUIRED:
				close();
				break;
		}
		
		return true;
	}
}
