/*
 * Sends one preset chat message type through MessageManager and then keeps the button disabled for
 * 10 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MessageButton : MonoBehaviour {

    [SerializeField]
    private int _messageType;

    [SerializeField]
    private MessageManager _manager;

    /// <summary>
    /// Starts at 0, so if the button is enabled in the first 10 seconds of play, it becomes usable
    /// only when 10 seconds have passed.
    /// </summary>
    float _lastMessagingTime;

	void OnEnable() {
        // Coroutines stop when the object is disabled, so the remaining cooldown is rescheduled
        // here instead of being lost.
        if(Time.time >= _lastMessagingTime + 10f) {
            GetComponent<Button>().interactable = true;
        }
        else {
            StartCoroutine(reactiveButton());
        }
	}

    public void OnClick() {
        GetComponent<Button>().interactable = false;
        _manager.createMessageBox(_messageType);
        _lastMessagingTime = Time.time;
        StartCoroutine(reactiveButton());
    }

    private IEnumerator reactiveButton() {
        // Waits only for the rest of the cooldown. For example, a message sent at 30s and an
        // enable at 35s give a 5-second wait.
        yield return new WaitForSeconds(_lastMessagingTime + 10f - Time.time);
        GetComponent<Button>().interactable = true;
    }
}
