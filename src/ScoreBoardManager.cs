using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoardManager : MonoBehaviour
{
    private const int SMALL_BOX_SIZE = 78;
    private const int BIG_BOX_SIZE = 91;

    [SerializeField]
    private GameObject _frameBox_1;
    [SerializeField]
    private GameObject _frameBox_2;
    [SerializeField]
    private GameObject _frameBoxLast_1;
    [SerializeField]
    private GameObject _frameBoxLast_2;
    [SerializeField]
    private RectTransform _content;
    [SerializeField]
    private RectTransform _viewPort;

    [SerializeField]
    private bool _isReverse = false;
    private float _positionX;
    [SerializeField]
    private Text _totalScoreLabel;

    private List<FrameScoreBox> _frameBoxList = new List<FrameScoreBox>();
    private int _createdFrameCount = 0;

    public void reset()
    {
        for (int i = 0; i < _frameBoxList.Count; i++)
        {
            Destroy(_frameBoxList[i].gameObject);
        }
        _frameBoxList.Clear();
        _positionX = 0;

        for (int i = 0; i < Game.Instance.defaultMaxFrame; i++)
        {
            if (i < Game.Instance.defaultMaxFrame - 1)
            {
                GameObject go = null;
                if (i % 2 == 0)
                {
                    go = Instantiate(_frameBox_1);
                }
                else
                {
                    go = Instantiate(_frameBox_2);
                }
                go.transform.SetParent(_content.transform);
                if (_isReverse)
                {
                    go.transform.localPosition = new Vector3(-_positionX, 0, 0);
                }
                else
                {
                    go.transform.localPosition = new Vector3(_positionX, 0, 0);
                }
                go.GetComponent<FrameScoreBox>().setFrameNumber(i + 1);
                go.GetComponent<RectTransform>().localScale = Vector3.one;
                _frameBoxList.Add(go.GetComponent<FrameScoreBox>());
                _positionX += SMALL_BOX_SIZE;
            }
            else
            {
                GameObject go = null;
                if (i % 2 == 0)
                {
                    go = Instantiate(_frameBoxLast_1);
                }
                else
                {
                    go = Instantiate(_frameBoxLast_2);
                }
                go.transform.SetParent(_content.transform);
                if (_isReverse)
                {
                    go.transform.localPosition = new Vector3(-_positionX, 0, 0);
                }
                else
                {
                    go.transform.localPosition = new Vector3(_positionX, 0, 0);
                }
                go.GetComponent<FrameScoreBox>().setFrameNumber(i + 1);
                go.GetComponent<RectTransform>().localScale = Vector3.one;
                _frameBoxList.Add(go.GetComponent<FrameScoreBox>());
                _positionX += BIG_BOX_SIZE;
            }
        }
        _createdFrameCount = Game.Instance.defaultMaxFrame;
        _content.sizeDelta = new Vector2(_positionX, 0);
        if (_isReverse)
        {
            float viewPortWidth = GetComponent<RectTransform>().rect.width;
            _content.localPosition = new Vector3(-_positionX + viewPortWidth, 0, 0);
            float tempPosition = 0;
            for (int i = 0; i < _frameBoxList.Count; i++)
            {
                if (i < Game.Instance.defaultMaxFrame - 1)
                {
                    tempPosition += SMALL_BOX_SIZE;
                    _frameBoxList[i].transform.localPosition = new Vector3(_positionX - tempPosition, 0, 0);
                }
                else
                {
                    tempPosition += BIG_BOX_SIZE;
                    _frameBoxList[i].transform.localPosition = new Vector3(_positionX - tempPosition, 0, 0);
                }
            }
            if (viewPortWidth > _content.sizeDelta.x)
            {
                _viewPort.offsetMin = new Vector2(viewPortWidth - _content.sizeDelta.x, 0);
            }
        }

        _totalScoreLabel.text = "0";
    }

    public int setScore(List<Score> score, int bonusScore)
    {
        int totalScore = 0;
        int tempCount = 0;
        for (int i = 0; i < score.Count; i++)
        {
            if (score[i].round == 0)
            {
                tempCount = 0;
                if (score[i].pinCount == 10)
                {
                    _frameBoxList[score[i].frame].setScore1("X");
                }
                else
                {
                    _frameBoxList[score[i].frame].setScore1(score[i].pinCount);
                }

                if (score[i].pinCount == 10)
                {
                    for (int j = i; j < score.Count && j <= i + 2; j++)
                    {
                        totalScore += score[j].pinCount;
                        tempCount += score[j].pinCount;
                    }

                    if (i + 2 < score.Count)
                    {
                        _frameBoxList[score[i].frame].setFrameScore(totalScore);
                    }
                }
                else if (i + 1 < score.Count)
                {
                    if (score[i].pinCount + score[i + 1].pinCount == 10)
                    {
                        for (int j = i; j < score.Count && j <= i + 2; j++)
                        {
                            totalScore += score[j].pinCount;
                            tempCount += score[j].pinCount;
                        }

                        if (i + 2 < score.Count)
                        {
                            _frameBoxList[score[i].frame].setFrameScore(totalScore);
                        }
                    }
                    else
                    {
                        for (int j = i; j < score.Count && j <= i + 1; j++)
                        {
                            totalScore += score[j].pinCount;
                            tempCount += score[j].pinCount;
                        }

                        _frameBoxList[score[i].frame].setFrameScore(totalScore);
                    }
                }
                else
                {
                    totalScore += score[i].pinCount;
                }
            }
            else if (score[i].round == 1)
            {
                if (score[i - 1].pinCount == 10 && score[i].pinCount == 10)
                {
                    _frameBoxList[score[i].frame].setScore2("X");
                }
                else if (score[i - 1].pinCount != 10 && score[i - 1].pinCount + score[i].pinCount == 10)
                {
                    _frameBoxList[score[i].frame].setScore2("/");
                }
                else
                {
                    _frameBoxList[score[i].frame].setScore2(score[i].pinCount);
                }
            }
            else
            {
                bool isBeforeStrike = score[i - 1].pinCount == 10 || ((score[i - 1].pinCount + score[i - 2].pinCount == 10) && score[i - 1].pinCount > 0);

                if (isBeforeStrike && score[i].pinCount == 10)
                {
                    _frameBoxList[score[i].frame].setScore3("X");
                }
                else if (isBeforeStrike == false && score[i - 1].pinCount + score[i].pinCount == 10)
                {
                    _frameBoxList[score[i].frame].setScore3("/");
                }
                else
                {
                    _frameBoxList[score[i].frame].setScore3(score[i].pinCount);
                }
            }
        }

        if (bonusScore > 0)
        {
            _totalScoreLabel.text = string.Format("{0}<size=20>+{1}</size>", totalScore, bonusScore);
        }
        else
        {
            _totalScoreLabel.text = totalScore.ToString();
        }
        return totalScore + bonusScore;
    }

    public void addFrameBox()
    {
        GameObject go = null;
        if (_createdFrameCount % 2 == 0)
        {
            go = Instantiate(_frameBoxLast_1);
        }
        else
        {
            go = Instantiate(_frameBoxLast_2);
        }
        go.transform.SetParent(_content.transform);
        go.transform.localPosition = new Vector3(_positionX, 0, 0);
        go.GetComponent<FrameScoreBox>().setFrameNumber(_createdFrameCount + 1);
        go.GetComponent<RectTransform>().localScale = Vector3.one;
        _frameBoxList.Add(go.GetComponent<FrameScoreBox>());
        _positionX += BIG_BOX_SIZE;
        _createdFrameCount++;

        _content.sizeDelta = new Vector2(_positionX, 0);
        float viewPortWidth = GetComponent<RectTransform>().rect.width;
        if (_positionX > viewPortWidth)
        {
            _content.localPosition = new Vector3(-(_positionX - viewPortWidth), 0, 0);
        }
    }

    public void setVisibleFrame(int frame)
    {
        float rectWidth = GetComponent<RectTransform>().rect.width;
        int scrollTargetFrame = frame + 2;
        if (scrollTargetFrame > Game.Instance.currentMaxFrame)
        {
            scrollTargetFrame = Game.Instance.currentMaxFrame;
        }
        float targetPositionX = rectWidth;
        for (int _frame = 0; _frame < scrollTargetFrame; _frame++)
        {
            if (_frame < Game.Instance.defaultMaxFrame - 1)
            {
                targetPositionX -= SMALL_BOX_SIZE;
            }
            else
            {
                targetPositionX -= BIG_BOX_SIZE;
            }
        }
        if (targetPositionX > 0) { targetPositionX = 0; }

        if (_isReverse)
        {
            targetPositionX = -_positionX + rectWidth - targetPositionX;
        }
        if (targetPositionX != _content.anchoredPosition.x)
        {
            _content.anchoredPosition = new Vector2(targetPositionX, 0);
        }
    }
}
