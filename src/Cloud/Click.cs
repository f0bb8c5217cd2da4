/*
 * Turns taps and left clicks into move commands. A ray is cast from the scene camera through the
 * pointer, and any collider it hits is passed to MainManager.Move. timeHit holds back input until
 * 0.2 s after the last accepted hit. stayTime counts time since the last touch began, so a touch
 * counts as a tap only if it is released within 0.2 s. Update does nothing while camera is null;
 * Start and MainScene both set it by finding the object named Camera.
 */
using Valmevia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cloud
{
    public class Click : MonoBehaviour
    {
        [HideInInspector]
        //  场景摄像头：  FindGameObjectsWithTag 会触发ugui 中的点击事件导致 同时弹出窗口和移动 所以直接绑定摄像头直接找GameObject
        public Camera camera;

        private float timeHit;
        private float stayTime;

        // Use this for initialization
        void Start()
        {
            camera = GameObject.Find("Camera").GetComponent<Camera>();
        }

        IEnumerator FindCamera()
        {
            yield return new WaitForSeconds(0.1f);
            camera = GameObject.Find("Camera").GetComponent<Camera>();
        }

        // Update is called once per frame
        void Update()
        {
            if (camera == null) return;

            timeHit += Time.deltaTime;

            // Within 0.2 s of an accepted hit, all input is ignored and stayTime stops growing;
            // for example, a second tap 0.1 s after a move is dropped.
            if (timeHit > 0.2f)
            {
                stayTime += Time.deltaTime;

                // touch began
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        // A new touch restarts the tap timer, and returning here skips the mouse
                        // check for this frame.
                        stayTime = 0;
                        return;
                    }
                }

                // A touch held 0.2 s or longer, such as a drag, ends without a move on this path.
                if (stayTime < 0.2f)
                {
                    // touch ended
                    if (Input.touchCount > 0)
                    {
                        if (Input.GetTouch(0).phase == TouchPhase.Ended)
                        {
                            // Resetting timeHit starts the 0.2 s lockout again.
                            timeHit = 0;

                            RaycastHit hit;

                            Ray ray = camera.ScreenPointToRay(Input.GetTouch(0).position);
                            bool isCollider = Physics.Raycast(ray, out hit);

                            Debug.Log(isCollider);
                            if (isCollider)
                            {
                                MonoSingleton<MainManager>.Instance.Move(hit);
                            }
                            return;
                        }
                    }
                }

                if (Input.GetMouseButtonDown(0))
                {
                    timeHit = 0;

                    RaycastHit hit;

                    Ray ray = camera.ScreenPointToRay(Input.mousePosition);
                    bool isCollider = Physics.Raycast(ray, out hit);


                    if (isCollider)
                    {
                        MonoSingleton<MainManager>.Instance.Move(hit);
                    }
                }
            }
            
        }




    }

}
