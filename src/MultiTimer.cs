/*
 * Counts down a 20-second turn. startCheck launches a coroutine that advances only while _check is
 * true, updates the label each frame, and shows the alert UI from 15 seconds on. At 20 seconds it
 * marks the round as skipped and asks Game to skip it. stopCheck, which also runs on disable,
 * halts the coroutine and hides the alert.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class MultiTimer : MonoBehaviour {

    private const float TURN_TIME = 20f;
    private const float ALERT_TIME = 15f;

    public bool _check = false;
    [SerializeField]
    private GameObject _alertUI;
    [SerializeField]
    private Text _txtTime;

    void OnEnable()
    {
        _txtTime.text = string.Format("{0:0}", TURN_TIME);
    }

    void OnDisable()
    {
        stopCheck();
    }

    public void startCheck()
    {
        _check = true;
        StartCoroutine(checkTime());
    }

    public void stopCheck()
    {
        StopAllCoroutines();
        _check = false;
        _alertUI.SetActive(false);
    }

    private IEnumerator checkTime()
    {
        float time = 0;
        bool timeAlert = false;
        while (true)
        {
            if (_check)
            {
                time += Time.deltaTime;
                _txtTime.text = string.Format("{0:#0}", TURN_TIME - time);
                if (!timeAlert && time >= ALERT_TIME)
                {
                    timeAlert = true;
                    _alertUI.SetActive(true);
                }
            }
            // This test sits outside the _check block, but time only grows while _check is true,
            // so a paused timer never expires.
            if (time >= TURN_TIME)
            {
                GameManager.Instance.isSkipRound = true;
                Game.Instance.skipRound();
                break;
            }
            yield return null;
        }
        _check = false;
    }
}
