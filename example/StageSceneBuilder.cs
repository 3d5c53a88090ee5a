// Owner: helper MAP. StageScene (stage map).
public static class StageSceneBuilder
{
	public static void Build() { }
}
