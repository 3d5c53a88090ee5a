/*
 * Lazily created singleton that survives scene loads and runs WWW requests as coroutines. Each
 * finished request, failed or not, raises OnHttpResponse with the caller's id for every
 * subscriber, so handlers tell requests apart by id; the WWW is disposed right after they return.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
public class HttpManager : MonoBehaviour
{
    private static HttpManager ms_Instance = null;
    private int _nRequestID;
	
	private static GameObject ms_Container;
	
    public static HttpManager Instance
    {
        get {
				if(ms_Instance == null)
				{
					ms_Container		= new GameObject();
					DontDestroyOnLoad(ms_Container);
					ms_Container.name	= "HttpManager";
					ms_Instance			= ms_Container.AddComponent(typeof(HttpManager)) as HttpManager;
				}
				
				return ms_Instance;
			}
    }
 
    public delegate void HttpResponseDelegate(int nID, WWW www);
    public event HttpResponseDelegate OnHttpResponse;
	
	public void Get(int nID, string strUrl)
	{
		WWW www = new WWW(strUrl);
		
		StartCoroutine(WaitForRequest(nID, www));
	}
	
	public void Post(int nID, string strUrl, IDictionary<string, string> data)
	{
		WWWForm form = new WWWForm();
		
		// Each dictionary pair becomes one form field of the POST body.
		foreach (KeyValuePair<string, string> k in data)
		{
			form.AddField(k.Key, k.Value);	
		}

		WWW www = new WWW(strUrl, form);
		
		StartCoroutine(WaitForRequest(nID, www));
	}
	 
    IEnumerator WaitForRequest(int nID, WWW www)
    {
        yield return www;
 
        if (OnHttpResponse != null)
        {
            OnHttpResponse(nID, www);
        }

		www.Dispose();
    }
}
