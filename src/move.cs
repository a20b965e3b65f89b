using UnityEngine;

public class move : MonoBehaviour
{
    public Transform Target;

    public float distance;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Copies the target's x and z but keeps its own height. Does nothing while Target is
        // unassigned.
        if (Target)
            transform.position = new Vector3(Target.transform.position.x, transform.position.y, Target.transform.position.z);
    }
}
