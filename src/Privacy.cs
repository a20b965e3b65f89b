/*
 * Copies the inspector-authored MyTextArea string into the attached UI Text on Start, and again
 * whenever Read_text is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;
public class Privacy : MonoBehaviour
{
    [TextArea]
    [SerializeField]
    private string MyTextArea;
    private JSONNode js;
    private void Start()
    {
        Read_text();
    }
    public void Read_text()
    {
            GetComponent<Text>().text = MyTextArea;
    }
}
