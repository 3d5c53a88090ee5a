/*
 * One yes/no dialog reused for top-up offers, quitting, continuing a saved game, going to the main
 * screen and retrying. setExtraValue fixes the mode and its localized text; OnClick then carries
 * out the confirm action and close the decline action for that same mode. setExtraValue must
 * therefore run first, and until it does both act as the plain NONE case. Both paths share the
 * save files temp_stage.dat and temp_offline.dat under persistentDataPath: continuing reads one,
 * while declining, going home or retrying deletes it. A middle banner ad is requested on enable
 * and hidden on most close paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class ChoicePopup : UIScreen {

	#region Define

	public enum CHOICE_POPUP_TYPE {
		NONE,
		PURCHASE_DIAMOND,
		PURCHASE_GOLD,
		PURCHASE_DIAMOND_INGAME,
		PURCHASE_GOLD_INGAME,

		QUIT_INGAME,
		CONTINUE_STAGE,
		CONTINUE_OFFLINE,
		GOTO_MAIN,
		RETRY
	}

	#endregion

	#region Variable
	private CHOICE_POPUP_TYPE _popupType		= CHOICE_POPUP_TYPE.NONE;
	[SerializeField] private Text _descriptionText = null;
	#endregion


	#region Unity CallBack
	void OnEnable() {
		Adapter.Instance.send(MESSAGE.SHOW_ADMOB_MIDDLE);
	}

	#endregion

	#region Public Member Func

	public override void setExtraValue(int extraValue) {
		// NONE returns before the assignment, so the previous mode and text stay in place.
		if(extraValue == (int)CHOICE_POPUP_TYPE.NONE) {
			return;
		}

		_popupType		= (CHOICE_POPUP_TYPE)extraValue;

		switch(_popupType) {
			case CHOICE_POPUP_TYPE.NONE:
			default:
				break;

			case CHOICE_POPUP_TYPE.PURCHASE_DIAMOND:
			case CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME:
				_descriptionText.text	= XmlLocalization.GetValue(25);
				break;

			case CHOICE_POPUP_TYPE.PURCHASE_GOLD:
			case CHOICE_POPUP_TYPE.PURCHASE_GOLD_INGAME:
				_descriptionText.text	= XmlLocalization.GetValue(24);
				break;

			case CHOICE_POPUP_TYPE.QUIT_INGAME:
				_descriptionText.text = XmlLocalization.GetValue(21);
				break;

			case CHOICE_POPUP_TYPE.CONTINUE_STAGE:
			case CHOICE_POPUP_TYPE.CONTINUE_OFFLINE:
				_descriptionText.text = XmlLocalization.GetValue(28);
				break;

			case CHOICE_POPUP_TYPE.GOTO_MAIN:
				_descriptionText.text = XmlLocalization.GetValue(36);
				break;

			case CHOICE_POPUP_TYPE.RETRY:
				_descriptionText.text = XmlLocalization.GetValue(37);
				break;
		}
	}

	public void OnClick() {
		SoundManager.PlaySound(_soundButton, 1.0f);

		string path = null;
		switch(_popupType) {
			case CHOICE_POPUP_TYPE.NONE:
			default:
				close();
				break;

			case CHOICE_POPUP_TYPE.PURCHASE_DIAMOND:
				close();
				UIManager.Instance.showPopup("ShopPopup", 0, true);
				break;

			case CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME:
				close();
				UIManager.Instance.showPopup("DiamondPopup", 0, true);
				break;

			case CHOICE_POPUP_TYPE.PURCHASE_GOLD:
				close();
				UIManager.Instance.showPopup("ShopPopup", 1, true);
				break;

			case CHOICE_POPUP_TYPE.PURCHASE_GOLD_INGAME:
				close();
				UIManager.Instance.showPopup("GoldPopup", 0, true);
				break;

			case CHOICE_POPUP_TYPE.QUIT_INGAME:
				PlayerInfo.Instance.lose += 1;

				StartCoroutine(gotoMainWithAdmob());
				break;


			case CHOICE_POPUP_TYPE.CONTINUE_STAGE:
				// The save file is a 32-bit length, that many payload bytes, then a 64-bit
				// checksum equal to the plain sum of the payload bytes; for a payload of 1, 2, 3
				// the stored checksum must be 6.
				path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
				FileStream fsStage = new FileStream(path, FileMode.Open);
				BinaryReader brStage = new BinaryReader(fsStage);
				byte[] sourceStage = new byte[0];
				long checkSumStage = -1;
				try {
					int lenStage = brStage.ReadInt32();
					sourceStage = brStage.ReadBytes(lenStage);
					checkSumStage = brStage.ReadInt64();
				} catch(System.Exception) {
					// a truncated file fails the checksum below
				}
				brStage.Close();
				fsStage.Close();

				long byteSumStage	= 0;
				for(int i = 0; i < sourceStage.Length; ++i) {
					byteSumStage += sourceStage[i];
				}

				// A mismatch sends the player to StageScene without touching the level or bonus
				// state.
				if(checkSumStage != byteSumStage) {
					Debug.LogError("data invalied");
					UIManager.Instance.changeScene("StageScene");
					return;
				}

				// The payload holds the level as a 32-bit integer followed by the bonus-stage
				// flag, which picks BonusScene or GameScene.
				MemoryStream msStage	= new MemoryStream(sourceStage);
				brStage					= new BinaryReader(msStage);
				PlayerInfo.Instance.level			= brStage.ReadInt32();
				GameManager.Instance.isBonusStage	= brStage.ReadBoolean();
				brStage.Close();
				msStage.Close();

				if(GameManager.Instance.isBonusStage == true) {
					UIManager.Instance.changeScene("BonusScene");
				}
				else{
					UIManager.Instance.changeScene("GameScene");
				}
				break;

			case CHOICE_POPUP_TYPE.CONTINUE_OFFLINE:
				UIManager.Instance.changeScene("GameScene");
				break;

			case CHOICE_POPUP_TYPE.GOTO_MAIN:
				// Only STAGE and OFFLINE have a save file. For other modes path stays null and
				// File.Exists returns false, so nothing is deleted.
				if(GameManager.Instance.gameMode == GameManager.GameModeType.STAGE) {
					path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
				}
				else if(GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE) {
					path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
				}

				if(File.Exists(path) == true) {
					File.Delete(path);
				}

				StartCoroutine(gotoMainWithAdmob());
				break;

			case CHOICE_POPUP_TYPE.RETRY:
				StartCoroutine(retryWithAdmob());
				break;
		}
	}

	/// <summary>
	/// STAGE mode goes straight back to StageScene with no ad. Other modes request an interstitial
	/// and wait 0.4 seconds of real time, so the wait still ends when the time scale is zero. They
	/// leave the room in MULTI mode, then load MainScene.
	/// </summary>
	private IEnumerator gotoMainWithAdmob() {
		if(GameManager.Instance.gameMode == GameManager.GameModeType.STAGE) {
			UIManager.Instance.changeScene("StageScene");
		}
		else {
			Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
			yield return new WaitForSecondsRealtime(0.4f);

			if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
				Adapter.Instance.send(MESSAGE.LEFT_ROOM);
			}

			UIManager.Instance.changeScene("MainScene");
		}
	}

	private IEnumerator retryWithAdmob() {
		// Random.Range with integer bounds excludes the upper one, so rand is 0 or 1 and the
		// interstitial is requested about half the time.
		int rand	= Random.Range(0, 2);
		if(rand == 0) {
			Adapter.Instance.send(MESSAGE.SHOW_ADMOB_INTER);
		}

		yield return new WaitForSecondsRealtime(0.4f);

		// PIN_100 reloads BonusScene and keeps any save file; other modes delete their save before
		// GameScene loads.
		if(GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100) {
			UIManager.Instance.changeScene("BonusScene");
		}
		else {
			string path = null;
			if(GameManager.Instance.gameMode == GameManager.GameModeType.STAGE) {
				path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
			}
			else if(GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE) {
				path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
			}

			if(File.Exists(path) == true) {
				File.Delete(path);
			}

			UIManager.Instance.changeScene("GameScene");
		}
	}

	public override void close() {
		SoundManager.PlaySound(_soundButton, 1.0f);
		string path	= null;
		switch(_popupType) {
			// Declining a continue deletes the matching save and still changes scene: StageScene
			// for a stage, GameScene for offline play.
			case CHOICE_POPUP_TYPE.CONTINUE_STAGE:
				path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
				if(File.Exists(path) == true) {
					File.Delete(path);
				}

				Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);
				UIManager.Instance.changeScene("StageScene");
				break;

			case CHOICE_POPUP_TYPE.CONTINUE_OFFLINE:
				path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
				if(File.Exists(path) == true) {
					File.Delete(path);
				}

				Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);
				UIManager.Instance.changeScene("GameScene");
				break;

			// These two leave the middle ad as it is and only close the popup.
			case CHOICE_POPUP_TYPE.GOTO_MAIN:
			case CHOICE_POPUP_TYPE.RETRY:
				base.close();
				break;

			default:
				Adapter.Instance.send(MESSAGE.HIDE_ADMOB_MIDDLE);
				base.close();
				break;
		}
		
	}
	#endregion
}
