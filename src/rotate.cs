using UnityEngine;

public class rotate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns 0.4 degrees per frame on local Y, so the speed depends on frame rate.
        transform.Rotate(0, 0.4f, 0f, Space.Self);
    }
}
