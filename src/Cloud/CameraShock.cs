using UnityEngine;
using Valmevia;

namespace Cloud
{
    public class CameraShock : MonoSingleton<CameraShock>
    {
        bool isShocking = false;
        private Camera camera;
        private float time;
        float lastTime = 0.1f;

        Vector3 initPosition;
        Vector3 deltaPos = Vector3.zero;


        /// <summary>
        /// Restarts the shake timer; the start position is stored only when no shake is running, so
        /// Update can return the camera to its rest position when it ends.
        /// </summary>
        public void shock()
        {
            camera = Camera.main;
           
            time = Time.time;
            if (!isShocking)
                initPosition = camera.transform.localPosition;
            isShocking = true;
        }


        private void Update()
        {
            if (isShocking)
            {
                // The shake lasts lastTime seconds, 0.1 by default.
                if (time + lastTime > Time.time)
                {
                    // Adding back last frame's offset before subtracting a new one keeps the drift
                    // off the base position; each offset is under 1/6 unit.
                    camera.transform.localPosition += deltaPos;
                    deltaPos = Random.insideUnitSphere / 6;
                    camera.transform.localPosition -= deltaPos;
                }
                else
                {
                    isShocking = false;
                    // Snapping back to the saved position removes any offset that is still
                    // applied.
                    camera.transform.localPosition = initPosition;
                }

            }
        }


    }
}
