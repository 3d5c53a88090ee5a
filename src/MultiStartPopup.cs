/*
 * The popup Game shows at the start of a multiplayer game (as MultiStartPopup or
 * KorMultiStartPopup) in place of the camera move, with both players' info
 * (MultiInfoDataManager). Once the Android side reports both players ready
 * (GameManager.isReadyForStart) it takes the bet, closes and starts the game's camera move.
 */
using UnityEngine;

public class MultiStartPopup : UIScreen {

	#region Unity CallBack

	void Update() {
		if(GameManager.Instance.isReadyForStart == true) {
			GameManager.Instance.isReadyForStart = false;
			PlayerInfo.Instance.Gold -= GameManager.Instance.bettingPrice;
			close();
			Game.Instance.startCamMove();
		}
	}

	#endregion

	#region Public Member Func

	// The game waits for the opponent: the back key does not close the popup.
	public override bool backkey() {
		return true;
	}

	#endregion
}
