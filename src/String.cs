/*
 * Holds the integer ids for the item description texts, one per item kind.
 */
using UnityEngine;

public class String : MonoBehaviour
{
    public const int ITEM_DESC_BALLSIZE = 1001;
    public const int ITEM_DESC_GUTTER = 1002;
    public const int ITEM_DESC_BONUSPIN = 1003;
    public const int ITEM_DESC_TWIN_BALL = 1004;
    public const int ITEM_DESC_GHOST_BALL = 1005;
}
