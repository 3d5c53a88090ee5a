/*
 * Shows a short localized item description in a popup that closes by itself after 2.5 seconds. The
 * caller passes a callback that is invoked with false when the popup closes or is taken over, so
 * only the caller that opened it last keeps its hint lit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ItemDescription : MonoBehaviour {

    [SerializeField]
    private Image _background;
    [SerializeField]
    private Text _itemDescription;

    public delegate void    helpButtonHandler(bool isEnable);
    private helpButtonHandler _callback;

    public void setItemDescription(int descriptionId, helpButtonHandler callback) {
        // If another caller still owns the popup, it is told to switch its hint off before the new
        // callback replaces it.
        if(_callback != null) {
            _callback(false);
            _callback = null;
        }

        _callback = callback;
        // Restarting the coroutine resets the 2.5-second timer on each new request, so an older
        // timer cannot close the newer text.
        StopAllCoroutines();
        StartCoroutine(closePopup());
        _itemDescription.text = XmlLocalization.GetValue(descriptionId);
        setWindowSize();
    }

    public void close() {
        if(_callback != null) {
            _callback(false);
            _callback = null;
        }

        gameObject.SetActive(false);
    }

    private void setWindowSize() {
        float width = _itemDescription.preferredWidth;
        float height = _itemDescription.preferredHeight;

        // Width is capped at the text rect width, while height follows the text freely. Both get
        // 50 units of padding; for example, 300x40 in a 250-wide rect gives a 300x90 background.
        if(width > _itemDescription.rectTransform.rect.width) {
            width = _itemDescription.rectTransform.rect.width;
        }

        width += 50f;
        height += 50f;
        _background.rectTransform.sizeDelta = new Vector2(width, height);
    }

    private IEnumerator closePopup() {
        yield return new WaitForSeconds(2.5f);
        close();
    }
}
