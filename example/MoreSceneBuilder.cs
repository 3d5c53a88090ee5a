// Owner: helper WEB. MoreScene and the CrossPopup.
using UnityEngine;

public static class MoreSceneBuilder
{
	public static void Build() { }

	public static void CrossPopup(Transform parent) { }
}
