/*
 * Keeps the camera at a fixed height at a set z offset from a target, with x and yaw taken from
 * the target's x divided by 30, and stops setting rotation while a shake animation plays.
 */
using UnityEngine;


public class maincamera : MonoBehaviour {

	public Transform target;
	public float distance;

	public bool shake_;
	// Update is called once per frame
	
	void Update () {

		transform.position = new Vector3 (target.transform.position.x /30, 20,target.transform.position.z + distance);
		if (!shake_) {
			transform.rotation = Quaternion.Euler (7, target.transform.position.x/30, 0);
		}
	
	}
    
	public void shake()
    {
        shake_ = true;
        GetComponent<Animator>().SetBool("shake", true);
    }
    public void end_Anim()
    {
        GetComponent<Animator>().SetBool("shake", false);
        shake_ = false;
    }
}
