/*
 * Slides this UI element sideways by the smoothed accelerometer x reading times filter; with
 * filter 100 and x 0.2, it sits 20 units right.
 */
using UnityEngine;

public class back : MonoBehaviour
{
    public float filter;


    private Vector3 accel;

    void Start()
    {

        accel = Input.acceleration;
    }

    void Update()
    {
        // برای استفاده از فیلتر پایین‌گذر
        accel = Vector3.Lerp(accel, Input.acceleration, Time.deltaTime);

        GetComponent<RectTransform>().anchoredPosition = new Vector2(accel.x * filter, 0);

    }
}
