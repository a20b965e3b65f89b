/*
 * Rebuilds a history list of up to ten rows from All_data's Uco_ lists, one row per entry, added
 * 0.05 s apart after a 0.3 s delay in unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class History : MonoBehaviour
{
    public GameObject Prefab_History;
    public GameObject Content_Place;
    public Text t_s;
    public Text t_e;
    public Text r_t;
    public Text a_t;


    public void create()
    {
       
        foreach (Transform child in Content_Place.transform) GameObject.Destroy(child.gameObject);
        // Stopping the previous build before starting another keeps two coroutines from adding
        // rows to the same container.
        StopAllCoroutines();
        StartCoroutine(create_History());

    }//public void create

    IEnumerator create_History()
    {
        yield return new WaitForSecondsRealtime(0.3f);
        // Uco_id sets the row count. The start time, end time, rank and participant lists are read
        // at the same index, so each must be at least that long for the rows shown.
        int count = FindObjectOfType<All_data>().Uco_id.Count;
        for (int i = 0; i < 10 && i < count; i++)
        {
            //prefab
            GameObject Prefab_Check = Instantiate(Prefab_History, Content_Place.transform.position, Quaternion.identity);
            Prefab_Check.transform.SetParent(Content_Place.transform, false);


            Prefab_Check.transform.Find("TimeS_Text").GetComponent<Text>().text = FindObjectOfType<All_data>().Uco_start_time[i];
            Prefab_Check.transform.Find("TimeE_Text").GetComponent<Text>().text = FindObjectOfType<All_data>().Uco_end_time[i];
            Prefab_Check.transform.Find("Rank_Text").GetComponent<Text>().text = FindObjectOfType<All_data>().Uco_rank[i];
            // Counts the entries equal to this row's participant value, so values 5, 8, 5 give 2
            // for the first row.
            int y = FindObjectOfType<All_data>().Uco_number_of_participants.Where(x => x.Equals(FindObjectOfType<All_data>().Uco_number_of_participants[i])).Count();
            Prefab_Check.transform.Find("All_Text").GetComponent<Text>().text = y.ToString();


            yield return new WaitForSecondsRealtime(0.05f);

            
        }

        
    }//IEnumerator create_History

    
}
