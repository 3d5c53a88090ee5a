/*
 * Shows the turn-start notice and, when it closes, calls Game.setFrameNotice to continue play. In
 * multiplayer, player 1 skips the popup and other players see it for one second. In offline mode,
 * a "Player N Start" popup stays until it is tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TurnNoticeManager : MonoBehaviour {

    [SerializeField]
    private GameObject _multi;
    [SerializeField]
    private GameObject _offline;
    [SerializeField]
    private Text _playerText;
    [SerializeField]
    private AudioClip _soundButton;

    public void setTurnNotice(int player)
    {
        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            // Checks Game.currentPlayer rather than the player argument, which only feeds the
            // offline text.
            if (Game.Instance.currentPlayer == 1)
            {
                closePopup();
            }
            else
            {
                _multi.SetActive(true);
                StartCoroutine(closeMultiPopup());
            }
        }
        else if (GameManager.Instance.gameMode == GameManager.GameModeType.OFFLINE)
        {
            _offline.SetActive(true);
            _playerText.text = string.Format("Player {0} Start", player);
        }
    }

    private IEnumerator closeMultiPopup()
    {
        yield return new WaitForSeconds(1f);
        closePopup();
    }

    private void closePopup()
    {
        _multi.SetActive(false);
        _offline.SetActive(false);
        Game.Instance.setFrameNotice();
    }

    public void OnClick()
    {
        SoundManager.PlaySound(_soundButton, 1);
        if (GameManager.Instance.gameMode == GameManager.GameModeType.MULTI)
        {
            // Taps are ignored in multiplayer, where the coroutine closes the popup.
            return;
        }
        closePopup();
    }
}
