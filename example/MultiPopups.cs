// Owner: helper MULTI. BettingPopup (menu), and the in-game multiplayer parts.
using UnityEngine;

public static class MultiPopups
{
	public static void Betting(Transform parent) { }

	// MultiStartPopup, KorMultiStartPopup, chat, MultiTimer (wired into game's _multiTimer).
	public static void Ingame(Transform parent, Game game) { }
}
