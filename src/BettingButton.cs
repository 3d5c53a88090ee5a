/*
 * One bet in the BettingPopup. OnClick checks the bet against the player's gold (short: the gold
 * top-up offer), keeps it in GameManager.bettingPrice, locks the popup's buttons and asks the
 * Android side for a match with the player's multiplayer info.
 */
using UnityEngine;
using UnityEngine.UI;

public class BettingButton : MonoBehaviour {

	#region Variable

	[SerializeField] private long _price			= 0;
	[SerializeField] private Text _txtPrice			= null;
	[SerializeField] private AudioClip _soundButton	= null;

	private BettingPopup _bettingPopup	= null;

	#endregion

	#region Unity CallBack

	void OnEnable() {
		_txtPrice.text	= Utils.getCommaNum(_price);
	}

	#endregion

	#region Public Member Func

	public void setBettingPopup(BettingPopup popup) {
		_bettingPopup	= popup;
	}

	public void OnClick() {
		SoundManager.PlaySound(_soundButton, 1.0f);

		if(_price > PlayerInfo.Instance.Gold) {
			UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD, false);
			return;
		}

		GameManager.Instance.bettingPrice	= _price;
		_bettingPopup.setEnableButtons(false);
		Adapter.Instance.send(MESSAGE.MULTIPLAY, GameManager.Instance.myMultiInfo);
	}

	#endregion
}
