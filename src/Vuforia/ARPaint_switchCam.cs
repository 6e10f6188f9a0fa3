/*
 * Each call plays a sound and moves the Vuforia camera to the opposite direction from the last
 * call, then repositions freeze_cam to suit that direction. The device must be stopped and
 * deinitialised before Init can take a new direction, and it has to be started again afterwards.
 * cam_front starts false, so the first call selects the front camera.
 */
using UnityEngine;

namespace Vuforia
{
    public class ARPaint_switchCam : MonoBehaviour
    {
        public GameObject game_home;
        public AudioSource audio_p;//切换视角的音效

        public void switch_camera()
        {
            audio_p.Play();
            if (cam_front)
            {
                CameraDevice.Instance.Stop();
                CameraDevice.Instance.Deinit();
                CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
                CameraDevice.Instance.Start();

                //FreezeCam perspective for high-Anchor
                freeze_cam.transform.position = new Vector3(0, 30, -30);
                freeze_cam.transform.localRotation = Quaternion.Euler(45, 0, 0);
                cam_front = false;
            }
            else
            {
                CameraDevice.Instance.Stop();
                CameraDevice.Instance.Deinit();
                CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_FRONT);
                CameraDevice.Instance.Start();

                //FreezeCam perspective for high-Anchor
                freeze_cam.transform.position = new Vector3(0, 10, -30);
                freeze_cam.transform.localRotation = Quaternion.Euler(5, 0, 0);
                cam_front = true;
            }
        }

        public Camera freeze_cam;

        /// <summary>
        /// Holds the direction chosen by the last switch; it is false until the first call.
        /// </summary>
        private bool cam_front;
    }
}
