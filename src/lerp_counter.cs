/*
 * Writes a number into the Text of every GameObject that carries a given tag, in a coroutine
 * started by co.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class lerp_counter: MonoBehaviour
{
 private int counter = 0;

 public void co(int num, string tag){
   StartCoroutine(show_text(num, tag));
 }

  IEnumerator show_text(int Number, string tagname)
    {

      // For zero, the labels get "0" here and then the same value again from the loop below.
      if(Number == 0)
       {
       GameObject[] Second = GameObject.FindGameObjectsWithTag(tagname);
       foreach (var Tex in Second)
       {
       Tex.GetComponent<Text>().text = "0";
       }
      }

       GameObject[] Second2 = GameObject.FindGameObjectsWithTag(tagname);
       foreach (var Tex in Second2)
       {
       Tex.GetComponent<Text>().text = Number.ToString();
       }


       // The wait comes after every label is set, so the change shows at once.
       yield return new WaitForSeconds(.1f);
    }


}
