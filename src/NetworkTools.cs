/*
 * Tests connectivity by fetching a fixed page in a coroutine; HasInternet stays false until a
 * request finishes, and any request error sets it false.
 */
using UnityEngine;
using System.Collections;

public class NetworkTools
{
	private static string url = 
	     "http://google.com";
	
	private static string HtmlText = string.Empty;
		
	private static bool hasInternet = false;
	
	public static bool HasInternet{
		get{ return hasInternet; }
	}	
	
	public static IEnumerator CheckInternet()
	{
		WWW www = new WWW(url);
		yield return www;
		
		if (www.error != null)
		{
			hasInternet = false;
		}
		else
		{
			hasInternet = true;
		}
	}
		
}
