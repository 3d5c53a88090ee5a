/*
 * Shows a row of strike icons for a "perfect" game, with a spinning marker over the latest strike.
 * init must run first: it builds one icon per possible strike, spaced 23 units apart and centered,
 * shrinking the row to fit the panel. setPerfectGage lights the first N icons and moves the marker
 * onto the Nth one. Update spins the marker only once setPerfectGage has enabled it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PerfectGageManager : MonoBehaviour {

    private const float SPIN_TIME = 1f;

    [SerializeField]
    private Image       _imgTargetIcon;

    [SerializeField]
    private GameObject  _perfectIcon;
    [SerializeField]
    private Transform   _iconParents;
    [SerializeField]
    private RectTransform   _perfectGageBG;
    [SerializeField]
    private Image           _perfectGage;

    [SerializeField]
    private Sprite _sprPerfectOn;

    private List<Image> _iconList = new List<Image>();

    private float _time;
    private float percent;
    private Vector3 rotate = Vector3.zero;

    public void init() {
        float width             = GetComponent<RectTransform>().rect.width - 20f;
        // The icon count is defaultMaxFrame + 2.
        int strikeCount         = Game.Instance.defaultMaxFrame + 2;
        // For example, 12 icons need 11 gaps of 23, a width of 253. If the panel minus its 20-unit
        // margin is only 200, the row is capped at 200 and the spacing becomes 200 / 11 ≈ 18.2.
        float perfectBGWidth    = (strikeCount - 1) * 23f;

        if(perfectBGWidth > width)
            perfectBGWidth = width;
        float offset = perfectBGWidth / (strikeCount - 1);

        _perfectGageBG.sizeDelta = new Vector2(perfectBGWidth, _perfectGageBG.sizeDelta.y);

        Vector2 pos = Vector2.zero;
        for(int i = 0; i < strikeCount; i++) {
            // Centers the row, so with 253 width the icons run from x = -126.5 to 126.5.
            pos.x = i * offset - perfectBGWidth * 0.5f;
            GameObject icon         = Instantiate(_perfectIcon, _iconParents);
            icon.GetComponent<RectTransform>().anchoredPosition = pos;
            icon.transform.localScale = Vector3.one;
            _iconList.Add(icon.GetComponent<Image>());
        }

        setPerfectGage(Game.Instance.getStrikeCount(1));
    }

    public void setPerfectGage(int strikeCount) {
        // Zero strikes leaves the marker hidden. strikeCount must not exceed the number of icons
        // built by init.
        if(strikeCount <= 0) return;

        for(int i = 0; i < strikeCount; i++) {
            // Only the first strikeCount icons are lit. Icons that are already on are not
            // reassigned.
            if(_iconList[i].sprite != _sprPerfectOn) _iconList[i].sprite = _sprPerfectOn;
        }

        if(_iconList.Count > 0) {
            _imgTargetIcon.enabled = true;
            _imgTargetIcon.rectTransform.anchoredPosition = _iconList[strikeCount - 1].rectTransform.anchoredPosition;
        }
    }
	
	private void Update() {
        if(_imgTargetIcon.enabled == false) return;

        _time += Time.deltaTime;
        // The marker turns once per SPIN_TIME. Whole turns are removed from the fraction, so for
        // example 2.25 seconds gives 0.25, or 90 degrees.
        percent = _time / SPIN_TIME;

        while(percent >= 1f) {
            percent--;
        }
	
        rotate.z = percent * 360f;
        _imgTargetIcon.rectTransform.localEulerAngles = rotate;
	}
}
