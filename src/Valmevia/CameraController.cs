using UnityEngine;

namespace Valmevia
{ 

public class CameraController:MonoBehaviour
{

        private Vector3 cameraInitPosition;
    	// Update is called once per frame
		void Update () {

            if (Input.touchCount > 0)
            {

                // Only the first touch pans; subtracting the delta makes the view follow the
                // finger, scaled by 0.01 world units per pixel.
                Touch touch1 = Input.touches[0];
                Vector3 pos = new Vector3(touch1.deltaPosition.x * 0.01f, touch1.deltaPosition.y * 0.01f, 0);
                transform.position -= pos;
            }
            else if (Input.GetMouseButton(0))
            {
                // Mouse axes are per-frame deltas, scaled by 0.5 here.
                Vector3 pos = new Vector3(Input.GetAxis("Mouse X") * 0.5f,Input.GetAxis("Mouse Y") * 0.5f,0);
                transform.position -=   pos;
                }
            // Clamping after this frame's drag keeps the camera inside x in [-7, 7] and y in
            // [-15, 15] on every frame shown.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, -7, 7), Mathf.Clamp(transform.position.y, -15, 15), transform.position.z);
        }

    }
}
