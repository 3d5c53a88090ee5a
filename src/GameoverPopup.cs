/*
 * Game-over popup that, in OnEnable, shows the panels and buttons matching GameManager's current
 * mode and may open _reviewPopup after a win. Its button handlers send Adapter messages, sometimes
 * an interstitial ad request, wait 0.4 seconds and then change scene. In multiplayer, a per-frame
 * coroutine watches GameManager.isComputer to switch the retry button, and OnDisable stops it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameoverPopup : UIScreen {
	[SerializeField]GameObject 	_multi;
	[SerializeField]GameObject 	_multiKor;
	[SerializeField]GameObject 	_offline;
	[SerializeField]GameObject 	_stage;
	[SerializeField]GameObject 	_bonus;
	[SerializeField]GameObject 	_100Pin;
	[SerializeField]GameObject 	_bottomWithNext;
	[SerializeField]GameObject 	_bottomWithoutNext;
	[SerializeField]Button 	_retryBtn;
	[SerializeField]Image 	_multiRetry;
	[SerializeField]Sprite	_sprSearch;
	[SerializeField]Sprite	_sprRetry;

	[SerializeField]GameObject 	_reviewPopup;
	[SerializeField]Text 	_txtReview;

	void OnEnable () {
		_multi.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI && GameManager.Instance.isKorVer == false);
		_multiKor.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI && GameManager.Instance.isKorVer);

		_offline.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE);
		_stage.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.STAGE && GameManager.Instance.isBonusStage == false);
		// Shown for any bonus stage whatever the mode, so it can appear alongside the panel for
		// that mode.
		_bonus.SetActive(GameManager.Instance.isBonusStage);
		_100Pin.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100);
		_bottomWithNext.SetActive(GameManager.Instance.gameMode == GameManager.GameModeType.STAGE);
		_bottomWithoutNext.SetActive(GameManager.Instance.gameMode != GameManager.GameModeType.STAGE);


		_retryBtn.interactable = GameManager.Instance.isBonusStage == false;

		// Outside STAGE mode the sprite is forced to retry; in STAGE it keeps whatever the Image
		// already holds.
		if(GameManager.Instance.gameMode != GameManager.GameModeType.STAGE) {
			_multiRetry.sprite = _sprRetry;
		}

		if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
			StartCoroutine(refreshRetryButton());
			
		}

		
		// Counts every popup shown; together with reviewVisibleCount it gates the prompt below.
		++PlayerInfo.Instance.reviewGamePlayCount;
		bool stageWin = false;
		if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
			if(GameManager.Instance.isWin == 1)
				stageWin = true;
		}
		else if(GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE) { 
			stageWin = true;
		}
		else if(GameManager.Instance.isBonusStage == false) { 
			if(Game.Instance.getTotalScore(1) >= GameManager.Instance.stageScore1)
				stageWin = true;
		}
		bool canReview = false;
		// Example: reviewVisibleCount 2 with 3 plays shows the prompt; once it drops to 1, 10
		// plays are needed; at 0 or below it never shows.
		if(PlayerInfo.Instance.reviewVisibleCount > 1 && PlayerInfo.Instance.reviewGamePlayCount >= 3) {
			canReview = true;
		}
		else if(PlayerInfo.Instance.reviewVisibleCount > 0 && PlayerInfo.Instance.reviewGamePlayCount >= 10) {
			canReview = true;
		}
		if(canReview && stageWin){
			_reviewPopup.SetActive(true);
			_txtReview.text = XmlLocalization.GetValue((int)LocaleCommon.Comm_btn_review_this_game);
		}

	}
	void OnDisable() {
		StopAllCoroutines();
	}
	public void retry() {
		SoundManager.PlaySound(_soundButton);
		if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
			// A computer opponent can be started again at once, while a human rematch disables the
			// button until refreshRetryButton re-enables it.
			if(GameManager.Instance.isComputer) {
				Adapter.Instance.send(MESSAGE.MULTIPLAY, GameManager.Instance.myMultiInfo);
			}
			else {
				//betting price check
				if(GameManager.Instance.bettingPrice > PlayerInfo.Instance.Gold)
					GameManager.Instance.bettingPrice = 0;
				Adapter.Instance.send(MESSAGE.REMATCH, GameManager.Instance.myMultiInfo);		
				_multiRetry.GetComponent<Button>().interactable = false;
			}
		}

		else if(GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100) {
			StartCoroutine(retryWithAdmob());
		}
		else{


			// Stays null for modes other than STAGE and OFFLINE, where File.Exists(null) returns
			// false and nothing is deleted.
			string tempFile = null;

			if(GameManager.Instance.gameMode == GameManager.GameModeType.STAGE) {
				tempFile = string.Format("{0}{1}",Application.persistentDataPath,"/temp_stage.dat");
			}
			else if(GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE) {
				tempFile = string.Format("{0}{1}",Application.persistentDataPath,"/temp_offline.dat");
			}

			if(System.IO.File.Exists(tempFile)) {
				System.IO.File.Delete(tempFile);		
			}
			StartCoroutine(retryWithAdmob50());
		}


	}
	IEnumerator retryWithAdmob(){

		Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
		// The delay lets the ad request go out before the scene is replaced.
		yield return new WaitForSeconds(0.4f);


		if(GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100) {
			UIManager.Instance.changeScene("BonusScene");
		}
		else {
			UIManager.Instance.changeScene("GameScene");
		}

	}
	IEnumerator retryWithAdmob50(){
		// Random.Range with ints excludes the upper bound, so this yields 0 or 1 and requests an
		// ad half the time.
		if(Random.Range(0,2) == 0)
			Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
		yield return new WaitForSeconds(0.4f);


		if(GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100) {
			UIManager.Instance.changeScene("BonusScene");
		}
		else {
			UIManager.Instance.changeScene("GameScene");
		}

	}
	public void next(){
		SoundManager.PlaySound(_soundButton);

		StartCoroutine(nextWithAdmob());

	}
	IEnumerator nextWithAdmob(){
		// Values 0 to 3 out of 0 to 9 give a 40 percent chance of an ad.
		if(Random.Range(0,10) < 4)	
			Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
		yield return new WaitForSeconds(0.4f);

		// After a bonus stage the level is not advanced, so the same level number is checked again
		// below.
		if(GameManager.Instance.isBonusStage == false) {
			++PlayerInfo.Instance.level;
		}

		// Example: finishing level 4 raises level to 5; if BMap/5 loads and clearBonusLevel is
		// below 5, the bonus scene opens, otherwise the normal game scene.
		if(Resources.Load("BMap/" + PlayerInfo.Instance.level) != null) {
			if(PlayerInfo.Instance.clearBonusLevel < PlayerInfo.Instance.level) {
				GameManager.Instance.isBonusStage = true;
				UIManager.Instance.changeScene("BonusScene");
			}
			else {
				GameManager.Instance.isBonusStage = false;
				UIManager.Instance.changeScene("GameScene");
			}
		}
		else {
			GameManager.Instance.isBonusStage = false;
			UIManager.Instance.changeScene("GameScene");
		}


	}
	public void gotoMain(){
		SoundManager.PlaySound(_soundButton);

		if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
			// Sent before the coroutine starts so the room is left even though the scene change is
			// delayed.
			Adapter.Instance.send(MESSAGE.LEFT_ROOM);
		}
		StartCoroutine(gotoMainWithAdmob());

	}
	IEnumerator gotoMainWithAdmob(){

		// STAGE mode returns to stage selection at once, with no ad and no delay.
		if(GameManager.Instance.gameMode == GameManager.GameModeType.STAGE) {
			UIManager.Instance.changeScene("StageScene");
		}
		else {
			Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
			
			yield return new WaitForSeconds(0.4f);
			UIManager.Instance.changeScene("MainScene");
		}

	}


	public override bool backkey() {
		// Back first dismisses an open _reviewPopup, otherwise behaves like the main button; it
		// always reports the key as handled.
		if(_reviewPopup.activeSelf) {
			closeReview();
			return true;
		}
		gotoMain();
		return true;
	}

	public void share(){
		SoundManager.PlaySound(_soundButton);
		Adapter.Instance.send(MESSAGE.SHARE);
	}



	IEnumerator refreshRetryButton() {
		// Polls once per frame until isComputer becomes true, then switches to the search sprite
		// and re-enables the button.
		while(true) {
			if(GameManager.Instance.isComputer) {
				_multiRetry.sprite = _sprSearch;
				_multiRetry.GetComponent<Button>().interactable = true;
				break;
			}
			yield return null;
		}
	}	


	public void review() {
		// Zeroing before closeReview decrements it leaves the count at -1, so neither condition in
		// OnEnable can show the prompt again.
		PlayerInfo.Instance.reviewVisibleCount = 0;
		Adapter.Instance.send(MESSAGE.MOREGAMES_GAME,"com.velrovo.bowling");
		
		closeReview();
	}
	public void closeReview() {
		SoundManager.PlaySound(_soundButton);
		--PlayerInfo.Instance.reviewVisibleCount;
		_reviewPopup.SetActive(false);
	}

}
