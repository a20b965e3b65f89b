/*
 * Shows a loading page through the Animator bool Loading_page while named requests are pending.
 * OPEN adds a name and shows the page, and clear_list removes one name after 1.5 seconds and hides
 * the page once none remain.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour
{
    public Animator Loading_page;
    public System.Collections.Generic.List<string> load_list;

   public void OPEN(string Name)
   {
      load_list.Add(Name);
      check_list();
   }

   public void check_list()
   {
    if(load_list.Count > 0)
    {
        Loading_page.SetBool("Loading_page", true);
        // Each OPEN also starts a 5-second fallback that empties the whole list and hides the
        // page, even if names are still pending.
        StartCoroutine(clear_loading());
    }
    
   }

   IEnumerator clear_loading()
   {
       yield return new WaitForSeconds(5F);
           load_list.Clear();
           Loading_page.SetBool("Loading_page", false);
   }

   public void clear_list(string Name)
   {
      StartCoroutine(close_Loading(Name));
   }

   IEnumerator close_Loading(string Name)
   {
       yield return new WaitForSeconds(1.5F);

       // Removes only the first matching entry, so a name opened twice needs two clear_list calls.
       // An unknown name gives -1, which the Contains check ignores.
       int index = load_list.IndexOf(Name);

       if (load_list.Contains(Name)) { 
         load_list.RemoveAt(index);
        }

       if(load_list.Count == 0)
       {
         Loading_page.SetBool("Loading_page", false);
       }
   }
}
