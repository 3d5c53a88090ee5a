/*
 * Offers to continue a lost game for diamonds, at a price that grows with
 * GameManager.continueCount. Declining or pressing the back key opens GameOverPopup instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinuePopup : UIScreen {

	[SerializeField] private Text _txtDescription	= null;
	[SerializeField] private Text _txtPrice			= null;

	void OnEnable() {
		setContinuePopup();
	}

	private void setContinuePopup() {
		int price	= 5;
		int continueCnt = GameManager.Instance.continueCount;

		// The price is 5 plus the triangular number of continues so far, truncated: counts 0, 1, 2
		// and 3 give 5, 6, 8 and 11.
		price		+= (int)((1 + continueCnt) * (continueCnt * 0.5f));

		_txtDescription.text	= XmlLocalization.GetValue(22);
		_txtPrice.text			= price.ToString();
	}

	public void continueGame() {
		SoundManager.PlaySound(_soundButton, 1.0f);

		int price	= 5;
		int continueCnt = GameManager.Instance.continueCount;
		// The price is recomputed with the same formula as the label. A short balance opens the
		// diamond top-up offer and leaves this popup open.
		price		+= (int)((1 + continueCnt) * (continueCnt * 0.5f));

		if(price <= PlayerInfo.Instance.Diamond) {
			PlayerInfo.Instance.Diamond -= price;
			Game.Instance.continueGame();
			close();
		}
		else {
			UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME, false);
		}
	}

	public void cancelContinue() {
		SoundManager.PlaySound(_soundButton, 1.0f);

		close();

		UIManager.Instance.showPopup("GameOverPopup", 0, true);
	}

	public override bool backkey() {
		cancelContinue();
		return true;
	}
}
