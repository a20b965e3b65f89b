/*
 * Provides a public end method with an empty body, so calling it changes nothing.
 */
using UnityEngine;

public class End_Anim : MonoBehaviour
{
    
    public void end()
    {
       
    }
}
