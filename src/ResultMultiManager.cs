/*
 * Betting-match result panel. When enabled, it counts the win, loss or draw from
 * GameManager.isWin, records the score and any perfect game, and loads both flags from Resources
 * under Flag. It also sets the reward panels and arrows. Gold is credited at once: double the bet
 * on a win, the bet back on a draw and nothing on a loss. moveBettingMoney then animates the pot
 * draining into the winner's reward text, or into both on a draw.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ResultMultiManager : MonoBehaviour
{
[SerializeField]
private Image _myFlag;
[SerializeField]
private Image _enemyFlag;
[SerializeField]
private Text _myName;
[SerializeField]
private Text _enemyName;
[SerializeField]
private Image _myRewardPanel;
[SerializeField]
private Image _enemyRewardPanel;
[SerializeField]
private Image _myArrow;
[SerializeField]
private Image _enemyArrow;
[SerializeField]
private Text _myReward;
[SerializeField]
private Text _enemyReward;
[SerializeField]
private Text _totalBettig;
[SerializeField]
private Sprite _winPanel;
[SerializeField]
private Sprite _losePanel;
[SerializeField]
private GameObject _btnShare;
[SerializeField]
private AudioClip _soundWin;
[SerializeField]
private AudioClip _soundDraw;
[SerializeField]
private AudioClip _soundLose;
[SerializeField]
private AudioClip _soundGetReward;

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

        if(Game.Instance.isPerfectGame(1))
        {
            PlayerInfo.Instance.multiPerfectCount++;
        }

        // 점수 입력
        int myScore = Game.Instance.getTotalScore(1);   
    PlayerInfo.Instance.multiTotalScore =  PlayerInfo.Instance.multiTotalScore + myScore;
    PlayerInfo.Instance.multiBestScore = myScore;

    // 국가 정보
    string flagPath = string.Format("Flag/{0}", GameManager.Instance.myNational);
    // Loads a sprite named after the nation value from a Flag folder under Resources.
    _myFlag.sprite = Resources.Load<Sprite>(flagPath);

    flagPath = string.Format("Flag/{0}", GameManager.Instance.enemyNational);
    _enemyFlag.sprite = Resources.Load<Sprite>(flagPath);

    // 이름 정보
    _myName.text = "Me";
    _enemyName.text = GameManager.Instance.enemyName;

    // 보상 창 색깔
    _myRewardPanel.sprite = GameManager.Instance.isWin < 0 ? _losePanel : _winPanel;
    _enemyRewardPanel.sprite = GameManager.Instance.isWin > 0 ? _losePanel : _winPanel;

    // On a draw both arrows show, matching the split reward.
    _myArrow.enabled = GameManager.Instance.isWin >= 0;
    _enemyArrow.enabled = GameManager.Instance.isWin <= 0;

    // 보상 금액
    if (GameManager.Instance.isWin > 0)
    {
        // E.g. a bet of 100 adds 200 gold on a win and 100 on a draw; a loss adds nothing.
        PlayerInfo.Instance.Gold += GameManager.Instance.bettingPrice * 2L;
    }
    else if(GameManager.Instance.isWin == 0)
    {
        PlayerInfo.Instance.Gold += GameManager.Instance.bettingPrice;
    }

    _myReward.text = "0";
    _enemyReward.text = "0";
    // The pot starts as both stakes combined and counts down to zero in the coroutine.
    _totalBettig.text =  Utils.getLongNumberUnit(GameManager.Instance.bettingPrice * 2L);

        StartCoroutine(moveBettingMoney());
    }

/// <summary>
/// Waits 0.5 s and plays the reward sound. Over the next 0.5 s it lerps the reward text up from 0
/// and the pot down to 0. time is clamped to 0.5, so the final frame shows the exact end values.
/// </summary>
IEnumerator moveBettingMoney()
{
    float time = 0f;
    float percent = 0f;
    long reward = 0;
    // On a draw each side receives one stake; otherwise the winner receives both. E.g. for a bet
    // of 100 a win shows a reward of 200, and halfway through the reward reads 100 and the pot
    // 100.
    long totalReward = GameManager.Instance.isWin == 0 ? GameManager.Instance.bettingPrice : GameManager.Instance.bettingPrice * 2;
    long bettingMoney = totalReward;

    yield return new WaitForSeconds(0.5f);

    SoundManager.PlaySound(_soundGetReward, 1f);

    while (true)
    {
        time += Time.deltaTime;
        if (time >= 0.5f)
        {
            time = 0.5f;
        }

        percent = time / 0.5f;

        reward = (long)Mathf.Lerp(0, totalReward, percent);
        // The single stake is lerped and then doubled, so the pot is always even, e.g. a bet of
        // 100 at percent 0.25 gives 75 * 2 = 150.
        bettingMoney = (long)Mathf.Lerp(GameManager.Instance.bettingPrice,0, percent) * 2;

        // A win or draw updates my reward and a loss or draw updates the opponent's, so a draw
        // fills both.
        if (GameManager.Instance.isWin >= 0)
        {
            _myReward.text = Utils.getLongNumberUnit(reward);
        }

        if (GameManager.Instance.isWin <= 0)
        {
            _enemyReward.text = Utils.getLongNumberUnit(reward);
        }

        _totalBettig.text = Utils.getLongNumberUnit(bettingMoney);


        if (time >= 0.5f)
        {
            break;
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
    }

    yield break;
}
}
