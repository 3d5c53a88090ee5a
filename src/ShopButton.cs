/*
 * Shows one shop item's name and price and sells it when tapped. OnEnable fills the labels from
 * the serialized price and pay type. OnClick charges the player's gold or diamonds through
 * PlayerInfo and then adds _reward to the counter chosen by _buttonType. When funds are short it
 * opens a ChoicePopup that offers more currency, and in-app items are handed to the Adapter with
 * _price as the argument instead of being charged here.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour {

	#region Define

	public enum ButtonType {
		DIAMOND,
		GOLD,

		SIZE_UP,
		GUTTER,
		BONUS_POINT_PIN,
		TWIN_BALL,
		GHOST_BALL
	}

	#endregion

	#region Var

	[SerializeField] private bool _isIngameButton = false;
	[SerializeField] private Text _txtName	= null;
	[SerializeField] private int _nameId	= 0;
	[SerializeField] private Text _txtPrice = null;
	[SerializeField] private Sprite _spriteDiamond	= null;
	[SerializeField] private Sprite _spriteGold		= null;
	[SerializeField] private Image _payIcon			= null;

	[SerializeField] private ButtonType _buttonType	            = ButtonType.DIAMOND;
	[SerializeField] private Def.PAY_TYPE _payType	= Def.PAY_TYPE.GOLD;
	[SerializeField] private int _reward			= 0;
	[SerializeField] private int _price 			= 0;
	[SerializeField] private AudioClip _soundButton = null;

	#endregion

	#region Unity CallBack

	void OnEnable() {
		if(_txtName != null) {
			_txtName.text = XmlLocalization.GetValue(_nameId);
		}


		// In-app items hide the coin icon and show the store price string from GameManager; an
		// empty result falls back to the text BUY.
		if(_payType == Def.PAY_TYPE.INAPP) {
			_payIcon.enabled = false;
			string inappPrice	= GameManager.Instance.getInappPrice(_price);
			if(string.IsNullOrEmpty(inappPrice)) {
				inappPrice = "BUY";
			}
			_txtPrice.text = inappPrice;
		}
		else{
			_payIcon.enabled	= true;
			if(_payType == Def.PAY_TYPE.GOLD) {
				_payIcon.sprite = _spriteGold;
			}
			else{
				_payIcon.sprite = _spriteDiamond;
			}
			_txtPrice.text		= Utils.getCommaNum(_price);
		}
	}
	#endregion

	#region Public Member Func

	public void OnClick() {
		SoundManager.PlaySound(_soundButton, 1.0f);

		if(_payType != Def.PAY_TYPE.INAPP) {
			if(_payType == Def.PAY_TYPE.DIAMOND) {
				// The balance is checked before anything is deducted, so a short balance changes
				// nothing and only offers a top-up. The ingame flag picks the variant that
				// ChoicePopup routes to DiamondPopup or GoldPopup rather than ShopPopup.
				if(_price > PlayerInfo.Instance.Diamond) {
					if(_isIngameButton) {
						UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME, false);
					}
					else{
						UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND, false);
					}
					return;
				}

				PlayerInfo.Instance.Diamond -= _price;
			}
			else {
				if(_price > PlayerInfo.Instance.Gold) {
					if(_isIngameButton) {
						UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD_INGAME, false);
					}
					else{
						UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_GOLD, false);
					}
					return;
				}

				PlayerInfo.Instance.Gold -= _price;
			}
		}
		else {
			// In-app purchases return here, so this method grants no reward for them.
			Adapter.Instance.send(MESSAGE.INAPP_PURCHASE, _price);
			return;
		}

		// Reached only after a successful gold or diamond charge; ButtonType.DIAMOND has no case,
		// so nothing is added for it here.
		switch(_buttonType) {
			case ButtonType.GOLD:				PlayerInfo.Instance.Gold += _reward;				break;
			case ButtonType.SIZE_UP:			PlayerInfo.Instance.Item_SizeUp += _reward;			break;
			case ButtonType.GUTTER:				PlayerInfo.Instance.Item_NoGutter += _reward;		break;
			case ButtonType.BONUS_POINT_PIN:	PlayerInfo.Instance.Item_BonusPin += _reward;		break;
			case ButtonType.TWIN_BALL:			PlayerInfo.Instance.Item_TwinBall += _reward;		break;
			case ButtonType.GHOST_BALL:			PlayerInfo.Instance.Item_GhostBall += _reward;		break;
		}
	}

	#endregion
}
