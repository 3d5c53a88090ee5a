/*
 * Local two-player result panel. It deletes temp_offline.dat if present and shows both players'
 * total scores coloured by outcome. It labels the result DRAW or PLAYER 1 or 2 WIN and plays the
 * draw or win sound.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ResultOfflineManager : MonoBehaviour
{
[SerializeField]
private Text _player1Score;
[SerializeField]
private Text _player2Score;
[SerializeField]
private Text _resultText;
[SerializeField]
private GameObject _btnShare;
[SerializeField]
private AudioClip _soundWin;
[SerializeField]
private AudioClip _soundDraw;
[SerializeField]
private Color _winColor = new Color(1f, 0.396f, 0.345f);
[SerializeField]
private Color _loseColor = new Color(0.3686f, 0.3686f, 0.3686f);
[SerializeField]
private Color _winTextColor = new Color(0.607f, 0.8705f, 0.345f);
[SerializeField]
private Color _drawTextColor = new Color(1f, 1f, 1f);

void OnEnable()
{
string path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_offline.dat");
if(File.Exists(path))
{
    File.Delete(path);
}   

    // Positive isWin means player 1 won and negative means player 2 won; on a draw both scores use
    // the win colour.
    _player1Score.color = GameManager.Instance.isWin < 0 ? _loseColor : _winColor;
    _player1Score.text = Game.Instance.getTotalScore(1).ToString();
    _player2Score.color = GameManager.Instance.isWin > 0 ? _loseColor : _winColor;
    _player2Score.text = Game.Instance.getTotalScore(2).ToString();

    if (GameManager.Instance.isWin == 0)
    {
        SoundManager.PlaySound(_soundDraw, 1f);
        _resultText.text = "DRAW";
        _resultText.color = _drawTextColor;
    }
    else
    {
        // The win sound plays whichever player won, since this panel has no lose branch.
        SoundManager.PlaySound(_soundWin, 1f);
        _resultText.text = string.Format("PLAYER {0} WIN", GameManager.Instance.isWin > 0 ? 1 : 2);
        _resultText.color = _winTextColor;
    }
}
}
