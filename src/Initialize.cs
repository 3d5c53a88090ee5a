/*
 * Startup script that keeps the screen awake, calls PlayerInfo load, sends the in-app init message
 * and logs the intro screen, then after three seconds chooses the next scene.
 */
using UnityEngine;
using System.Collections;

public class Initialize : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        PlayerInfo.Instance.load();

        Adapter.Instance.send(MESSAGE.INAPP_INIT);

        string textLanguage = GameManager.Instance.myLanguage;

        GoogleAnalyticsV4.getInstance().LogScreen("INTRO");

        StartCoroutine(changeScene());
    }

    IEnumerator changeScene()
    {
        yield return new WaitForSeconds(3f);

        // AgreeScene needs agreement unset and isKorLan true; otherwise first-time players or a
        // failed isMoreViewOk check get MainScene, and everyone else gets MoreScene.
        if (!PlayerInfo.Instance.isAgreeInfo && CrossManager.Instance.isKorLan)
        {
            UIManager.Instance.changeScene("AgreeScene");
        }
        else if (!MoreManager.Instance.isMoreViewOk() || PlayerInfo.Instance.isFirstTime)
        {
            UIManager.Instance.changeScene("MainScene");
        }
        else
        {
            UIManager.Instance.changeScene("MoreScene");
        }
    }
}
