/*
 * The host's scene table: when SceneManager loads a scene, builds that scene's objects as the
 * Unity scene file would hold them. No scene files: each builder makes only what the game's code
 * looks up or is wired to.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	public const string INTRO = "Intro";

	public static void Install()
	{
		SceneManager.sceneLoaded -= onLoaded;
		SceneManager.sceneLoaded += onLoaded;
	}

	private static void onLoaded(Scene scene, LoadSceneMode mode)
	{
		using (Host.Building())
		{
			switch (scene.name)
			{
				case INTRO: MenuScenes.Intro(); break;
				case "AgreeScene": MenuScenes.Agree(); break;
				case "MainScene": MenuScenes.MainScene(); break;
				case "MoreScene": MoreSceneBuilder.Build(); break;
				case "StageScene": StageSceneBuilder.Build(); break;
				case "GameScene": GameSceneBuilder.Build(false); break;
				case "BonusScene": GameSceneBuilder.Build(true); break;
			}
		}
	}
}
