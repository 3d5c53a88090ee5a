/*
 * Fills the multiplayer info panel with both players' names and win rates each time it is enabled.
 * It then checks once per second whether the opponent's connection looks delayed, and stops
 * checking when the panel is disabled. The player's own network icon is set to OK when the panel
 * is enabled and is not changed afterwards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MultiInfoDataManager : MonoBehaviour {

    [SerializeField]
    private Text _myName;
    [SerializeField]
    private Text _enemyName;
    [SerializeField]
    private Text _myWinrate;
    [SerializeField]
    private Text _enemyWinrate;

    [SerializeField]
    private Image _myNetworkStatus;
    [SerializeField]
    private Image _enemyNetworkStatus;
    [SerializeField]
    private Sprite _sprNetworkOk;
    [SerializeField]
    private Sprite _sprNetworkBad;

    void OnEnable() {
        _myName.text       = GameManager.Instance.myName;
        _enemyName.text    = GameManager.Instance.enemyName;

        float rate = 0f;
        // With no games played, the rate stays 0 instead of dividing by zero.
        if(PlayerInfo.Instance.totalPlay > 0) {
            rate = (float)PlayerInfo.Instance.win / (float)PlayerInfo.Instance.totalPlay;
        }
        // The format rounds to a whole percent; for example, 7 wins in 12 games gives 58.33, which
        // shows as "58%".
        _myWinrate.text    = string.Format("WIN%\n{0:##0}%", rate * 100f);

        rate = 0f;
        if(GameManager.Instance.enemyTotalPlay > 0) {
            rate = (float)GameManager.Instance.enemyWin / (float)GameManager.Instance.enemyTotalPlay;
        }
        _enemyWinrate.text = string.Format("WIN%\n{0:##0}%", rate * 100f); 

        _myNetworkStatus.sprite     = _sprNetworkOk;
        _enemyNetworkStatus.sprite  = _sprNetworkOk;
        StartCoroutine(checkNetworkStatus());
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    private IEnumerator checkNetworkStatus() {
        while(true) {
            // The opponent is flagged as bad when pingDelayTime reaches 20, unless the opponent is
            // the computer. The icon is checked again every second.
            if(GameManager.Instance.pingDelayTime >= 20 && !GameManager.Instance.isComputer) {
                _enemyNetworkStatus.sprite = _sprNetworkBad;
            }
            else {
                _enemyNetworkStatus.sprite = _sprNetworkOk;
            }

            yield return new WaitForSeconds(1f);
        }
    }
}
