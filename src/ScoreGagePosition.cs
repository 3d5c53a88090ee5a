/*
 * Places a score marker along a gauge and switches its star sprite once a reported score reaches
 * the marker's own score.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreGagePosition : MonoBehaviour {

    [SerializeField]
    private Text _scoreLabel;
    [SerializeField]
    private Image _scoreStarImage;
    [SerializeField]
    private Sprite _scoreStar0;
    [SerializeField]
    private Sprite _scoreStar1;

    private int _score = 0;

    /// <summary>
    /// The position is score / maxScore of width, capped at width. For example, 150 of 300 on a
    /// 600-wide gauge sits at 300. The star starts with the _scoreStar0 sprite.
    /// </summary>
    public void setScoreTarget(int score, int maxScore, float width)
    {
        _score = score;
        float percent = (float)score / maxScore;
        float location = percent * width;
        if (location > width)
        {
            location = width;
        }
        GetComponent<RectTransform>().anchoredPosition = new Vector2(location, 0);
        if (_scoreStar0 != null)
        {
            _scoreStarImage.sprite = _scoreStar0;
        }
        if (_scoreLabel != null)
        {
            _scoreLabel.text = score.ToString();
        }
    }

    public void refreshScore(int score)
    {
        if (_scoreStar0 == null) { return; }
        // Returns until score reaches _score. The sprite is only ever swapped to _scoreStar1,
        // never back.
        if (_score > score) { return; }
        if (_scoreStar1 != null && _scoreStarImage.sprite != _scoreStar1)
        {
            _scoreStarImage.sprite = _scoreStar1;
        }
    }

    /// <summary>
    /// Hides the label, or the star image when there is no label, while it overlaps targetRect.
    /// </summary>
    public void setHideText(Rect targetRect)
    {
        if (_scoreLabel == null)
        {
            _scoreStarImage.enabled = !getRect().Overlaps(targetRect);
        }
        else
        {
            _scoreLabel.enabled = !getRect().Overlaps(targetRect);
        }
    }

    public Rect getRect()
    {
        Rect rect;
        if (_scoreLabel == null)
        {
            rect = _scoreStarImage.rectTransform.rect;
        }
        else
        {
            rect = _scoreLabel.rectTransform.rect;
        }
        // The child's local rect is shifted by this marker's localPosition, so rects from sibling
        // markers can be compared in one space.
        rect.x += this.transform.localPosition.x;
        rect.y += this.transform.localPosition.y;
        return rect;
    }
}
