/*
 * Head-to-head result panel that reads the sign of GameManager.isWin: positive is a win, negative
 * a loss, zero a draw. It plays the matching sound, bumps the PlayerInfo win, lose or draw count
 * and adds this game's score to multiTotalScore. It shows the opponent's name, both scores in
 * outcome colours and a WIN, LOSE or DRAW label. A perfect game for player 1 also increments
 * multiPerfectCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultMultiKorManager : MonoBehaviour
{
[SerializeField]
private Text _enemyName;
[SerializeField]
private Text _resultText;
[SerializeField]
private Text _myScore;
[SerializeField]
private Text _enemyScore;
[SerializeField]
private AudioClip _soundWin;
[SerializeField]
private AudioClip _soundDraw;
[SerializeField]
private AudioClip _soundLose;
[SerializeField]
private GameObject _btnShare;
[SerializeField]
private Color _winColor = new Color(1f, 0.396f, 0.345f);
[SerializeField]
private Color _loseColor = new Color(0.3686f, 0.3686f, 0.3686f);
[SerializeField]
private Color _winTextColor = new Color(0.607f, 0.8705f, 0.345f);
[SerializeField]
private Color _drawTextColor = new Color(1f, 1f, 1f);
[SerializeField]
private Color _loseTextColor = new Color(0.7333f, 0.2862f, 0.3137f);

/// <summary>
/// The counts are added each time the panel is enabled, so activating it again counts the match
/// again.
/// </summary>
void OnEnable()
{
    if(GameManager.Instance.isWin > 0)
    {
        SoundManager.PlaySound(_soundWin, 1f);

        PlayerInfo.Instance.win += 1;
    }
    else if (GameManager.Instance.isWin < 0)
        {
        SoundManager.PlaySound(_soundLose, 1f);

            PlayerInfo.Instance.lose += 1;
        }
    else
        {
        SoundManager.PlaySound(_soundDraw, 1f);
            PlayerInfo.Instance.draw += 1;
        }

        // Enemy 이름
        _enemyName.text = GameManager.Instance.enemyName;

        // 점수 입력
        int myScore = Game.Instance.getTotalScore(1);   
        PlayerInfo.Instance.multiTotalScore =  PlayerInfo.Instance.multiTotalScore + myScore;
    PlayerInfo.Instance.multiBestScore = myScore;
    // On a draw both scores use the win colour; only the losing side gets the lose colour.
    _myScore.color = GameManager.Instance.isWin < 0 ? _loseColor : _winColor;
    _myScore.text = myScore.ToString();
    _enemyScore.color =  GameManager.Instance.isWin > 0 ? _loseColor : _winColor;  
    // The opponent's score comes from getTotalScore(4), while the local score uses 1.
    _enemyScore.text = Game.Instance.getTotalScore(4).ToString();


    // The label compares isWin with exactly 0 and 1, and shows any other value as LOSE, whereas
    // the sound and counts above go by its sign.
    if(GameManager.Instance.isWin == 0)
        {
            _resultText.text = "DRAW";
            _resultText.color = _drawTextColor;
        }
    else if (GameManager.Instance.isWin == 1)
        {
            _resultText.text = "WIN";
            _resultText.color = _winTextColor;
        }
    else
        {
            _resultText.text = "LOSE";
            _resultText.color = _loseTextColor;
        }

    if(Game.Instance.isPerfectGame(1))
    {
        PlayerInfo.Instance.multiPerfectCount++;
    }
}
}
