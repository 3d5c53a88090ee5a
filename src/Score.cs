/*
 * Plain per-frame score record holding pin count, frame, round and bonus score.
 */
using UnityEngine;

public class Score
{
    public Score()
    {
    }

    public int pinCount
    {
        get;set;
    }

    public int frame
    {
        get; set;
    }

    public int round
    {
        get; set;
    }

    public int bonusScore
    {
        get; set;
    }
}
