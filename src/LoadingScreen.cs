/*
 * Starts loading the next scene in build order on the first frame while a UI spinner turns, and
 * puts a screen-fitting advert texture on ad_mat, which bak_plane's Image uses. Meanwhile,
 * acc_server posts the stored registration id and a client version to the web service and parses
 * the JSON reply. If the advert version matches the saved one and a cached file exists, it reloads
 * the advert from disk; otherwise it downloads, shows and caches the new one. The QR image is
 * fetched and written to disk only when its version differs from the saved one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using SimpleJSON;
using System;
using System.Collections;
using System.IO;

public class LoadingScreen : MonoBehaviour {

    public Material ad_mat;

    /// <summary>
    /// Resources paths for the two advert images; the screen ratio decides which one is loaded.
    /// </summary>
    [SerializeField] private string img_1609_path;
    [SerializeField] private string img_1809_path;
    [SerializeField] private RawImage mUISpinner;
    /// <summary>
    /// While true, the next Update starts the scene load, then clears the flag so the load starts
    /// only once.
    /// </summary>
    private bool mChangeLevel = true;

    //获取到的最新二维码缓存路径
    private string qr_file;
    //最新广告图片缓存路径
    private string ad_file;

    //使用的库时的更新表
    private const string my_version = "2.0";
    private const string put_version_str = "version";

    //二维码的更新时间和地址
    private string qrcode_url;
    private string qrcode_time;
    //广告图片的更新时间和地址
    private string ad_img_url;
    private string ad_img_time;

    //用来获取注册码请求的Key
    private const string request_str = "check_code";

    //本地记录的二维码更新时间Key
    private const string qrcode_time_save = "QRVERSION";
    //本地记录的广告更新时间Key
    private const string ad_time_save = "ADVERSION";

    //缓存的注册码
    private string reg_id;

    //web服务器的地址
    private string url = "http://ar.service.example/Ar/App/getInfo";

    void Start () {

        // Low priority spends less time per frame on the background load, so the spinner keeps
        // turning.
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        mChangeLevel = true;

        // Cache files live in persistentDataPath, so they survive restarts and can be compared
        // with the saved versions.
        qr_file = Application.persistentDataPath + "/logo2";
        ad_file = Application.persistentDataPath + "/adad";

        //get reg_id
        reg_id = PlayerPrefs.GetString ("REG_ID_SAVE", "0000");

        WWWForm form = new WWWForm ();
        form.AddField (request_str, reg_id);
        form.AddField (put_version_str, my_version);

        StartCoroutine (acc_server (form));

        // Both divisions are integer divisions: 1920x1080 gives 1920/108 = 17, which picks
        // img_1609_path, while 2160x1080 gives 2160/108 = 20, which picks img_1809_path.
        int screen_ratio = Screen.width / (Screen.height / 10);

        if (screen_ratio > 19){
            ad_mat.mainTexture = Resources.Load<Texture2D>(img_1809_path);
        } else {
            ad_mat.mainTexture = Resources.Load<Texture2D>(img_1609_path);
        }

        // The material is shared, so a later texture swap in acc_server shows on this Image with
        // no reassignment.
        bak_plane.GetComponent<CanvasRenderer>().GetComponent<Image>().material = ad_mat;

    }


	void Update () {

        // Rotate the spinner
        mUISpinner.rectTransform.Rotate (Vector3.forward, 90 * Time.deltaTime);


        // In this sample we don't cache the AsyncOperation to spare some LOCs
        if (mChangeLevel) {
            LoadNextSceneAsync ();
            mChangeLevel = false;
        }

        if (Input.GetKeyDown (KeyCode.Escape)) {
            Application.Quit ();
        }
	}

    // Asynchronously load a scene using SceneManager
    void LoadNextSceneAsync () {

        // The next scene in build order must exist in the build settings.
        SceneManager.LoadSceneAsync (SceneManager.GetActiveScene ().buildIndex + 1);
    }

    public GameObject bak_plane;

    //从服务器获取二维码图片
    IEnumerator acc_server(WWWForm form){

        // Stays null on a network or parse failure, which skips every update below.
        JSONNode json_ret = null;

        UnityWebRequest www = UnityWebRequest.Post (url, form);
        yield return www.Send ();

        string rst = null;

        if (www.isError) {
            Debug.Log (www.error);
        } else {
            rst = www.downloadHandler.text;
            Debug.Log (rst);
        }

        www.Abort ();
        www.Dispose ();
        www = null;

        if (rst != null) {
            // A parse exception is logged, not thrown, so the coroutine still ends normally.
            try {
                json_ret = JSON.Parse (rst);
            } catch (System.Exception e) {
                Debug.LogWarning (e.ToString ());
            }
        }

        if (json_ret != null) {

            ad_img_time = json_ret ["ad_version"];
            // Without ad_version, all advert handling is skipped, but the QR handling still runs.
            if (ad_img_time != null) {
                Debug.Log (ad_img_time);

                string adv = PlayerPrefs.GetString (ad_time_save, "20170101010101");

                // The check needs an exact string match and the cached file; anything else leads
                // to a new download.
                if ((String.Compare (ad_img_time, adv) == 0) && (File.Exists (ad_file))) {
                    
                    // LoadImage resizes the texture to the image data, so 1280x720 is only the
                    // starting size.
                    Texture2D tmp_texture = new Texture2D (1280, 720, TextureFormat.RGB24, false);
                    byte[] read_file = File.ReadAllBytes (ad_file);

                    tmp_texture.LoadImage (read_file);

                    // The current texture is released before the new one takes its place.
                    if (ad_mat.mainTexture != null) {
                        Resources.UnloadAsset (ad_mat.mainTexture);
                        ad_mat.mainTexture = null;
                    }

                    ad_mat.mainTexture = tmp_texture;
                        
                } else {

                    ad_img_url = json_ret ["ad_img"];
                    if (ad_img_url != null) {
                        Debug.Log (ad_img_url);

                        UnityWebRequest web_rq = UnityWebRequest.Get (ad_img_url);
                        yield return web_rq.Send ();

                        if (web_rq.isError || web_rq.responseCode >= 400) {
                            Debug.Log (web_rq.error);
                        } else {

                            Texture2D tmp_texture = new Texture2D (1280, 720, TextureFormat.RGB24, false);

                            tmp_texture.LoadImage(web_rq.downloadHandler.data);

                            if (ad_mat.mainTexture != null) {
                                Resources.UnloadAsset (ad_mat.mainTexture);
                                ad_mat.mainTexture = null;
                            }

                            ad_mat.mainTexture = tmp_texture;

                            // The cache is always re-encoded as JPG, whatever format was
                            // downloaded.
                            byte[] set_file = tmp_texture.EncodeToJPG ();

                            if (File.Exists (ad_file)) {
                                File.Delete (ad_file);
                            }

                            File.WriteAllBytes (ad_file, set_file);
                            // The version is saved only after the file is written, so a failed
                            // download keeps the old version and the download is tried again next
                            // start.
                            PlayerPrefs.SetString (ad_time_save, ad_img_time);

                        }

                        web_rq.Abort();
                        web_rq.Dispose();
                        web_rq = null;
                    }


                }
            }

            // Runs whatever happened with the advert, since it needs only a parsed reply.
            qrcode_url = json_ret ["qrcode"];
            if (qrcode_url != null) {
                Debug.Log (qrcode_url);

                qrcode_time = json_ret ["qrcode_version"];
                if (qrcode_time != null) {
                    Debug.Log (qrcode_time);

                    string qrv = PlayerPrefs.GetString (qrcode_time_save, "20170101010101");

                    // Any difference in the version string triggers the download; no ordering of
                    // versions is used.
                    if (String.Compare (qrcode_time, qrv) != 0) {

                        UnityWebRequest logo_www = UnityWebRequest.Get (qrcode_url);
                        yield return logo_www.Send ();

                        if (logo_www.isError || logo_www.responseCode >= 400) {
                            Debug.Log (logo_www.error);
                        } else {

                            // As with the advert, LoadImage replaces the 240x240 starting size.
                            Texture2D tex = new Texture2D (240, 240, TextureFormat.RGB24, false);

                            tex.LoadImage (logo_www.downloadHandler.data);

                            byte[] fileData = tex.EncodeToJPG ();

                            if (File.Exists (qr_file)) {
                                File.Delete (qr_file);
                            }

                            File.WriteAllBytes (qr_file, fileData);
                            // The QR version is saved only after its file is written.
                            PlayerPrefs.SetString (qrcode_time_save, qrcode_time);

                        }

                        logo_www.Dispose ();
                        logo_www = null;

                    }
                }


            }
        }

    }

}
