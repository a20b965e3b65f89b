/*
 * f() sets the "heart" bool to false on the Animator of the same GameObject.
 */
using UnityEngine;

public class fals : MonoBehaviour
{
    public void f()
    {
        gameObject.GetComponent<Animator>().SetBool("heart",false);
    }
}
