/*
 * Popup for buying one in-game item with diamonds. ItemBox calls setPurchaseType to set the icon
 * and price before the popup is shown. OnClick checks the balance and then either sends the player
 * to the diamond purchase popup or deducts the price and applies the item's effect directly
 * through Game, without adding to the player's stored item count. After a purchase the matching
 * item button is disabled through Game and the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPurchase : MonoBehaviour {

    [SerializeField]
    private Image _purchaseIcon;
    [SerializeField]
    private Text _priceText;

    [SerializeField]
    private Sprite _bonusPin;
    [SerializeField]
    private Sprite _ghostBall;
    [SerializeField]
    private Sprite _noGutter;
    [SerializeField]
    private Sprite _twinBall;
    [SerializeField]
    private Sprite _sizeUp;

    [SerializeField]
    private AudioClip _soundButton;

    /// <summary>
    /// Starts as BONUS_PIN, which matches the default icon branch of setPurchaseType.
    /// </summary>
    private Def.ITEM_TYPE  _purchaseItemType = Def.ITEM_TYPE.BONUS_PIN;
    private int             _price;

    public void setPurchaseType(Def.ITEM_TYPE itemtype, int price) {
        _purchaseItemType = itemtype;
        switch(_purchaseItemType) {
            // The default branch covers BONUS_PIN and any item type without its own case.
            default                 : _purchaseIcon.sprite = _bonusPin; break;
            case Def.ITEM_TYPE.GHOST_BALL : _purchaseIcon.sprite = _ghostBall; break;
            case Def.ITEM_TYPE.NO_GUTTER  : _purchaseIcon.sprite = _noGutter; break;
            case Def.ITEM_TYPE.TWIN_BALL  : _purchaseIcon.sprite = _twinBall; break;
            case Def.ITEM_TYPE.SIZE_UP    : _purchaseIcon.sprite = _sizeUp; break;
        }
        // Resizes the icon image to the new sprite's own pixel size, because the item sprites may
        // differ in size.
        _purchaseIcon.SetNativeSize();

        _price              = price;
        _priceText.text     = _price.ToString();
    }

    public void close() {
        SoundManager.PlaySound(_soundButton);
        gameObject.SetActive(false);
    }

    public void OnClick() {
        SoundManager.PlaySound(_soundButton);

        // A price above the balance opens the in-game diamond purchase choice. This popup stays
        // open, since the return skips close. Having exactly the price is enough to buy.
        if(_price > PlayerInfo.Instance.Diamond) {
            UIManager.Instance.showPopup("ChoicePopup", (int)ChoicePopup.CHOICE_POPUP_TYPE.PURCHASE_DIAMOND_INGAME, false);
            return;
        }
        
        // The price is deducted before the effect is applied.
        PlayerInfo.Instance.Diamond -= _price;

        switch(_purchaseItemType) {
            case Def.ITEM_TYPE.SIZE_UP: {
                    Game.Instance.item_SizeUp(true);
                    Game.Instance.disableItemButton(_purchaseItemType);
            } break;
            case Def.ITEM_TYPE.NO_GUTTER: {
                    Game.Instance.item_gutterBlocker(true);
                    Game.Instance.disableItemButton(_purchaseItemType);
            } break;
            case Def.ITEM_TYPE.BONUS_PIN: {         
                    Game.Instance.item_randomBonusPin(true);
                    // A bought bonus pin locks the button only when no further bonus score pin can
                    // be placed. Otherwise the player may buy or use another.
                    if(!Game.Instance.isBonusScorePinAble()) {
                        Game.Instance.disableItemButton(_purchaseItemType);
                    }
            } break;
            case Def.ITEM_TYPE.TWIN_BALL: {
                    Game.Instance.item_twinBall(true);
                    Game.Instance.disableItemButton(_purchaseItemType);
            } break;
            case Def.ITEM_TYPE.GHOST_BALL: {
                    Game.Instance.item_ghostBall(true);
                    Game.Instance.disableItemButton(_purchaseItemType);
            } break;
        }

        close();
    }
}
