/*
 * f() sets the "lose" bool to false on the Animator of the same GameObject.
 */
using UnityEngine;

public class falss : MonoBehaviour
{
    public void f()
    {
        gameObject.GetComponent<Animator>().SetBool("lose", false);
    }
}
