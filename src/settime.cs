using UnityEngine;

public class settime : MonoBehaviour
{
    void Update()
    {
        // While the waiting-time panel is up, the run is held: no tile is spawned and the ball
        // does not move, whatever speed the other scripts' Start set.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Removes the waiting-time panel once the online match starts, and gives the run the game's
    /// speed (as move_ball.Start sets it).
    /// </summary>
    public void des()
    {
        Time.timeScale = 1.2f;
        Destroy(gameObject);
    }
}
