using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the player's save data from the game server: a GET to the same gamedata url the exporter
/// posts to, with the same token header, whose answer is the SaveDataJson the server keeps for
/// that token.
/// </summary>
public class SaveDataJsonImporter
{
	string url = "";
	string token = "";

	System.Action<WWW, SaveDataJson> success = null;
	System.Action<WWW> failure = null;

	/// <summary>
	/// A plain holder for the coroutine, started by the caller's StartCoroutine.
	/// </summary>
	public SaveDataJsonImporter(string _url, string _token, System.Action<WWW, SaveDataJson> _success = null, System.Action<WWW> _failure = null)
	{
		url = _url;
		token = _token;
		success = _success;
		failure = _failure;
	}

	public IEnumerator Import()
	{
		Dictionary<string,string> headers = new Dictionary<string, string>();
		headers.Add("X-PMANG-TOKEN", token);

		// Without a body WWW sends a GET.
		WWW www = new WWW(url, null, headers);

		yield return www;
		if(www.error == null)
		{
			SaveDataJson data = JsonUtility.FromJson<SaveDataJson>(www.text);

			if(success != null)
			{
				success(www, data);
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
