/*
 * Holds the betting buttons and locks or unlocks them together. Awake finds every child
 * BettingButton, gives it this popup and caches its Button. A locked set comes back after ten
 * seconds, or as soon as GameManager raises isNeedTouchRestore, which Update polls and clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BettingPopup : UIScreen {

	#region Variable

	[SerializeField] private Text _txtTitle = null;
	[SerializeField] private Button[] _btnList = null;

	#endregion

	#region Unity CallBack

	void Awake() {
		BettingButton[] bettingButtons = transform.GetComponentsInChildren<BettingButton>();
		_btnList = new Button[bettingButtons.Length];
		for(int i = 0; i < bettingButtons.Length; i++) {
			bettingButtons[i].setBettingPopup(this);
			_btnList[i] = bettingButtons[i].GetComponent<Button>();
		}
	}

	void OnEnable() {
		if(GameManager.Instance.isRealKorVer == true) {
			_txtTitle.text = "1 VS 1";
		}

		for(int i = 0; i < _btnList.Length; i++) {
			_btnList[i].enabled = true;
		}
	}

	void Update() {
		if(GameManager.Instance.isNeedTouchRestore == true) {
			GameManager.Instance.isNeedTouchRestore = false;
			setEnableButtons(true);
		}
	}

	#endregion

	#region Public Member Func

	public override void close() {
		SoundManager.PlaySound(_soundButton, 1.0f);
		base.close();
	}

	public void setEnableButtons(bool isEnable) {
		if(isEnable == false) {
			// Each lock starts the ten-second timer afresh, measured in scaled time.
			StopCoroutine("autoRestoreBtn");
			StartCoroutine("autoRestoreBtn");	
		}

		for(int i = 0; i < _btnList.Length; i++) {
			_btnList[i].enabled = isEnable;
		}
	}

	private IEnumerator autoRestoreBtn() {
		yield return new WaitForSeconds(10.0f);
		setEnableButtons(true);
	}

	#endregion
}
