/*
 * Downloads an image into persistentDataPath under the last segment of its URL, rejecting names
 * that are empty, dot names, contain a path part or have invalid characters; a zero-size response
 * writes nothing.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ImageLoader : MonoBehaviour 
{
	public ImageLoader()
	{
	}

	
	#region Image Process

		/// <summary>
		/// Needs an active MonoBehaviour to run the coroutine.
		/// </summary>
		public	void	Start_ImageLoad(string strUrl)
        {
        	StartCoroutine(LoadImage(strUrl));
        }
		
		public static string getCacheFilePath(string url)
		{
			string name = url.Substring(url.LastIndexOf('/') + 1);
			if(name.Length == 0 || name == "." || name == ".." || name != Path.GetFileName(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				return null;
			return Application.persistentDataPath + "/" + name;
		}

		private IEnumerator LoadImage(string url)
		{
			string str_fullpath = getCacheFilePath(url);
			if(str_fullpath == null)
			{
				yield break;
			}

			WWW www = new WWW(url);
			yield return www;
			
			if(www.size == 0)
			{
				StopCoroutine("LoadImage");
				
			}
			else
			{
				byte[] bytes = www.bytes;
			
				File.WriteAllBytes(str_fullpath, bytes);
			}
			
			www.Dispose();

			www = null;
		
			yield return null;
		
		}
		
	
	#endregion
}
