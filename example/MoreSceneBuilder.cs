// MoreScene and the CrossPopup.
using UnityEngine;
using UnityEngine.UI;

public static class MoreSceneBuilder
{
	// MoreScene: the more-games page with its twelve game buttons, the developer-page button and the
	// start and close buttons (both back to the menu).
	public static void Build()
	{
		GameObject root = Make.Go("MoreScene");
		UIMoregames ui = Make.Add<UIMoregames>(root);

		MoreButton[] buttons = new MoreButton[12];
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = Make.Child<MoreButton>("MoreButton" + i, root.transform);
		}
		Host.Set(ui, "_moreBtns", buttons);

		// the images the page fills are the blanks the stand-in gave; the three buttons sit on them
		button(ui, "_imgMore", 1);
		button(ui, "_imgStart", 2);
		button(ui, "_imgClose", 2);
	}

	// that image of the page carries a MoreButton of that type (1 the developer page, 2 the menu)
	private static void button(UIMoregames ui, string image, int type)
	{
		Host.Set(Make.Add<MoreButton>(Host.Get<Image>(ui, image).gameObject), "_type", type);
	}

	// the inactive "CrossPopup" that UIMain opens on the menu
	public static void CrossPopup(Transform parent)
	{
		Popups.Popup<CrossPopup>("CrossPopup", parent);
	}
}
