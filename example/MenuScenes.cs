// Owner: helper UI. Intro, AgreeScene and MainScene.
using UnityEngine;
using UnityEngine.UI;

public static class MenuScenes
{
	public static void Intro()
	{
		Build.Add<Initialize>(Build.Go("Intro"));
	}

	public static void Agree()
	{
		GameObject root = Build.Go("AgreeScene");
		AgreeScene agree = Build.Add<AgreeScene>(root);
		// the two tick marks, hidden until ticked
		Image use = Build.Child<Image>("AgreeUseCheck", root.transform);
		Image info = Build.Child<Image>("AgreeInfoCheck", root.transform);
		use.enabled = false;
		info.enabled = false;
		Host.Set(agree, "_imgAgreeUse", use);
		Host.Set(agree, "_imgAgreeInfo", info);
	}

	public static void MainScene()
	{
		Transform root = Build.Go("MainScene").transform;
		// the menu registers first, so it is the screen shown; the profile waits hidden
		Build.Child<UIMain>("MainMenuUI", root);
		Build.Child<UIProfile>("ProfileUI", root);

		Popups.Popup<UIScreen>("QuitPopup", root);
		Popups.Popup<UIScreen>("SpecialPopup", root);
		Popups.Popup<UIScreen>("SlidePopup", root);
		Popups.Popup<AttendancePopup>("AttendancePopup", root);
		Popups.Common(root);
		MoreSceneBuilder.CrossPopup(root);
		MultiPopups.Betting(root);
	}
}
