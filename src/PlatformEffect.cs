/*
 * Makes an object bob up and down between its starting local position and a point a random height
 * above it. Each object gets its own random range, speed and starting height.
 */
using UnityEngine;

public class PlatformEffect : MonoBehaviour
{
    private Vector3 top;
    private Vector3 bottom;
    private float floatRange = 0.3f;
    private float floatSpeed = 0.001f;
    bool upward = true;

    // Start is called before the first frame update
    void Start()
    {
        // Each object gets a range in 0.15 to 0.3 and a speed in 0.0005 to 0.001, so platforms
        // drift out of step with each other.
        floatRange = Random.Range(floatRange/2, floatRange);
        floatSpeed = Random.Range(floatSpeed/2, floatSpeed);
        bottom = transform.localPosition;
        top = new Vector3(transform.localPosition.x, transform.localPosition.y + floatRange, transform.localPosition.z);
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + Random.Range(0, floatRange), transform.localPosition.z);
    }

    // Update is called once per frame
    void Update()
    {

        // Speed is per frame, not per second. MoveTowards lands exactly on its target, which is
        // what lets the equality checks below flip the direction.
        if (upward){ transform.localPosition = Vector3.MoveTowards(transform.localPosition, top, floatSpeed); }
        else { transform.localPosition = Vector3.MoveTowards(transform.localPosition, bottom, floatSpeed); }

        if (transform.localPosition == top){ upward = false; }
        if (transform.localPosition == bottom){ upward = true; }
    }
}
