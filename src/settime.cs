using UnityEngine;

public class settime : MonoBehaviour
{
    /// <summary>
    /// Removes the waiting-time panel once the online match starts.
    /// </summary>
    public void des()
    {
        Destroy(gameObject);
    }
}
