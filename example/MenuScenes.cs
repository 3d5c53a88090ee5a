// Intro, AgreeScene and MainScene.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class MenuScenes
{
	public static void Intro()
	{
		GameObject intro = Make.Go("Intro");
		Make.Add<Initialize>(intro);
		// the topic file comes from this machine: <data folder>/web/firebase_topic_push.json
		Make.Child<JSONLoader>("JSONLoader", intro.transform).strJSONUrl =
			new Uri(Path.Combine(Application.persistentDataPath, "web", "firebase_topic_push.json")).AbsoluteUri;
	}

	public static void Agree()
	{
		GameObject root = Make.Go("AgreeScene");
		AgreeScene agree = Make.Add<AgreeScene>(root);
		// the two tick marks, hidden until ticked
		Image use = Make.Child<Image>("AgreeUseCheck", root.transform);
		Image info = Make.Child<Image>("AgreeInfoCheck", root.transform);
		use.enabled = false;
		info.enabled = false;
		Host.Set(agree, "_imgAgreeUse", use);
		Host.Set(agree, "_imgAgreeInfo", info);

		// the terms, scrolled three paragraphs at a time in a viewport
		RectTransform viewPort = (RectTransform)Make.Go("TermsViewport", root.transform).transform;
		viewPort.sizeDelta = new Vector2(600, 40);
		SBTextAlign terms = Make.Child<SBTextAlign>("Terms", viewPort);
		RectTransform[] labels = new RectTransform[3];
		for (int i = 0; i < labels.Length; ++i)
		{
			labels[i] = Make.Child<Text>("TermsText" + (i + 1), terms.transform).rectTransform;
		}
		Host.Set(terms, "_viewPort", viewPort);
		Host.Set(terms, "_txtLabels", labels);
		Host.Set(terms, "_texts", new string[] {
			"Terms of use\n1. These terms cover the game and its online services.",
			"2. Purchases are made through the store and kept with your account.",
			"3. The game keeps your progress on this device and, when you sign in, in the cloud.",
			"Privacy\n1. The game collects the device's country and language to show its texts.",
			"2. Play statistics are sent without your name to improve the game." });
	}

	public static void MainScene()
	{
		Transform root = Make.Go("MainScene").transform;
		// the menu registers first, so it is the screen shown; the profile waits hidden
		Make.Child<UIMain>("MainMenuUI", root);
		Make.Child<UIProfile>("ProfileUI", root);

		Popups.Popup<UIScreen>("QuitPopup", root);
		Popups.Popup<UIScreen>("SpecialPopup", root);
		Popups.Popup<UIScreen>("SlidePopup", root);
		Popups.Popup<AttendancePopup>("AttendancePopup", root);
		Popups.Common(root);
		MoreSceneBuilder.CrossPopup(root);
		MultiPopups.Betting(root);
	}
}
