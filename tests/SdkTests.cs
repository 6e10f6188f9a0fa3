// The outside SDKs' parts of the app (tracker events, camera switch, frame rate, touch gestures)
// through the app's own classes, on the stand-ins.
using UnityEngine;
using Vuforia;
using Xunit;

public class SdkTests : EngineTest
{
    static Camera ArCamera()
    {
        GameObject go = new GameObject("ARCamera") { tag = "MainCamera" };
        return go.AddComponent<Camera>();
    }

    [Fact]
    public void TrackableHandlerShowsItsObjectWhileThePageIsInView()
    {
        Camera cam = ArCamera();
        GameObject target = new GameObject("car");
        target.AddComponent<ImageTargetBehaviour>();
        DefaultTrackableEventHandler handler = target.AddComponent<DefaultTrackableEventHandler>();
        handler.active_obj.SetActive(false);
        Engine.Frames(2);

        TrackerStandIn.Show("car");
        Engine.Frame();
        Assert.True(handler.active_obj.activeSelf);
        Vector3 onScreen = cam.WorldToScreenPoint(target.transform.position);
        Assert.InRange(onScreen.x, 630f, 650f);
        Assert.InRange(onScreen.y, 350f, 370f);
        Assert.True(onScreen.z > 0f);

        TrackerStandIn.Hide("car");
        Engine.Frame();
        Assert.False(handler.active_obj.activeSelf);
    }

    [Fact]
    public void SwitchCamTogglesFrontAndBackAndMovesFreezeCam()
    {
        ARPaint_switchCam sw = new GameObject("switch").AddComponent<ARPaint_switchCam>();
        Engine.Frame();

        sw.switch_camera();
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        Assert.Equal(new Vector3(0, 10, -30), sw.freeze_cam.transform.position);
        Assert.Equal(5f, sw.freeze_cam.transform.localRotation.eulerAngles.x, 3);

        sw.switch_camera();
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        Assert.Equal(new Vector3(0, 30, -30), sw.freeze_cam.transform.position);
        Assert.Equal(45f, sw.freeze_cam.transform.localRotation.eulerAngles.x, 3);
    }

    [Fact]
    public void FrameRateSettingsTakesTheRecommendedRateOnceVuforiaStarts()
    {
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        GameObject cam = ArCamera().gameObject;
        cam.AddComponent<FrameRateSettings>();
        Engine.Frame();
        Assert.Equal(-1, Application.targetFrameRate);

        CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
        CameraDevice.Instance.Start();
        Assert.Equal(VuforiaRenderer.Instance.GetRecommendedFps(VuforiaRenderer.FpsHint.NONE), Application.targetFrameRate);
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void DraggedAndPinchedObjectFollowsTheFingers()
    {
        Camera cam = ArCamera();
        GameObject obj = new GameObject("toy");
        obj.transform.position = new Vector3(0, 0, 10);
        obj.AddComponent<easy_move>().theCAM = cam;
        obj.AddComponent<easy_rotateScale>().theCAM = cam;

        Input.SetTouches(new Touch(0, new Vector2(640, 360), TouchPhase.Began));
        Engine.Frame();
        Input.SetTouches(new Touch(0, new Vector2(740, 360), TouchPhase.Moved));
        Engine.Frame();
        Vector3 s = cam.WorldToScreenPoint(obj.transform.position);
        Assert.Equal(740f, s.x, 1);
        Assert.Equal(360f, s.y, 1);

        Input.SetTouches(new Touch(0, new Vector2(700, 360), TouchPhase.Began), new Touch(1, new Vector2(780, 360), TouchPhase.Began));
        Engine.Frame();
        Input.SetTouches(new Touch(0, new Vector2(660, 360), TouchPhase.Moved), new Touch(1, new Vector2(820, 360), TouchPhase.Moved));
        Engine.Frame();
        Assert.Equal(2f, obj.transform.localScale.x, 3);
    }
}
