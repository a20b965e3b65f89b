/*
 * Holds rank texts, a lose Animator, an encode_data instance, a string list, a parsed JSON node
 * and an int, but its Start and End methods have empty bodies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using SimpleJSON;
using UnityEngine.UI;

public class Server_Competition : MonoBehaviour
{
    
    public Text Rank_win;
    public Text Rank_lose;
    public Animator lose_player;
    bool check_enabled;
    readonly encode_data Beta = new encode_data();
    [Header("List")]
    readonly List<string> item_list = new List<string>();
    [Header("Json")]
    JSONNode jd;
    int temp;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void End()
    {
        

    }


}
