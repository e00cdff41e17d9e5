/*
 * Turns this object about its own up axis at a steady forty degrees per second.
 */
using UnityEngine;

public class trainRotation : MonoBehaviour
{
    float speed;
    // Use this for initialization
    void Start()
    {
        speed = 40f;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.up * speed * Time.deltaTime);
    }
}
