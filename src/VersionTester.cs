/*
 * Sends a GET request with the app version and OS as query parameters and reports the result
 * through the success or failure callback given to the constructor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VersionTester : MonoBehaviour {
	string url = "";
	System.Action<WWW> success = null;
	System.Action<WWW> failure = null;

	public VersionTester(string _url, System.Action<WWW> _success = null, System.Action<WWW> _failure = null){
		url = _url;
		success = _success;
		failure = _failure;
	}

	public IEnumerator Test(string os, string version)
	{
		// version and os are appended as given, without escaping.
		WWW www = new WWW(url + "?version=" + version + "&os=" + os);

		yield return www;
		if(www.error == null)
		{
			if(success != null)
			{
				success(www);
			}
		}
		else
		{
			if(failure != null)
			{
				failure(www);
			}
		}
	}
}
