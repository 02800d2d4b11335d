using UnityEngine;

public class BallScript : MonoBehaviour
{
    public int score;
    public bool isGaming;
    Vector3 startPosition;

    void Start()
    {
        startPosition = transform.position;
    }

    // Puts the ball back where the scene placed it.
    public void resetBall()
    {
        transform.position = startPosition;
    }
}
