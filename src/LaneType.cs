/*
 * The lanes, one for each room, then the bonus lane. The value is the index into MapTools' lane
 * list.
 */
public enum LaneType
{
	Lane_1 = 0,
	Lane_2,
	Lane_3,
	Lane_4,
	Lane_5,
	Lane_Bonus1
}
