/*
 * One chat message in the MessageManager's list: setMessage shows the message of that type, as
 * the player's or the opponent's, and after SHOW_TIME seconds the box hands itself back to the
 * manager (removedMessageBox) to be reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour {

    private const float SHOW_TIME = 3f;

    [SerializeField]
    private Text _txtMessage;
    [SerializeField]
    private Image _imgBox;
    [SerializeField]
    private Sprite _sprMine;
    [SerializeField]
    private Sprite _sprEnemy;
    [SerializeField]
    private string[] _messages;

    private MessageManager _manager;
    private float _time;

    public void setManager(MessageManager manager) {
        _manager = manager;
    }

    public void setMessage(int type, bool isMyMessage) {
        _txtMessage.text = string.Format("{0}: {1}", isMyMessage ? GameManager.Instance.myName : GameManager.Instance.enemyName, _messages[type]);
        _imgBox.sprite = isMyMessage ? _sprMine : _sprEnemy;
        _time = 0f;
    }

    void Update() {
        _time += Time.deltaTime;
        if(_time >= SHOW_TIME) {
            _manager.removedMessageBox(gameObject);
        }
    }
}
