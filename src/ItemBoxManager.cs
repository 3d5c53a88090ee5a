/*
 * The row of item boxes (one ItemBox per item kind): shown while the player may use an item,
 * their buttons enabled again for each throw and disabled once an item is bought.
 */
using UnityEngine;

public class ItemBoxManager : MonoBehaviour
{
	[SerializeField] private ItemBox[] _itemBoxes;

	// <아이템 박스 노출: 플레이어가 아이템을 쓸 수 있을 때만>
	public void showBoxSelect(bool isShow)
	{
		gameObject.SetActive(isShow && Game.Instance.isItemUseable());
	}
	// </아이템 박스 노출>

	public void reset()
	{
		for (int i = 0; i < _itemBoxes.Length; i++)
		{
			_itemBoxes[i].reset();
		}
	}

	public void disableItemButton(Def.ITEM_TYPE type)
	{
		for (int i = 0; i < _itemBoxes.Length; i++)
		{
			if (_itemBoxes[i]._itemType == type)
			{
				_itemBoxes[i].disableItemButton();
			}
		}
	}
}
