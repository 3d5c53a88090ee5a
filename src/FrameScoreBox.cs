/*
 * One frame's box on a score board: the frame number, the marks of its throws (X, /, - or the
 * pin count) and the frame's running total.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameScoreBox : MonoBehaviour
{
	[SerializeField] private Text _frameNumber;
	[SerializeField] private Text _score1;
	[SerializeField] private Text _score2;
	[SerializeField] private Text _score3;
	[SerializeField] private Text _frameScore;

	public void setFrameNumber(int frame)
	{
		_frameNumber.text = frame.ToString();
	}

	// <투구 표시: 문자(X, /) 또는 핀 수>
	public void setScore1(string mark)	{ _score1.text = mark; }
	public void setScore1(int pinCount)	{ _score1.text = getPinText(pinCount); }
	public void setScore2(string mark)	{ _score2.text = mark; }
	public void setScore2(int pinCount)	{ _score2.text = getPinText(pinCount); }
	public void setScore3(string mark)	{ _score3.text = mark; }
	public void setScore3(int pinCount)	{ _score3.text = getPinText(pinCount); }
	// </투구 표시>

	public void setFrameScore(int score)
	{
		_frameScore.text = score.ToString();
	}

	// <핀을 하나도 못 쓰러뜨리면 ->
	private string getPinText(int pinCount)
	{
		return pinCount == 0 ? "-" : pinCount.ToString();
	}
	// </핀을 하나도 못 쓰러뜨리면 ->
}
