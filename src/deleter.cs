/*
 * Follows target along z and destroys every object with one of the listed tags that enters its
 * trigger, clearing spawned tiles, pickups, coins and bombs.
 */
using UnityEngine;

public class deleter : MonoBehaviour
{
    public Transform target;
    public float distance;
    
    bool c_l;
    // Update is called once per frame
    void Update()
    {
        // x and y are pinned to 0, so only z follows target, kept distance units away.
        transform.position = new Vector3(0, 0, target.transform.position.z+distance);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "plan2")
        {
            Destroy(other.gameObject);
        }
        if(other.transform.tag == "mot")
        {
            Destroy(other.gameObject);
        }
        if (other.transform.tag == "gem")
        {
            Destroy(other.gameObject);
        }
        if (other.transform.tag == "Coin")
        {
            Destroy(other.gameObject);
        }
        if (other.transform.tag == "bomb")
        {
            Destroy(other.gameObject);
        }
        if (other.transform.tag == "fail")
        {
            Destroy(other.gameObject);
        }

    }
}
