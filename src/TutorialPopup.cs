/*
 * The in-game tutorial: a hint over the lane for the step the player is at (throw, tilt).
 * Tapping it ends the tutorial.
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

	// <튜토리얼 종료>
	public void OnClick()
	{
		Game.Instance.isTutorial = false;
		gameObject.SetActive(false);
	}
	// </튜토리얼 종료>
}
