/*
 * The in-game tutorial: a hint over the lane for the step the player is at (throw, tilt).
 * It ends when the player taps it or throws the ball.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : MonoBehaviour
{
	public enum TUTORIAL_STEP
	{
		THROW = 0,
		TILT
	}

	[SerializeField] private Text _hintText;

	public void show()
	{
		gameObject.SetActive(true);
		setStep(TUTORIAL_STEP.THROW);
	}

	public void setStep(TUTORIAL_STEP step)
	{
		_hintText.text = step == TUTORIAL_STEP.TILT ? "Tilt the phone to steer the ball" : "Swipe up to throw the ball";
	}

	// <투구하면 튜토리얼 종료>
	void Update()
	{
		if (Game.Instance._ball.ballStatus != MoveBall.BallStatus.STAND_BY)
		{
			close();
		}
	}
	// </투구하면 튜토리얼 종료>

	// <튜토리얼 종료>
	public void close()
	{
		Game.Instance.isTutorial = false;
		gameObject.SetActive(false);
	}
	// </튜토리얼 종료>
}
