// BettingPopup (menu), and the in-game multiplayer parts.
using UnityEngine;
using UnityEngine.UI;

public static class MultiPopups
{
	private static readonly long[] BETS = { 100, 1000, 10000 };
	private static readonly string[] MESSAGES = { "Hello!", "Nice shot!", "Oops!", "Good game!" };

	public static void Betting(Transform parent)
	{
		BettingPopup popup = Popups.Popup<BettingPopup>("BettingPopup", parent);
		foreach (long bet in BETS)
		{
			GameObject go = Build.Go("Bet" + bet, popup.transform);
			Button button = Build.Add<Button>(go);
			BettingButton betting = Build.Add<BettingButton>(go);
			Host.Set(betting, "_price", bet);
			button.onClick.AddListener(betting.OnClick);
		}
	}

	// MultiStartPopup, KorMultiStartPopup, chat, MultiTimer (wired into game's _multiTimer).
	public static void Ingame(Transform parent, Game game)
	{
		foreach (string name in new string[] { "MultiStartPopup", "KorMultiStartPopup" })
		{
			MultiStartPopup popup = Popups.Popup<MultiStartPopup>(name, parent);
			Build.Child<MultiInfoDataManager>("MultiInfo", popup.transform);
		}

		// the chat: a message box prefab, the list it scrolls in, and one button a message
		MessageBox box = Build.Add<MessageBox>(Host.Prefab(Build.Go("MessageBox")));
		Host.Set(box, "_messages", MESSAGES);
		GameObject chat = Build.Go("Chat", parent, GameManager.Instance.gameMode == GameManager.GameModeType.MULTI);
		MessageManager manager = Build.Child<MessageManager>("MessageManager", chat.transform);
		Host.Set(manager, "_messageBox", box.gameObject);
		for (int i = 0; i < MESSAGES.Length; ++i)
		{
			GameObject go = Build.Go("MessageButton" + i, chat.transform);
			Build.Add<Button>(go);
			MessageButton button = Build.Add<MessageButton>(go);
			Host.Set(button, "_messageType", i);
			Host.Set(button, "_manager", manager);
		}

		MultiTimer timer = Build.Child<MultiTimer>("MultiTimer", parent, false);
		Host.Set(game, "_multiTimer", timer);
	}
}
