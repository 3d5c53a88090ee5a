// BettingPopup (menu), and the in-game multiplayer parts.
using UnityEngine;
using UnityEngine.UI;

public static class MultiPopups
{
	/// <summary>
	/// One betting button is made per amount, named "Bet" plus the amount, for example Bet1000.
	/// </summary>
	private static readonly long[] BETS = { 100, 1000, 10000 };
	private static readonly string[] MESSAGES = { "Hello!", "Nice shot!", "Oops!", "Good game!" };

	public static void Betting(Transform parent)
	{
		BettingPopup popup = Popups.Popup<BettingPopup>("BettingPopup", parent);
		foreach (long bet in BETS)
		{
			GameObject go = Make.Go("Bet" + bet, popup.transform);
			Button button = Make.Add<Button>(go);
			BettingButton betting = Make.Add<BettingButton>(go);
			Host.Set(betting, "_price", bet);
			// A click runs the BettingButton's OnClick, with that button's own _price.
			button.onClick.AddListener(betting.OnClick);
		}
	}

	// MultiStartPopup, KorMultiStartPopup, chat, MultiTimer (wired into game's _multiTimer).
	public static void Ingame(Transform parent, Game game)
	{
		// Both popups use the MultiStartPopup class and differ only in name; each gets its own
		// MultiInfo child.
		foreach (string name in new string[] { "MultiStartPopup", "KorMultiStartPopup" })
		{
			MultiStartPopup popup = Popups.Popup<MultiStartPopup>(name, parent);
			Make.Child<MultiInfoDataManager>("MultiInfo", popup.transform);
		}

		// the chat: a message box prefab, the list it scrolls in, and one button a message
		MessageBox box = Make.Add<MessageBox>(Host.Prefab(Make.Go("MessageBox")));
		Host.Set(box, "_messages", MESSAGES);
		// The game mode is read once, at build time, so the chat starts active only when the mode
		// is then MULTI.
		GameObject chat = Make.Go("Chat", parent, GameManager.Instance.gameMode == GameManager.GameModeType.MULTI);
		MessageManager manager = Make.Child<MessageManager>("MessageManager", chat.transform);
		Host.Set(manager, "_messageBox", box.gameObject);
		for (int i = 0; i < MESSAGES.Length; ++i)
		{
			GameObject go = Make.Go("MessageButton" + i, chat.transform);
			Button button = Make.Add<Button>(go);
			MessageButton message = Make.Add<MessageButton>(go);
			// _messageType is the index into MESSAGES, the same array the message box holds.
			Host.Set(message, "_messageType", i);
			Host.Set(message, "_manager", manager);
			button.onClick.AddListener(message.OnClick);
		}

		// The timer starts inactive; Game reaches it through _multiTimer.
		MultiTimer timer = Make.Child<MultiTimer>("MultiTimer", parent, false);
		Host.Set(game, "_multiTimer", timer);
	}
}
