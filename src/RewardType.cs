/*
 * What a bonus stage's grade pays out, as written in its BMap data.
 */
public enum RewardType
{
	NONE = 0,
	GOLD,
	DIAMOND,
	ITEM
}
