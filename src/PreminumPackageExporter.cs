/*
 * Posts a premium package purchase to a server and hands back the server's save data. The
 * constructor stores the endpoint, the token sent as a header, the receipt payload, the purchase
 * token and two callbacks. Export builds the JSON body, posts it through ExportInternal and waits
 * on the request.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PreminumPackageExporter : MonoBehaviour {
	string url = "";
	string token = "";
	string payload = "";
	string paytoken = "";

	System.Action<WWW, SaveDataJson> success = null;
	System.Action<WWW> failure = null;

	public PreminumPackageExporter(string _url, string _token, string _payload, string _paytoken, System.Action<WWW, SaveDataJson> _success = null, System.Action<WWW> _failure = null){

		url = _url;
		token = _token;
		payload = _payload;
		paytoken = _paytoken;
		success = _success;
		failure = _failure;
	}

	WWW ExportInternal(string json)
	{
		Dictionary<string,string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		headers.Add("X-PMANG-TOKEN", token);

		Debug.Log("preminum_package json = " + json);
		byte[] pData = Encoding.UTF8.GetBytes(json);

		// Passing a body makes WWW send a POST with these headers.
		WWW www = new WWW(url, pData, headers);

		return www;
	}

	public IEnumerator Export()
	{
		JSONObject j = new JSONObject (JSONObject.Type.OBJECT);
		j.AddField ("premiumPackageBuy", true);
		j.AddField ("premiumPackageReceipt", payload);
		j.AddField ("premiumPackageToken", paytoken);

		string json = j.Print (false);
		WWW www = ExportInternal(json);

		yield return www;
		// The response is parsed into SaveDataJson only on a null error. Success then receives
		// both the request and that data, while failure receives just the request.
		if(www.error == null)
		{

			//이렇게하면 www.text로 온 json파일을 data에 담을수있음
			SaveDataJson data = JsonUtility.FromJson<SaveDataJson>(www.text);

			if (success != null)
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
