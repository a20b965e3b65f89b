using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class des : MonoBehaviour
{
    public float des_time;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(dest());
    }
    IEnumerator dest()
    {
        // Realtime wait, so the lifetime is unaffected by the rising Time.timeScale.
        yield return new WaitForSecondsRealtime(des_time);
        
        Destroy(this.gameObject);
    }
}
