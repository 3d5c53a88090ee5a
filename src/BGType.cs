/*
 * The rooms a lane stands in: five rooms, then the bonus room. The value is the index into
 * MapTools' background list.
 */
public enum BGType
{
	BG_1 = 0,
	BG_2,
	BG_3,
	BG_4,
	BG_5,
	BG_Bonus1
}
