/*
 * Static helpers for wrapping a value into a range, short and comma-grouped number text, loading
 * an image file into a UI sprite, and easing curves. The two unit formatters share one pattern: an
 * ordered threshold table is scanned from the largest unit down, and the first entry the number
 * reaches decides the divisor and suffix. getLongNumberUnit hands its truncated quotient to
 * getCommaNum for digit grouping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class Utils : MonoBehaviour
{
    /// <summary>
    /// A table entry where _number is the threshold that selects the entry and _divideNumber is
    /// what the value is divided by; the two-argument constructor makes them equal.
    /// </summary>
    private struct NumberUnit
    {
        public long _number;
        public long _divideNumber;
        public string _unit;

        public NumberUnit(long number, string unit)
        {
            _number = number;
            _divideNumber = _number;
            _unit = unit;
        }

        public NumberUnit(long number, long divideNumber, string unit)
        {
            _number = number;
            _divideNumber = divideNumber;
            _unit = unit;
        }
    }

    /// <summary>
    /// Wraps num into [min, max) by repeatedly shifting it by the span; for example min 0, max 360,
    /// num 370 gives 10, and num -30 gives 330.
    /// </summary>
    public static float WRAP_NUM(float min, float max, float num)
    {
        while (num >= max)
        {
            num -= (max - min);
        }
        while (num < min)
        {
            num += (max - min);
        }

        return num;
    }

    /// <summary>
    /// Returns a compact form with up to two decimals; for example 1234567 matches the M entry and
    /// gives 1.23M, while 999 falls through to the zero entry and stays 999.
    /// </summary>
    public static string getNumberUnit(long number)
    {
        string unitString = null;
        List<NumberUnit> units = new List<NumberUnit>();
        units.Add(new NumberUnit(1000000000L, "B"));
        units.Add(new NumberUnit(1000000L, "M"));
        units.Add(new NumberUnit(1000L, "K"));
        // The zero threshold catches every non-negative number below 1000 and prints it undivided.
        units.Add(new NumberUnit(0L, string.Empty));
        for (int i = 0; i < units.Count; ++i)
        {
            if (number >= units[i]._number)
            {
                float resultNumber = 0;
                if (units[i]._number > 0)
                {
                    resultNumber = (float)number / units[i]._divideNumber;
                }
                else
                {
                    resultNumber = number;
                }

                unitString = string.Format("{0:0.##}{1}", resultNumber, units[i]._unit);

                break;
            }
        }

        // A negative number reaches no threshold, so unitString stays null and the plain digits
        // are returned.
        if (string.IsNullOrEmpty(unitString))
            unitString = number.ToString();

        return unitString;
    }

    /// <summary>
    /// Thresholds are set above the divisors, so a unit is used only once at least 100,000 of it is
    /// reached and the output stays whole; for example 123456789012 divided by 1000000 gives
    /// 123,456M.
    /// </summary>
    public static string getLongNumberUnit(long number)
    {
        string result = string.Empty;

        List<NumberUnit> units = new List<NumberUnit>();
        units.Add(new NumberUnit(100000000000000L, 1000000000L, "B"));
        units.Add(new NumberUnit(100000000000L, 1000000L, "M"));
        units.Add(new NumberUnit(1000000000L, 1000L, "K"));
        units.Add(new NumberUnit(0L, string.Empty));
        for (int i = 0; i < units.Count; ++i)
        {
            if (number >= units[i]._number)
            {
                long resultNumber = 0;
                if (units[i]._number > 0)
                {
                    // Integer division drops the remainder, so 1999999999 becomes 1,999,999K.
                    resultNumber = number / units[i]._divideNumber;
                }
                else
                {
                    resultNumber = number;
                }

                result = string.Format("{0}{1}", getCommaNum(resultNumber), units[i]._unit);

                break;
            }
        }

        // A negative number reaches no entry and returns an empty string.
        return result;
    }

    /// <summary>
    /// Scans positions from the end of the digit string and inserts a comma before every third
    /// digit; for 1234567, commas go in at index 4 and then at index 1, which gives 1,234,567.
    /// </summary>
    public static string getCommaNum(long number)
    {
        string result = number.ToString();
        int digitCount = 0;
        for (int i = result.Length; i > 0; --i)
        {
            if (digitCount > 0 && digitCount % 3 == 0)
                result = result.Insert(i, ",");

            ++digitCount;
        }

        return result;
    }

    /// <summary>
    /// Returns false when the file is missing, empty or cannot be decoded, and in those cases
    /// leaves the image's sprite unchanged.
    /// </summary>
    public static bool loadTextureFromFile(ref Image image, string path)
    {
        Texture2D texture = null;
        if (System.IO.File.Exists(path))
        {
            byte[] data = System.IO.File.ReadAllBytes(path);
            if (data.Length > 0)
            {
                // The 2x2 size is a placeholder, because LoadImage resizes the texture to match
                // the decoded image.
                texture = new Texture2D(2, 2);
                if (!texture.LoadImage(data))
                    return false;

                texture.filterMode = FilterMode.Bilinear;
                // The sprite covers the whole texture and its pivot is at the center.
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                return true;
            }
        }

        return false;
    }

    //그래픽 처리를 위한 easing 함수
    public static float EaseIn(float percent)
    {
        if (percent < 0) return 0;
        else if (percent > 1) return 1;

        // A quadratic ramp, so 0.5 maps to 0.25.
        return percent * percent;
    }

    public static float EaseOut(float percent)
    {
        if (percent < 0) return 0;
        else if (percent > 1) return 1;

        // The mirror of EaseIn, so 0.5 maps to 0.75.
        return percent * (2 - percent);
    }

    public static float EaseInOut(float percent)
    {
        // It is quadratic in each half and both halves give 0.5 at the midpoint; 0.25 maps to
        // 0.125 and 0.75 maps to 0.875. Unlike the other two curves, it does not clamp its input.
        return (percent < 0.5f) ? 2 * percent * percent : -1 + (4 - 2 * percent) * percent;
    }
}
