/*
 * A menu button whose serialized type decides what a click does: send a more-games message with
 * packageInfo, send the developer-page message, or load MainScene through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreButton : MonoBehaviour {
    private string package;
    public string packageInfo
    {
        get
        {
            return package;
        }
        set
        {
            package = value;
        }
    }

    private enum MOREBUTTON_TYPE
    {
        GAME = 0,
        MORE,
        START
    }

    [SerializeField]
    private MOREBUTTON_TYPE _type;

    public Image _imgShadow;
    public Image _imgIcon;
    public Image _imgGotIt;

    public void OnClick()
    {
        switch (_type)
        {
            case MOREBUTTON_TYPE.GAME:
                // packageInfo must be set before a GAME button is clicked, and the other types
                // ignore it.
                Adapter.Instance.send(MESSAGE.MOREGAMES_GAME, packageInfo);
                break;
            case MOREBUTTON_TYPE.MORE:
                Adapter.Instance.send(MESSAGE.MOREGAMES_DEV);
                break;
            case MOREBUTTON_TYPE.START:
                UIManager.Instance.changeScene("MainScene");
                break;
        }
    }
}
