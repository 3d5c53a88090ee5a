/*
 * Plans the opponent's throw as three points along the lane at depths 0, 50 and 100. It aims at
 * the head pin on the first throw, and on later throws at the standing pin with the highest value.
 * Randomness in the start position and in both later points varies each throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class Computer : MonoBehaviour
{
    private const float first_distance = 50f;
    private const float second_distance = 100f;

    [SerializeField]
    private Pin[] _pins = new Pin[10];

    /// <summary>
    /// Ties keep the earlier index, and if no active pin has a value above zero the result is 0.
    /// </summary>
    public int getTargetIndex()
    {
        int result = 0;

        float maxValue = 0.0f;
        float value = 0.0f;
        for (int i = 0; i < _pins.Length; ++i)
        {
            if (!_pins[i].gameObject.activeSelf)
                continue;

            value = _pins[i].getValue();
            if (maxValue < value)
            {
                result = i;
                maxValue = value;
            }
        }

        return result;
    }

    public List<Vector3> getLine(bool isFirst, float positionY)
    {
        Vector3 targetPos = Vector3.zero;
        Vector3 ballPos = Vector3.zero;

        if (isFirst)
        {
            targetPos = _pins[0].transform.position;
            ballPos = getBallPosition(true, targetPos.x);
        }
        else
        {
            int targetIndex = getTargetIndex();
            targetPos = _pins[targetIndex].transform.position;
            ballPos = getBallPosition(false, targetPos.x);
        }
        // The ratio scales the line from ball to target, so secondEndX equals the target x and
        // firstEndX is the midpoint; for example, a ball at x 1 and a target at x 5 give 5 and 3.
        float diffX = targetPos.x - ballPos.x;
        float ratio = second_distance / diffX;

        float secondEndX = second_distance / ratio + ballPos.x;

        float firstEndX = first_distance / ratio + ballPos.x;

        float firstStartX = 0f;
        if(ballPos.x < firstEndX)
        {
            // The depth-50 point is picked at random between the ball and that midpoint.
            firstStartX = UnityEngine.Random.Range(ballPos.x, firstEndX);
        }
        else
        {
            firstStartX = UnityEngine.Random.Range(firstEndX, ballPos.x);
        }

        diffX = firstStartX - ballPos.x;
        ratio = first_distance / diffX;
        // This extends the line through the chosen depth-50 point out to depth 100, which works
        // out to ball x plus twice the offset; a first point at 2 gives 3.
        float secondStartX = second_distance / ratio + ballPos.x;

        float secondEnd = 0f;

        // The final x lies between that extension and the target x, so in the example it falls
        // between 3 and 5.
        if (secondStartX < secondEndX)
            secondEnd = UnityEngine.Random.Range(secondStartX, secondEndX);
        else
            secondEnd = UnityEngine.Random.Range(secondEndX, secondStartX);

        List<Vector3> result = new List<Vector3>();
        result.Add(new Vector3(ballPos.x, positionY, 0f));
        result.Add(new Vector3(firstStartX, positionY, first_distance));
        result.Add(new Vector3(secondEnd, positionY, second_distance));
        return result;
    }

    private Vector3 getBallPosition(bool isFirst, float targetX)
    {
        float positionX = 0f;
        // The first throw starts anywhere within 2 of center, while later throws start on the same
        // side as the target.
        if (isFirst)
        {
            positionX = Random.Range(-2f, 2f);
        }
        else
        {
            if (targetX < 0)
                positionX = Random.Range(-2f, 0f);
            else
                positionX = Random.Range(0f, 2f);
        }

        return new Vector3(positionX, 0.5f, 0f);
    }

}
