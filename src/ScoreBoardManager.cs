/*
 * Draws a bowling scoreboard as a row of frame boxes inside a scrolling content rect. reset
 * rebuilds defaultMaxFrame boxes, alternating two prefabs and making the last box wide. setScore
 * writes each roll's mark and the running frame totals, then returns the total plus the bonus.
 * addFrameBox appends another wide box, and setVisibleFrame scrolls a frame and the two after it
 * into view. _positionX holds the row width built so far and is shared by reset and addFrameBox.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoardManager : MonoBehaviour
{
    /// <summary>
    /// Widths of a normal box and of the wider last box. Every box position and scroll offset is a
    /// sum of these two values.
    /// </summary>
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
    /// <summary>
    /// Number of boxes built. Its parity picks the next prefab, and it supplies the next frame
    /// number in addFrameBox.
    /// </summary>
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
            // Every frame except the last uses the small prefab and width. For example, 10 frames
            // give 9 × 78 + 91 = 793 units of content.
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
            // In reverse mode the content is moved so its right edge meets the view's right edge.
            // The boxes are then re-placed from the right: with 10 frames, frame 1 sits at 793 −
            // 78 = 715 and frame 10 at 0. This overwrites the positions set in the loop above.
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
            // When the row is narrower than the view, the viewport's left edge is pushed in by the
            // difference.
            if (viewPortWidth > _content.sizeDelta.x)
            {
                _viewPort.offsetMin = new Vector2(viewPortWidth - _content.sizeDelta.x, 0);
            }
        }

        _totalScoreLabel.text = "0";
    }

    /// <summary>
    /// scores is the ordered roll list, where round is the roll within its frame (0, 1, or 2 for a
    /// third roll) and frame indexes _frameBoxList. Only round-0 rolls add to totalScore. Each one
    /// adds its frame's rolls plus any strike or spare bonus from the following entries, so the
    /// totals are cumulative.
    /// </summary>
    public int setScore(List<Score> scores, int bonusScore)
    {
        int totalScore = 0;
        for (int i = 0; i < scores.Count; i++)
        {
            if (scores[i].round == 0)
            {
                if (scores[i].pinCount == 10)
                {
                    _frameBoxList[scores[i].frame].setScore1("X");
                }
                else
                {
                    _frameBoxList[scores[i].frame].setScore1(scores[i].pinCount);
                }

                // A strike adds this roll and the next two rolls. Its frame total is shown only
                // once both rolls exist, but the running total already includes what is present.
                // Example with rolls 10, 3, 4: frame 1 shows 17, then the open frame adds 7 and
                // shows 24.
                if (scores[i].pinCount == 10)
                {
                    for (int j = i; j < scores.Count && j <= i + 2; j++)
                    {
                        totalScore += scores[j].pinCount;
                    }

                    if (i + 2 < scores.Count)
                    {
                        _frameBoxList[scores[i].frame].setFrameScore(totalScore);
                    }
                }
                else if (i + 1 < scores.Count)
                {
                    // A spare is two rolls summing to 10, and it also waits for one bonus roll. An
                    // open frame shows its total at once.
                    if (scores[i].pinCount + scores[i + 1].pinCount == 10)
                    {
                        for (int j = i; j < scores.Count && j <= i + 2; j++)
                        {
                            totalScore += scores[j].pinCount;
                        }

                        if (i + 2 < scores.Count)
                        {
                            _frameBoxList[scores[i].frame].setFrameScore(totalScore);
                        }
                    }
                    else
                    {
                        for (int j = i; j < scores.Count && j <= i + 1; j++)
                        {
                            totalScore += scores[j].pinCount;
                        }

                        _frameBoxList[scores[i].frame].setFrameScore(totalScore);
                    }
                }
                else
                {
                    // A first roll with nothing after it is counted in the label, but its frame
                    // gets no total yet.
                    totalScore += scores[i].pinCount;
                }
            }
            else if (scores[i].round == 1)
            {
                // An X on the second roll appears only after a strike on the first roll. A 0
                // followed by a 10 reads as a spare.
                if (scores[i - 1].pinCount == 10 && scores[i].pinCount == 10)
                {
                    _frameBoxList[scores[i].frame].setScore2("X");
                }
                else if (scores[i - 1].pinCount != 10 && scores[i - 1].pinCount + scores[i].pinCount == 10)
                {
                    _frameBoxList[scores[i].frame].setScore2("/");
                }
                else
                {
                    _frameBoxList[scores[i].frame].setScore2(scores[i].pinCount);
                }
            }
            else
            {
                // Pins count as reset before the third roll if the previous roll was a strike or
                // completed a spare. The > 0 test keeps 10 then 0 from counting as a spare, so a
                // following 10 shows as '/'.
                bool isBeforeStrike = scores[i - 1].pinCount == 10 || ((scores[i - 1].pinCount + scores[i - 2].pinCount == 10) && scores[i - 1].pinCount > 0);

                if (isBeforeStrike && scores[i].pinCount == 10)
                {
                    _frameBoxList[scores[i].frame].setScore3("X");
                }
                else if (isBeforeStrike == false && scores[i - 1].pinCount + scores[i].pinCount == 10)
                {
                    _frameBoxList[scores[i].frame].setScore3("/");
                }
                else
                {
                    _frameBoxList[scores[i].frame].setScore3(scores[i].pinCount);
                }
            }
        }

        // The bonus is drawn in smaller rich text after the total and is added only to the
        // returned value.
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

    /// <summary>
    /// Always uses a wide last-frame prefab, placed at the current end of the row. Once the row is
    /// wider than the view, the content shifts left so the new box's right edge meets the view's
    /// right edge.
    /// </summary>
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

    /// <summary>
    /// Scrolls so that frame + 2 boxes, capped at currentMaxFrame, end at the view's right edge,
    /// never scrolling past the row's start. With a 400-wide view, frame 5 gives 400 − 7 × 78 =
    /// −146. Frame 3 gives 400 − 390 = 10, which is clamped to 0.
    /// </summary>
    public void setVisibleFrame(int frame)
    {
        float rectWidth = GetComponent<RectTransform>().rect.width;
        int scrollTargetFrame = frame + 2;
        if (scrollTargetFrame > Game.Instance.currentMaxFrame)
        {
            scrollTargetFrame = Game.Instance.currentMaxFrame;
        }
        float targetPositionX = rectWidth;
        for (int frameIndex = 0; frameIndex < scrollTargetFrame; frameIndex++)
        {
            if (frameIndex < Game.Instance.defaultMaxFrame - 1)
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
            // Reverse mode mirrors the offset against the full content width.
            targetPositionX = -_positionX + rectWidth - targetPositionX;
        }
        if (targetPositionX != _content.anchoredPosition.x)
        {
            _content.anchoredPosition = new Vector2(targetPositionX, 0);
        }
    }
}
