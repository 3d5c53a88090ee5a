/*
 * Each time it is shown, stores today as a day key (year times 366 plus day of year) and adds
 * one diamond.
 */
using UnityEngine;
using System;

public class AttendancePopup : UIScreen {

	void OnEnable() {
		DateTime now		= DateTime.Today;
		int nowToDays	= now.Year * 366 + now.DayOfYear;
		PlayerInfo.Instance.attendanceDay = nowToDays;
		PlayerInfo.Instance.Diamond += 1;
	}
}
