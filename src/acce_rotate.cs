using UnityEngine;

public class acce_rotate : MonoBehaviour
{
    public float filter = 7f;
    Vector3 accel;
    private void Start()
    {
        accel = Input.acceleration;
    }
    /// <summary>
    /// Lerp with Time.deltaTime moves about deltaTime of the way toward the new reading each frame,
    /// which smooths sensor jitter over roughly a second.
    /// </summary>
    void Update()
    {
        accel = Vector3.Lerp(accel, Input.acceleration, Time.deltaTime);
        // Euler takes degrees, so filter 7 with accel.x 0.5 gives a tilt of 3.5 degrees around Z.
        this.transform.rotation = Quaternion.Euler(0f, 0f, accel.x * filter);
    }
}
