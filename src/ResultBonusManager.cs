/*
 * Bonus-stage result panel. When enabled, it deletes temp_stage.dat if present and records the
 * current level as clearBonusLevel. It credits one diamond per ten bonus pins, then counts the pin
 * total and the diamond figure up from zero on screen.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ResultBonusManager : MonoBehaviour
{
[SerializeField]
private Text _numX00;
[SerializeField]
private Text _num0X0;
[SerializeField]
private Text _num00X;
[SerializeField]
private Text _diamondCount;
[SerializeField]
private GameObject _btnShare;
private float TOTAL_TIME = 1.5f;

void OnEnable()
{
    string path = string.Format("{0}{1}", Application.persistentDataPath, "/temp_stage.dat");
    if(File.Exists(path))
    {
        File.Delete(path);
    }   

    PlayerInfo.Instance.clearBonusLevel = PlayerInfo.Instance.level;

    _numX00.text = "0";
    _num0X0.text = "0";
    _num00X.text = "0";
    _diamondCount.text = "0";

    int pinCount = Game.Instance.getBonusTotalPin();

    // Integer division drops the remainder: 57 pins gives 5 diamonds. The diamonds are credited at
    // once; the count-up only displays them.
    PlayerInfo.Instance.Diamond = PlayerInfo.Instance.Diamond + pinCount / 10;
    StartCoroutine(countOn(pinCount));                  
}               

/// <summary>
/// After a 1 s pause, ramps the shown value from 0 to targetNum over TOTAL_TIME. percent is
/// clamped, so the last frame shows targetNum exactly, e.g. 57 as digits 0, 5, 7 with 5 diamonds.
/// </summary>
IEnumerator countOn(int targetNum)
{
    yield return new WaitForSeconds(1f);

    int shownPins = 0;
    float time = 0f;
    float percent = 0f;

    while (true)
    {
        time += Time.deltaTime;
        percent = time / TOTAL_TIME;
        if (percent > 1)
        {
            percent = 1;
        }
        shownPins = (int)Mathf.Lerp(0, targetNum, percent);

        _numX00.text = string.Format("{0:0}", shownPins / 100);
        _num0X0.text = string.Format("{0:0}", (shownPins % 100) / 10);
        _num00X.text = string.Format("{0:0}", shownPins % 10);
        _diamondCount.text = string.Format("{0:0}", shownPins / 10);

        if (time >= TOTAL_TIME)
        {
            break;
        }
        yield return null;
    }   
}
}
