using UnityEngine;

public class CoinCreater : MonoBehaviour
{
    public Transform Coin;
    public float height = 1f;

    /// <summary>
    /// Puts a coin just above the tile that Creater spawned at place, on the ball's path.
    /// </summary>
    public void CreateCoin(Vector3 place)
    {
        Instantiate(Coin, new Vector3(place.x, place.y + height, place.z), Quaternion.identity);
    }
}
