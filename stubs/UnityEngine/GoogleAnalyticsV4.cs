/*
 * Stand-in for Google's Analytics plugin for Unity: getInstance().LogScreen keeps the screen names
 * it is given, in order, instead of sending them.
 */
using System.Collections.Generic;

public class GoogleAnalyticsV4
{
	private static readonly GoogleAnalyticsV4 _instance = new GoogleAnalyticsV4();

	/// <summary>Every screen name logged, in order.</summary>
	public static List<string> Screens { get; } = new List<string>();

	public static GoogleAnalyticsV4 getInstance() { return _instance; }

	public void LogScreen(string title) { Screens.Add(title); }
}
