/*
 * Shows multiplayer chat messages as a vertically stacked list inside a scrolling content rect.
 * Boxes are reused through an enabled list and a disabled list. The local player's messages are
 * shown and also sent to the peer. Incoming ones are taken from GameManager's queue, one per
 * frame, in Update. Each new box is placed one MESSAGE_HEIGHT lower, and the content scrolls up
 * until the newest one is in view. When every box has been removed, the scroll position and
 * placement counter return to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageManager : MonoBehaviour {

    private const float MESSAGE_HEIGHT = 107f;

    [SerializeField]
    private RectTransform _content;
    [SerializeField]
    private GameObject _messageBox;

    /// <summary>
    /// Counts the boxes placed since the list was last emptied, not the boxes now visible. It sets
    /// both the next box's y position and the scroll target.
    /// </summary>
    private int _createdMessage;

    private List<GameObject> _enabledMessageBox = new List<GameObject>();
    private List<GameObject> _disabledMessageBox = new List<GameObject>();

    /// <summary>
    /// The local player's own message is shown as such and sent to the peer as two bytes: the
    /// MULTI_MESSAGE code and the message type.
    /// </summary>
    public void createMessageBox(int type) {
        createMessageBox(type, true);
        byte[] message = new byte[2];
        message[0] = (byte)Def.PROTOCOL.MULTI_MESSAGE;
        message[1] = (byte)type;

        Adapter.Instance.send(MESSAGE.DATA, message);
    }

    public void createMessageBox(int type, bool isMyMessage) {
        GameObject box = null;

        // A new box is made only when no hidden box is free; otherwise the first hidden box is
        // reused.
        if(_disabledMessageBox.Count == 0) {
            box = Instantiate(_messageBox);
            box.GetComponent<MessageBox>().setManager(this);
            box.GetComponent<MessageBox>().setMessage(type, isMyMessage);
            box.transform.SetParent(_content.transform);
            // Resets the scale after reparenting, so the box matches the content's scale.
            box.transform.localScale = Vector3.one;
            _enabledMessageBox.Add(box);
        }
        else {
            box = _disabledMessageBox[0];
            box.SetActive(true);
            box.GetComponent<MessageBox>().setMessage(type, isMyMessage);
            _disabledMessageBox.Remove(box);
            _enabledMessageBox.Add(box);
        }

        // Each box sits 107 units below the previous one. For example, the third box since a reset
        // goes to y = -214.
        box.GetComponent<RectTransform>().localPosition = new Vector3(0f, _createdMessage * -MESSAGE_HEIGHT, 0f);
        _createdMessage++;
    }

    /// <summary>
    /// Hides the box and returns it to the reuse pool.
    /// </summary>
    public void removedMessageBox(GameObject target) {
        target.SetActive(false);
        _enabledMessageBox.Remove(target);
        _disabledMessageBox.Add(target);
    }

    public void Update() {
        // Takes at most one incoming peer message per frame.
        if(GameManager.Instance._multiMessage.Count > 0) {
            createMessageBox(GameManager.Instance._multiMessage.Dequeue(), false);
        }

        if(_enabledMessageBox.Count <= 0 && _createdMessage == 0) return;

        float yPos = _content.anchoredPosition.y;

        // Scrolls up at 320 units per second until the content reaches the count times 107. For
        // example, 3 messages give a target of 321, reached in about one second.
        if(yPos < _createdMessage * MESSAGE_HEIGHT) {
            yPos += 320f * Time.deltaTime;

            if(yPos >= _createdMessage * MESSAGE_HEIGHT) {
                yPos = _createdMessage * MESSAGE_HEIGHT;
            }

            _content.anchoredPosition = new Vector2(0f, yPos);
        }

        // When every box is gone, the content jumps back to zero and placement starts again from
        // the top.
        if(_enabledMessageBox.Count == 0) {
            if(_content.anchoredPosition.y != 0f) {
                _content.anchoredPosition = Vector2.zero;
                _createdMessage = 0;
            }
        }
    }
}
