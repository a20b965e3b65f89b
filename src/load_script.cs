using UnityEngine;

public class load_script : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns 2 degrees per frame, so the spin speed depends on frame rate.
        this.transform.Rotate(0,0,-2);
    }
}
