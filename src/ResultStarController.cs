/*
 * Plays one result star's pop-in. After a delay set by its index, it shows the image at four times
 * size and shrinks it to normal over 0.2 s, then hides it if isHide is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ResultStarController : MonoBehaviour
{
    private const float INTERVAL_START = 1f;
    private const float INTERVAL_TIME = 0.3f;
    private const float ACTION_TIME = 0.2f;
    [SerializeField]
    private Image _image;
    [SerializeField]
    private Image _bg;
    private float _time = 0f;
    private readonly Vector3 BIG = new Vector3(4f, 4f, 4f);

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void setAction(int index, bool isHide)
    {
        StartCoroutine(startAction(index, isHide));
    }

    private IEnumerator startAction(int index, bool isHide)
    {
        if (_bg)
        {
            _bg.enabled = true;
        }
        // The delay is 1 + 0.5 × index seconds: 1, 1.5, 2 and 2.5 s for indexes 0 to 3.
        yield return new WaitForSeconds(INTERVAL_START + index * ACTION_TIME + index * INTERVAL_TIME);
        _image.enabled = true;
        _image.rectTransform.localScale = BIG;
        if (_bg)
        {
            _bg.enabled = false;
        }
        float percent = 0;
        _time = 0;
        while (true)
        {
            _time += Time.deltaTime;
            percent = _time / ACTION_TIME;
            if (percent > 1) { percent = 1; }
            _image.rectTransform.localScale = Vector3.Lerp(BIG, Vector3.one, percent);
            if (_time >= ACTION_TIME) { break; }
            yield return null;
        }
        // Waits (3 − index) × 0.5 s, so indexes 0, 1 and 2 all finish at 2.7 s, the moment index 3
        // finishes shrinking. With isHide set, the stars vanish together as the perfect image
        // settles.
        yield return new WaitForSeconds((3 - index) * 0.5f);
        if (isHide)
        {
            _image.enabled = false;
        }
    }
}
