/*
 * On Start, downloads the JSON at strJSONUrl and saves it as topic_push.json under
 * temporaryCachePath, skipping the write when the response has an error or is empty.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class JSONLoader : MonoBehaviour 
{
	public	string	strJSONUrl = "http://cdn.example/Firebase_Topic_Push/firebase_topic_push.json";


	void Start()
	{
		Push_Start();
	}

    private void Push_Start()
    {
        StartCoroutine(JSON_Download());
    }
    
    private IEnumerator JSON_Download()
    {
        WWW www = new WWW(strJSONUrl); 
        yield return www;

        if( www.size == 0 || www.error != null)
        {
            StopCoroutine("JSON_Download");    
        }
        else
        {
            byte[] bytes = www.bytes;
            File.WriteAllBytes(Application.temporaryCachePath + "/topic_push.json", bytes);
        }
    }

}
