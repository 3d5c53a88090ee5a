/*
 * The power of the ten balls, by ball type (PlayerInfo.equipBall): the force a ball's trigger
 * gives each pin it touches, and the radius of that trigger in a normal game (triggerSize) and
 * on bonus stages and the 100-pin game (bonusTriggerSize). Better balls push harder and reach
 * further.
 */
public class Ball
{
	public float force;
	public float triggerSize;
	public float bonusTriggerSize;

	public Ball( float force, float triggerSize, float bonusTriggerSize )
	{
		this.force = force;
		this.triggerSize = triggerSize;
		this.bonusTriggerSize = bonusTriggerSize;
	}

	public static readonly Ball[] data = new Ball[]
	{
		new Ball( 500f, 0.55f, 1.0f ),
		new Ball( 550f, 0.6f, 1.1f ),
		new Ball( 600f, 0.65f, 1.2f ),
		new Ball( 650f, 0.7f, 1.3f ),
		new Ball( 700f, 0.75f, 1.4f ),
		new Ball( 750f, 0.8f, 1.5f ),
		new Ball( 800f, 0.85f, 1.6f ),
		new Ball( 850f, 0.9f, 1.7f ),
		new Ball( 900f, 0.95f, 1.8f ),
		new Ball( 1000f, 1.0f, 2.0f )
	};
}
