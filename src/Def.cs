/*
 * Shared game definitions: the item kinds, the ways to pay, and the first byte of a multiplayer
 * DATA message that Adapter.receiveByteArray dispatches on.
 */
public class Def
{
	public enum ITEM_TYPE
	{
		SIZE_UP = 0,
		NO_GUTTER,
		BONUS_PIN,
		TWIN_BALL,
		GHOST_BALL
	}

	public enum PAY_TYPE
	{
		GOLD = 0,
		DIAMOND,
		INAPP
	}

	public enum PROTOCOL
	{
		MULTI_MESSAGE = 11,
		USE_ITEM = 12
	}
}
