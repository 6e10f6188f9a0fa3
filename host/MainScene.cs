// The main scene ("Vuforia-3-Main"), as Unity's scene holds it: the objects the code names, the references that
// must be the same object, and the few values the code reads from the scene. Everything else the scene would set
// comes from the placeholder rule. The pages lie on the table at the origin; the AR camera looks down on them
// from the height at which a page held to the camera fills it (square pages, 10 units wide).
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Vuforia;

public static class MainScene
{
    const float PageWidth = 10f;

    public static void Build()
    {
        GameObject uiman = new GameObject("uiman") { tag = "uiman" };
        ARPaint_status st = uiman.AddComponent<ARPaint_status>();
        st.my_version.text = "2.0";   // the settings page's version label, the version LoadingScreen sends
        uiman.AddComponent<VodCosUpload>();
        uiman.AddComponent<ARPaint_tomcat>();   // SoundEffect is the same talk-back with public settings: one of the two
        GameObject common = new GameObject("common_audio");
        common.transform.SetParent(uiman.transform, false);
        common.AddComponent<CommonAudio>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // activated by the code once the app is registered / its server answers
        Scene(st.vod_get, "vod_get", false).AddComponent<VodGalleryController>();
        Scene(st.mob_sdk, "mob_sdk", false).AddComponent<cn.sharesdk.unity3d.ShareSDK>();

        Camera cam = st.ARCam;
        cam.name = "ARCamera";
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, PageWidth / (1.2f * Mathf.Tan(30f * Mathf.Deg2Rad)), 0f);
        cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        cam.gameObject.AddComponent<FrameRateSettings>();
        cam.gameObject.AddComponent<Duijiao>();

        // hidden until the code shows them (the flag object stays off: the release servers)
        foreach (GameObject g in new[] { st.test_server_flag, st.ui_ending, st.helps_plane, st.SuccessPlane_Image,
                 st.WrongPlane_Image, st.for_parents.home_panel, st.for_parents_eye.home_panel, st.for_parents_reg.home_panel,
                 st.menu_bu.hand_ico, st.ScanUI.bu_rec_deny, st.monkey_tree, st.monkey2 })
            g.SetActive(false);
        foreach (GameObject g in st.light_ani.Concat(st.place_ani).Concat(st.prey_ani).Concat(st.ani_fx)) g.SetActive(false);

        Plane(st.uv_plane, null, 1f);
        // the model walks where the screen is touched while no ground shows
        Box(st.place_none_land, "screen_plane", new Vector3(100f, 0.01f, 100f), Vector3.zero);

        string[] names = (string[])typeof(ARPaint_status).GetField("obj_names", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(st);
        for (int i = 1; i < names.Length; i++)
        {
            ARPaint_status.AR_OBJ a = (ARPaint_status.AR_OBJ)typeof(ARPaint_status).GetField(names[i]).GetValue(st);
            GameObject target = Scene(a.image_target, "ImageTarget_" + names[i], true);
            target.transform.localScale = Vector3.one * PageWidth;
            Scene(a.scan_flag, "scan_flag", false).transform.SetParent(target.transform, false);
            Plane(a.scan_plane, target, 0.1f);
            Plane(a.scan_plane_frame, target, 0.1f);
            Plane(a.shot_plane, target, 0.1f);
            target.AddComponent<ImageTargetBehaviour>().TrackableName = names[i];
            target.AddComponent<DefaultTrackableEventHandler>().active_obj = a.scan_flag;

            a.obj_groud.transform.SetParent(st.objs_home.transform, false);
            a.obj_anch.SetParent(st.objs_home.transform, false);
            Scene(a.scan_obj, names[i], false).transform.SetParent(st.objs_home.transform, false);
            // the ground and the model's body answer a touch by name
            Box(a.obj_groud, "Land", new Vector3(1f, 0.01f, 1f), Vector3.zero);
            a.obj_groud.SetActive(false);   // the place shows when the env button asks for it
            if (a.has_prey)                 // the hunt's marks on the ground: centre, edge, the prey's runs left and right
            {
                Mark(a.groud_center_anch, a.obj_groud, 0f, 0f);
                Mark(a.groud_edge_anch, a.obj_groud, 0.5f, 0f);
                for (int k = 0; k < 3; k++)
                {
                    Mark(a.hunt_tmp_p0[k], a.obj_groud, k == 0 ? -0.45f : -0.2f, k == 0 ? 0f : k == 1 ? 0.3f : -0.3f);
                    Mark(a.hunt_tmp_p1[k], a.obj_groud, k == 0 ? 0.45f : 0.2f, k == 0 ? 0f : k == 1 ? 0.3f : -0.3f);
                }
            }
            Box(a.scan_obj, i <= 10 ? "DongWu" : i <= 20 ? "ZhiYe" : "vehicle", Vector3.one * 0.15f, new Vector3(0f, 0.075f, 0f));
        }
    }

    static GameObject Scene(GameObject g, string name, bool active)
    {
        g.name = name;
        g.SetActive(active);
        return g;
    }

    // Unity's built-in plane: a 10 x 10 mesh lying in its x-z plane
    static void Plane(GameObject g, GameObject parent, float scale)
    {
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localScale = new Vector3(scale, 1f, scale);
        g.AddComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, new Vector3(10f, 0f, 10f));
        g.AddComponent<MeshRenderer>();
        g.SetActive(false);
    }

    static void Mark(Transform t, GameObject ground, float x, float z)
    {
        t.SetParent(ground.transform, false);
        t.localPosition = new Vector3(x, 0f, z);
    }

    static void Box(GameObject parent, string name, Vector3 size, Vector3 center)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
    }
}
