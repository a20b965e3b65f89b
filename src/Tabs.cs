/*
 * Shows one of three pages by setting its scale to 1 and the other two to 0; page index 2 opens on
 * start.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.SceneManagement;


public class Tabs : MonoBehaviour
{
	public Transform[] Pages;

    public Button tab3;

    void Start()
	{
		Open_Pages(2);
	}

    public void default_select()
    {
        tab3.Select();
    }

	public void Open_Pages(int num)
	{
		//Hide all Page
		Pages[0].localScale = new Vector3(0, 0, 0);
		Pages[1].localScale = new Vector3(0, 0, 0);
		Pages[2].localScale = new Vector3(0, 0, 0);


		// All pages are hidden before this, so a num outside 0–2 leaves all three hidden. Pages
		// must hold at least three entries.
		switch (num)
		{
			case 0:
				Pages[0].localScale = new Vector3(1, 1, 1);
				break;
			case 1:
				Pages[1].localScale = new Vector3(1, 1, 1);
				break;
			case 2:
				Pages[2].localScale = new Vector3(1, 1, 1);
				break;
		}
	}

}
