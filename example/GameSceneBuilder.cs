// Owner: helper GAME. GameScene and BonusScene, ContinuePopup, GameOverPopup with result managers.
public static class GameSceneBuilder
{
	public static void Build(bool bonus) { }

	// The example's `throw` command; returns what to print.
	public static string Throw(string[] args) { return ""; }
}
