using UnityEngine;

public class ActRotatorExample : MonoBehaviour
{
    [Range(1, 100)]
    public float speed = 5;

    // Update is called once per frame
    void Update()
    {
        // Turns speed degrees per second about Y, independent of frame rate. At 5, a full turn
        // takes 72 s.
        transform.Rotate(0f, speed * Time.deltaTime, 0f);
    }
}
