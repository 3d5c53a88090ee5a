/*
 * Builds the stage result screen each time it is enabled, using Game's getTotalScore(1) and
 * isPerfectGame(1). It deletes the in-progress stage file and grades the run from 0 (fail) to 4
 * (perfect). It then pays the one-time bonus for stages 5 and 10, plays a sound, and enables Next.
 * It records grade, clear level and best score in PlayerInfo and fills the score and reward texts.
 * The grade then drives setStarAnimation, which hands each star to its ResultStarController. Every
 * enable repeats these writes and adds the stage reward to Gold again.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResultStageManager : MonoBehaviour
{
    [SerializeField]
    private Image _highGame;
    
    [SerializeField]
    private GameObject _panel;
    [SerializeField]
    private GameObject _bonusPanel;
    [SerializeField]
    private Text _bonusReward;
    [SerializeField]
    private Text _stageResult;
    [SerializeField]
    private ResultStarController[] _starImage = new ResultStarController[3];
    [SerializeField]
    private ResultStarController _perfectImage = null;
    [SerializeField]
    private Color _clearColor = new Color(1f, 200f/255f, 69f/255f);
    [SerializeField]
    private Color _failColor = new Color(187f/255f, 73f/255f, 80f/255f);
    [SerializeField]
    private Text _totalScore;
    [SerializeField]
    private Color _clearTotalScoreColor = new Color(1f, 101f/255f, 88f/255f);
    [SerializeField]
    private Color _failTotalScoreColor = new Color(94f/255f, 94f/255f, 94f/255f);
    [SerializeField]
    private Text _bestScore;
    [SerializeField]
    private Image _rewardIcon;
    [SerializeField]
    private Text _rewardText;
    [SerializeField]
    private Text _requireScore;
    [SerializeField]
    private Button _nextButton;
    [SerializeField]
    private GameObject _btnShare;
    [SerializeField]
    private AudioClip _soundPerfect;
    [SerializeField]
    private AudioClip _soundClear;
    [SerializeField]
    private AudioClip _soundFail;

    /// <summary>
    /// 0 is a fail, 1 to 3 are stars by score threshold, and 4 is a perfect game. It is set in
    /// OnEnable before any other method here reads it.
    /// </summary>
    private int _grade;
    
    void OnEnable()
    {
        //The game_end check file is deleted.
        string stageFile = string.Format("{0}{1}",
            Application.persistentDataPath,
            "/temp_stage.dat");
        // The file is removed whether the stage was cleared or failed.
        if (File.Exists(stageFile))
        {
            File.Delete(stageFile);
        }
        int score = Game.Instance.getTotalScore(1);
        int stage = PlayerInfo.Instance.level;
        
        //Best score determination.
        _highGame.enabled = PlayerInfo.Instance.setBestScore(stage, score);
        
        if (Game.Instance.isPerfectGame(1))
        {
            _grade = 4;
            PlayerInfo.Instance.stagePerfectCount++;
        }
        else
        {
            // A perfect game outranks the score thresholds. For example, with thresholds 100, 150
            // and 200, a score of 170 gives grade 2 and 99 gives grade 0.
            if (score >= GameManager.Instance.stageScore3)
            {
                _grade = 3;
            }
            else if (score >= GameManager.Instance.stageScore2)
            {
                _grade = 2;
            }
            else if (score >= GameManager.Instance.stageScore1)
            {
                _grade = 1;
            }
            else
            {
                _grade = 0;
            }
        }

        bool isBonusStage = false;
        int bonusReward = 0;
        // Only stages 5 and 10 carry a bonus, 10000 and 20000 gold respectively.
        if (stage == 5)
        {
            isBonusStage = true;
            bonusReward = 10000;
        }
        else if (stage == 10)
        {
            isBonusStage = true;
            bonusReward = 20000;
        }
        // bonusRewardLevel holds the highest bonus stage paid. Replaying stage 5 after it was
        // claimed, or after stage 10 was claimed, pays nothing.
        if (_grade > 0 && isBonusStage && PlayerInfo.Instance.bonusRewardLevel < stage)
        {
            PlayerInfo.Instance.Gold += bonusReward;
            PlayerInfo.Instance.bonusRewardLevel = stage;
            _panel.SetActive(false);
            _bonusPanel.SetActive(true);
            _bonusReward.text = "+ 0";
            StartCoroutine(setBonusRewardAnimation(bonusReward));
        }
        
        if (_grade >= 4)
        {
            SoundManager.PlaySound(_soundPerfect, 1);
        }
        else
        {
            if (_grade > 0)
            {
                SoundManager.PlaySound(_soundClear, 1);
            }
            else
            {
                SoundManager.PlaySound(_soundFail, 1);
            }
        }

        bool isEnableNext = false;
        // stage is compared with clearLevel before clearLevel is updated below, so Next opens if
        // this stage was cleared earlier or is cleared now. Stages of 999 and up never allow Next.
        if (stage < 999)
        {
            if (stage <= PlayerInfo.Instance.clearLevel) { isEnableNext = true; }
            if (_grade > 0) { isEnableNext = true; }
        }
        _nextButton.interactable = isEnableNext;
        
        //Max-level determination.
        PlayerInfo.Instance.setClearGrade(stage, _grade);
        if (_grade > 0)
        {
            PlayerInfo.Instance.clearLevel = stage;
            _stageResult.text = string.Format("{0} STAGE CLEAR", stage);
            _stageResult.color = _clearColor;
        }
        else
        {
            _stageResult.text = string.Format("{0} STAGE FAILURE", stage);
            _stageResult.color = _failColor;
        }

        setStarAnimation();
        
        _totalScore.text = score.ToString();
        _totalScore.color = _grade > 0 ? _clearTotalScoreColor : _failTotalScoreColor;
        _bestScore.text = string.Format("BEST {0}", PlayerInfo.Instance.getBestScore(stage));
        
        if (_grade > 0)
        {
            int reward = 0;
            // Grade 4 pays stageRewardPerfect, and the default branch shares grade 1's reward.
            switch (_grade)
            {
                case 1:
                default:
                    reward = GameManager.Instance.stageReward1;
                    break;
                case 2:
                    reward = GameManager.Instance.stageReward2;
                    break;
                case 3:
                    reward = GameManager.Instance.stageReward3;
                    break;
                case 4:
                    reward = GameManager.Instance.stageRewardPerfect;
                    break;
            }
            PlayerInfo.Instance.Gold += reward;
            _requireScore.enabled = false;
            _rewardIcon.enabled = true;
            _rewardText.enabled = true;
            string reward_str = Utils.getNumberUnit(reward);
            // From 1000 up, the last character of the string from Utils.getNumberUnit is drawn at
            // size 30 through rich-text markup. Smaller rewards print whole.
            if (reward >= 1000)
            {
                _rewardText.text = string.Format("+ {0}<size=30>{1}</size>", reward_str.Substring(0, reward_str.Length - 1), reward_str.Substring(reward_str.Length - 1));
            }
            else
            {
                _rewardText.text = string.Format("+ {0}", reward_str);
            }
        }
        else
        {
            _requireScore.enabled = true;
            _rewardIcon.enabled = false;
            _rewardText.enabled = false;
            // A failed stage shows the first-star threshold as the score needed to clear.
            _requireScore.text = string.Format("CLEAR {0}", GameManager.Instance.stageScore1);
        }
    }

    public void setStarAnimation()
    {
        // Grades 1 to 3 light that many stars. Grade 4 lights all three with hiding on, then the
        // perfect image as index 3, whose longer delay places it after the stars. Grade 0 lights
        // nothing.
        if (_grade > 0)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i < _grade)
                {
                    _starImage[i].setAction(i, (_grade == 4));
                }
            }
            if (_grade == 4)
            {
                _perfectImage.setAction(3, false);
            }
        }
    }

    private const float REWARD_INTERVAL = 1f;
    
    /// <summary>
    /// Counts the bonus label up from 0 to rewardValue over REWARD_INTERVAL after a 0.8 s wait.
    /// Lerp clamps once percent passes 1. The '#' format prints nothing for 0, so the label first
    /// reads "+ ". The last line writes the exact integer.
    /// </summary>
    private System.Collections.IEnumerator setBonusRewardAnimation(int rewardValue)
    {
        float time = 0f;
        float percent = 0f;
        yield return new WaitForSeconds(0.8f);
        while (time <= REWARD_INTERVAL)
        {
            time += Time.deltaTime;
            percent = time / REWARD_INTERVAL;
            _bonusReward.text = string.Format("+ {0:#}", Mathf.Lerp(0, rewardValue, percent));
            yield return null;
        }
        _bonusReward.text = string.Format("+ {0}", rewardValue);
    }
}
