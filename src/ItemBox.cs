/*
 * Drives one in-game item button. It shows how many of its item type the player holds or, when
 * none are left, the diamond price. A press either applies the item to the game or opens the
 * purchase popup. The display is rebuilt from PlayerInfo on enable and whenever the diamond total
 * changes, through the diamondDelegate subscription that OnEnable adds and OnDisable removes.
 * Using an item lowers the PlayerInfo counter, locks the button and, in multiplayer, sends a
 * two-byte USE_ITEM message. The hint button opens the shared ItemDescription popup, which turns
 * the hint sprite back off when it closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemBox : MonoBehaviour {

    [SerializeField]
    private Image _imgIcon;
    [SerializeField]
    private Sprite _sprIconOn;
    [SerializeField]
    private Sprite _sprIconOff;

    [SerializeField]
    private Button _button;
    [SerializeField]
    private Text _count;

    [SerializeField]
    private Image   _priceIcon;
    [SerializeField]
    private Sprite  _spriteDiamond;

    [SerializeField]
    private Image   _priceBtn;
    [SerializeField]
    private int     _price;

    [SerializeField]
    private Sprite  _spriteBtnUse;
    [SerializeField]
    private Sprite  _spriteBtnDiamond;

    [SerializeField]
    private ItemBoxManager  _manager;
    [SerializeField]
    private Image           _imgHint;
    [SerializeField]
    private Sprite          _sprHintOn;
    [SerializeField]
    private Sprite          _sprHintOff;

    [SerializeField]
    private ItemDescription _itemDescription;
    [SerializeField]
    private int     _descriptionId;
    
    [SerializeField]
    private ItemPurchase _itemPurchase;

    [SerializeField]
    private AudioClip _soundButton;
    [SerializeField]
    private AudioClip _soundUseItem;

    /// <summary>
    /// Chooses which PlayerInfo counter is read and decremented, which Game effect is applied and
    /// which byte is sent. Because it is public, Unity serializes it like the marked fields.
    /// </summary>
    public Def.ITEM_TYPE      _itemType;
    
    void OnEnable() {
        // While the box is enabled, any change to the diamond balance re-runs refreshButton
        // through changedDiamond. This lets the multiplayer greyed-out state follow what the
        // player can afford.
        PlayerInfo.Instance.diamondDelegate += changedDiamond;
        refreshButton();
	}

    public void OnDisable() {
        PlayerInfo.Instance.diamondDelegate -= changedDiamond;
        // Hides the purchase popup together with the box, so it is not left open for an item whose
        // button has gone.
        _itemPurchase.gameObject.SetActive(false);
    }

    private void refreshButton() {
        int count = 0;
        switch(_itemType) {
            case Def.ITEM_TYPE.SIZE_UP      : count = PlayerInfo.Instance.Item_SizeUp; break;
            case Def.ITEM_TYPE.NO_GUTTER    : count = PlayerInfo.Instance.Item_NoGutter; break;
            case Def.ITEM_TYPE.BONUS_PIN    :
                // The bonus pin box hides itself during a bonus stage and shows itself otherwise.
                // Its count is still passed to setCount either way.
                if (GameManager.Instance.isBonusStage) {
                    gameObject.SetActive(false);
                }
                else {
                    gameObject.SetActive(true);
                }
                count = PlayerInfo.Instance.Item_BonusPin; 
                break;
            case Def.ITEM_TYPE.TWIN_BALL    : count = PlayerInfo.Instance.Item_TwinBall; break;
            case Def.ITEM_TYPE.GHOST_BALL   : count = PlayerInfo.Instance.Item_GhostBall; break;
        }

        setCount(count);
    }

    public void useItem() {
        SoundManager.PlaySound(_soundButton);

        // Stays 0 when the popup branch is taken, so setCount switches the box to its price form
        // behind the popup.
        int count = 0;
        switch(_itemType) {
            case Def.ITEM_TYPE.SIZE_UP: {
                if(PlayerInfo.Instance.Item_SizeUp > 0) {
                    SoundManager.PlaySound(_soundUseItem);

                    Game.Instance.item_SizeUp(true);
                    count = --PlayerInfo.Instance.Item_SizeUp;
                    // Locks the button after one use. setCount does not undo this lock, because it
                    // only re-enables a button whose icon was in the off state; reset turns it
                    // back on.
                    _button.interactable = false;
                    
                    if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
                        // The peer message is two bytes: the USE_ITEM protocol code, then the item
                        // type cast to a byte.
                        byte[] message = new byte[2];
                        message[0] = (byte)Def.PROTOCOL.USE_ITEM;
                        message[1] = (byte)_itemType;

                        Adapter.Instance.send(MESSAGE.DATA, message);
                    }
                }
                else {
                    showPurchasePopup();
                }
            } break;
            case Def.ITEM_TYPE.NO_GUTTER: {
                if(PlayerInfo.Instance.Item_NoGutter > 0) {
                    SoundManager.PlaySound(_soundUseItem);

                    Game.Instance.item_gutterBlocker(true);
                    count = --PlayerInfo.Instance.Item_NoGutter;
                    _button.interactable = false;

                    if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
                        byte[] message = new byte[2];
                        message[0] = (byte)Def.PROTOCOL.USE_ITEM;
                        message[1] = (byte)_itemType;

                        Adapter.Instance.send(MESSAGE.DATA, message);
                    }
                }
                else {
                    showPurchasePopup();
                }
            } break;
            case Def.ITEM_TYPE.BONUS_PIN: {
                if(PlayerInfo.Instance.Item_BonusPin > 0) {
                    // A bonus pin is only spent when Game reports that a bonus score pin can still
                    // be placed. Otherwise nothing is consumed and the button keeps its state.
                    if(Game.Instance.isBonusScorePinAble()) {
                        SoundManager.PlaySound(_soundUseItem);

                        Game.Instance.item_randomBonusPin(true);
                        count = --PlayerInfo.Instance.Item_BonusPin;
                        _button.interactable = false;
                    
                        if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
                            byte[] message = new byte[2];
                            message[0] = (byte)Def.PROTOCOL.USE_ITEM;
                            message[1] = (byte)_itemType;

                            Adapter.Instance.send(MESSAGE.DATA, message);
                        }
                    }
                    else {
                        // Keeps the current stock, so setCount redraws the unchanged number
                        // instead of falling into the price form.
                        count = PlayerInfo.Instance.Item_BonusPin;
                    }
                }
                else {
                    showPurchasePopup();
                }
            } break;
            case Def.ITEM_TYPE.TWIN_BALL: {
                if(PlayerInfo.Instance.Item_TwinBall > 0) {
                    SoundManager.PlaySound(_soundUseItem);

                    Game.Instance.item_twinBall(true);
                    count = --PlayerInfo.Instance.Item_TwinBall;
                    _button.interactable = false;
                    
                    if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
                        byte[] message = new byte[2];
                        message[0] = (byte)Def.PROTOCOL.USE_ITEM;
                        message[1] = (byte)_itemType;

                        Adapter.Instance.send(MESSAGE.DATA, message);
                    }
                }
                else {
                    showPurchasePopup();
                }
            } break;
            case Def.ITEM_TYPE.GHOST_BALL: {
                if(PlayerInfo.Instance.Item_GhostBall > 0) {
                    SoundManager.PlaySound(_soundUseItem);

                    Game.Instance.item_ghostBall(true);
                    count = --PlayerInfo.Instance.Item_GhostBall;
                    _button.interactable = false;
                    
                    if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
                        byte[] message = new byte[2];
                        message[0] = (byte)Def.PROTOCOL.USE_ITEM;
                        message[1] = (byte)_itemType;

                        Adapter.Instance.send(MESSAGE.DATA, message);
                    }
                }
                else {
                    showPurchasePopup();
                }
            } break;
        }
        // Redraws with the count after use. For example, 3 pins used once gives 2; a count of 0
        // shows the price.
        setCount(count);
    }

    private void showPurchasePopup() {
        _itemPurchase.gameObject.SetActive(true);
        // The popup receives this box's item type and its inspector-set diamond price, and takes
        // over the purchase from here.
        _itemPurchase.setPurchaseType(_itemType, _price);
    }

    private void setCount(int count) {
        // A positive count shows the number with the "use" button sprite. Zero or a negative count
        // shows the diamond price with the diamond button sprite.
        if(count > 0) {
            _count.text = count.ToString();
            _priceIcon.enabled = false;
            _priceBtn.sprite = _spriteBtnUse;
        }
        else {
            // The text is first set to "100" only so that preferredWidth measures a fixed
            // three-digit width. The icon is therefore placed the same way whatever the real
            // price, which replaces the text right after.
            _count.text         = 100.ToString();
            _priceIcon.enabled  = true;
            Vector2 pos         = _priceIcon.rectTransform.anchoredPosition;
            // Puts the icon's right edge at half the measured text width to the left of the
            // anchor. For example, a text width of 40 and an icon width of 30 give x = -20 - 15 =
            // -35.
            pos.x               = -_count.preferredWidth * 0.5f - _priceIcon.rectTransform.rect.width * 0.5f;
            
            _priceIcon.rectTransform.anchoredPosition = pos;
            _count.text = string.Format("{0}", _price);
            _priceBtn.sprite     = _spriteBtnDiamond;
            _priceIcon.sprite    = _spriteDiamond;
        }

        // Only in multiplayer, a box with no stock that the player cannot afford is greyed out.
        // Having exactly the price is enough to keep it active.
        if(GameManager.Instance.gameMode == GameManager.GameModeType.MULTI) {
            if(count <= 0 && _price > PlayerInfo.Instance.Diamond) {
                _button.interactable = false;
                _imgIcon.sprite = _sprIconOff;
            }
            else {
                // Re-enables the button only when it was greyed out for lack of diamonds, so a
                // button locked after use stays locked.
                if(_imgIcon.sprite == _sprIconOff) {
                    _button.interactable = true;
                }
                _imgIcon.sprite = _sprIconOn;
            }
        }
    }

    public void reset() {
        // Unlocks the button after a use has locked it.
        _button.interactable = true;
    }

    public void setHintButton(bool isEnable) {
        _imgHint.sprite = isEnable ? _sprHintOn : _sprHintOff;
    }

    public void showDiscription() {
        SoundManager.PlaySound(_soundButton);
        // Lights the hint before opening the popup. The popup calls setHintButton(false) when it
        // closes or when another box replaces it.
        setHintButton(true);
        _itemDescription.gameObject.SetActive(true);
        _itemDescription.setItemDescription(_descriptionId, setHintButton);
    }

    public void disableItemButton() {
        _button.interactable = false;
    }

    public void changedDiamond(int diamond) {
        refreshButton();
    }
}
