/*
 * Fetches the server time and the game start time, then counts down the seconds between them. Each
 * frame it shows the whole seconds left and saves them as co_remaining. At zero it sets Game_Mode
 * to online and loads scene2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.SceneManagement;
using UnityEngine.Events;



public class start_server : MonoBehaviour
{
	private JsonData jd;
	private readonly string url = "https://server.example/game-init";

	public Text ddd;

	private string match_server;
	private string Now_server;
	private float result;
	private TimeSpan ts;

    void Start()
	{
		StartCoroutine(WaitForRequest());
	}

	void Update()
	{
		// result stays 0 if the request fails or the game time is already past, so then no
		// countdown and no scene change happen.
		if (result > 0)
		{
			result -= Time.deltaTime;
			// The cast truncates, so 3.7 shows as 3 and the scene switch fires once less than one
			// second remains.
			int time = (int)result;
			ddd.text = time.ToString();
			PlayerPrefs.SetString("co_remaining", time.ToString());

			if(time <= 0)
            {
                PlayerPrefs.SetString("Game_Mode", "online");
                Application.LoadLevel("scene2");
            }

		}
	}

	IEnumerator WaitForRequest()
	{
		WWWForm form = new WWWForm();

		using WWW www = new WWW(url, form);
		yield return www;

		if (www.error == null)
		{
			jd = JsonMapper.ToObject(www.text);

			Now_server = jd["data"]["serverTime"].ToString();
			match_server = jd["data"]["gameTime"].ToString();
			CheckEndTimeServer();
		}
		else
		{
			Debug.Log("WWW Error: " + www.error);
		}
	}

	void CheckEndTimeServer()
	{
		// DateTime.Parse reads both strings in the current culture's format.
		DateTime dt1 = DateTime.Parse(Now_server);
		DateTime dt2 = DateTime.Parse(match_server);

		if (dt2<dt1)
		{
			result = 0;
        }
        else
        {
			ts = dt2 - dt1;

			// The whole TimeSpan counts, days too. For example, 1.02:03:04 gives 93784.
			result = (float)ts.TotalSeconds;
			print(result);
		}
	}
}
