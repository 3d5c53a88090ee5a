// Popups shared by scenes.
using UnityEngine;
using UnityEngine.UI;

public static class Popups
{
	// ChoicePopup, AlertPopup, ShopPopup, DiamondPopup, GoldPopup, SettingPopup (inactive, by name).
	public static void Common(Transform parent)
	{
		Popup<ChoicePopup>("ChoicePopup", parent);
		Popup<AlertPopup>("AlertPopup", parent);

		// the shop: diamonds through the Android side, gold for diamonds, items for gold
		Transform shop = Popup<UIScreen>("ShopPopup", parent).transform;
		Shop("Diamond15", shop, 41, ShopButton.ButtonType.DIAMOND, Def.PAY_TYPE.INAPP, 0, 0, false);
		Shop("Gold10000", shop, 42, ShopButton.ButtonType.GOLD, Def.PAY_TYPE.DIAMOND, 10, 10000, false);
		Shop("SizeUp", shop, 43, ShopButton.ButtonType.SIZE_UP, Def.PAY_TYPE.GOLD, 2000, 1, false);
		Shop("NoGutter", shop, 44, ShopButton.ButtonType.GUTTER, Def.PAY_TYPE.GOLD, 2000, 1, false);
		Shop("BonusPin", shop, 45, ShopButton.ButtonType.BONUS_POINT_PIN, Def.PAY_TYPE.GOLD, 2000, 1, false);
		Shop("TwinBall", shop, 46, ShopButton.ButtonType.TWIN_BALL, Def.PAY_TYPE.GOLD, 3000, 1, false);
		Shop("GhostBall", shop, 47, ShopButton.ButtonType.GHOST_BALL, Def.PAY_TYPE.GOLD, 3000, 1, false);

		// the in-game top-ups that ChoicePopup opens
		Shop("Diamond15", Popup<UIScreen>("DiamondPopup", parent).transform, 41, ShopButton.ButtonType.DIAMOND, Def.PAY_TYPE.INAPP, 0, 0, true);
		Shop("Gold10000", Popup<UIScreen>("GoldPopup", parent).transform, 42, ShopButton.ButtonType.GOLD, Def.PAY_TYPE.DIAMOND, 10, 10000, true);

		// the settings: the sound switch and the marks that show its state
		SettingPopup setting = Popup<SettingPopup>("SettingPopup", parent);
		Make.Child<Button>("Sound", setting.transform).onClick.AddListener(setting.changeSound);
		foreach (string state in new string[] { "On", "Off" })
		{
			Text mark = Make.Child<Text>("Sound" + state, setting.transform);
			mark.text = "sound " + state.ToLower();
			Host.Set(setting, "_sound" + state, mark.gameObject);
		}
	}

	// an inactive popup object of that name; one without its own class is a plain UIScreen popup
	public static T Popup<T>(string name, Transform parent) where T : UIScreen
	{
		T popup = Make.Child<T>(name, parent, false);
		Host.Set(popup, "_isPopup", true);
		return popup;
	}

	private static void Shop(string name, Transform parent, int nameId, ShopButton.ButtonType type, Def.PAY_TYPE pay, int price, int reward, bool ingame)
	{
		ShopButton button = Make.Child<ShopButton>(name, parent);
		Host.Set(button, "_nameId", nameId);
		Host.Set(button, "_buttonType", type);
		Host.Set(button, "_payType", pay);
		Host.Set(button, "_price", price);
		Host.Set(button, "_reward", reward);
		Host.Set(button, "_isIngameButton", ingame);
	}
}
