using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public partial class ARPaint_status : MonoBehaviour {

	private enum ActState {
		PREY_IDLE = 0,
		PREY_WALK = 100
	}

	//---------- scene: ui
	public UI_SET uiSets;
	public UI_BUTTON menu_bu = new UI_BUTTON { reg_num = new Button[10], reg_num_path = new string[] {
			"pics/reg_0", "pics/reg_1", "pics/reg_2", "pics/reg_3", "pics/reg_4",
			"pics/reg_5", "pics/reg_6", "pics/reg_7", "pics/reg_8", "pics/reg_9" } };
	public SCAN_UI ScanUI;
	public UI_AUDIO UIAudio;
	public UI_MATERIAL UIMaterial;
	public UV_MATERIAL UVMaterials;
	public SCAN_PLACE ScanPlace = new SCAN_PLACE { touch_ani = new List<GameObject> (new GameObject[3]) };
	public SCAN_ANCH AnchInScan;
	public ENV_OBJS envs;
	public PARENTS_UI for_parents;
	public PARENTS_UI for_parents_eye = new PARENTS_UI { bu_array = new Button[8] };
	public PARENTS_UI for_parents_reg;
	public WORKS_UI_SET works_uis;
	public List<WORKS_BUTTON> works_item = new List<WORKS_BUTTON> { _works_team (), _works_team (), _works_team () };
	[SerializeField]
	private UI_DES ui_des0 = new UI_DES { path_title = "des_title", img_des = new List<Image> (new Image[1]),
			path_des = new List<string> { "des_1", "des_2", "des_3", "des_4" } };
	[SerializeField]
	private UI_DES ui_des1;
	[SerializeField]
	private UI_DES ui_des2;
	[SerializeField]
	private UI_DES ui_des3;
	[SerializeField]
	private ani_ctl ani_in_place;
	[SerializeField]
	private ani_ctl ani_out_place;
	[SerializeField]
	private PlaceObjs[] place_objs = new PlaceObjs[30];

	public GameObject panel_shot;
	public GameObject share_panel;
	public GameObject share_video_panel;
	public GameObject share_note;
	public GameObject share_text;
	public GameObject share_photo_item;
	public GameObject share_photo_text;
	public GameObject share_video_item;
	public GameObject share_video_text;
	public Toggle share_pic_toggle;
	public Toggle share_video_toggle;
	public GameObject upload_spinner;
	public GameObject works_del_select_win;
	public GameObject bu_upgrade;
	public GameObject flag_upgrade;
	public GameObject bu_logo_off2on;
	public GameObject bu_logo_on2off;
	public GameObject bu_fx_off2on;
	public GameObject bu_fx_on2off;
	public GameObject bu_des_up;
	public GameObject bu_des_next;
	public GameObject reg_title;
	public GameObject helps_plane;
	public GameObject ui_ending;
	public GameObject SuccessPlane_Image;
	public GameObject WrongPlane_Image;
	public GameObject test_server_flag;
	public Button bu_msg;
	public Image scan_logo;
	public Image img_sheep;
	public Text my_version;
	public Text reg_value;
	public Text cfg_time_value;
	public Text cur_time_value;
	public Text eye_cfg_value;
	public Text text_des_des;
	public Text tmp_title;
	public Text tmp_title_py;
	public RawImage[] m_des_raw = new RawImage[4];
	public Material mat_des_bu_on;
	public Material mat_des_bu_off;
	public Material mat_logo;
	public Material mat_di;
	public Material mat_tree;
	public Material mat_flower;
	public Material mat_texture;

	//---------- scene: objects, cameras, audio
	public GameObject vod_get;
	public GameObject mob_sdk;
	public GameObject objs_home;
	public GameObject place_none_land;
	public GameObject monkey_tree;
	public GameObject monkey2;
	public Transform monkey_play1;
	public Transform monkey_play2;
	public Transform tmp_transform;
	public GameObject uv_plane;
	public GameObject arcam_bg;
	public GameObject freeze_bg;
	public GameObject step_obj;
	public GameObject[] obj_di = new GameObject[30];
	public List<GameObject> ani_fx = new List<GameObject> ();
	public List<GameObject> light_ani = new List<GameObject> (new GameObject[3]);
	public List<GameObject> place_ani = new List<GameObject> (new GameObject[3]);
	public List<GameObject> prey_ani = new List<GameObject> (new GameObject[3]);
	public List<GameObject> nongming_uv_parts = new List<GameObject> (new GameObject[1]);
	public List<GameObject> huajia_uv_parts = new List<GameObject> (new GameObject[1]);
	public List<GameObject> kuaidi_uv_parts = new List<GameObject> (new GameObject[1]);
	public List<GameObject> shibing_uv_parts = new List<GameObject> (new GameObject[1]);
	public List<GameObject> jiaoshi_uv_parts = new List<GameObject> (new GameObject[1]);
	public List<GameObject> jingcha_uv_parts = new List<GameObject> (new GameObject[1]);
	public Camera ARCam;
	public Camera freeze_cam;
	public Camera ShowingCam;
	public Camera uv_camera;
	public AudioSource show_audio;
	public AudioSource speak_audio;
	public AudioSource name_audio;
	public AudioSource ani_sound;
	public AudioSource m_bu_des_audio;
	public AudioSource loud_note_audio;
	public AudioSource camera_note_sound;
	public AudioSource[] audio_back = new AudioSource[2];
	public List<AudioSource> hunt_audios = new List<AudioSource> (new AudioSource[2]);
	public AudioClip[] show_AuClips = new AudioClip[10];

	public AR_OBJ banma = _scene_ar_obj (false);
	public AR_OBJ changjinlu = _scene_ar_obj (false);
	public AR_OBJ daxiang = _scene_ar_obj (false);
	public AR_OBJ hema = _scene_ar_obj (false);
	public AR_OBJ houzi = _scene_ar_obj (false);
	public AR_OBJ lang = _scene_ar_obj (true);
	public AR_OBJ laohu = _scene_ar_obj (true);
	public AR_OBJ lion = _scene_ar_obj (true);
	public AR_OBJ tuoniao = _scene_ar_obj (false);
	public AR_OBJ xiong = _scene_ar_obj (true);
	public AR_OBJ teacher = _scene_ar_obj (false);
	public AR_OBJ soldier = _scene_ar_obj (false);
	public AR_OBJ chushi = _scene_ar_obj (false);
	public AR_OBJ yisheng = _scene_ar_obj (false);
	public AR_OBJ nongming = _scene_ar_obj (false);
	public AR_OBJ wudaojia = _scene_ar_obj (false);
	public AR_OBJ yinyuejia = _scene_ar_obj (false);
	public AR_OBJ kuaidi = _scene_ar_obj (false);
	public AR_OBJ jingcha = _scene_ar_obj (false);
	public AR_OBJ huajia = _scene_ar_obj (false);
	public AR_OBJ balloon = _scene_ar_obj (false);
	public AR_OBJ bicycle = _scene_ar_obj (false);
	public AR_OBJ bus = _scene_ar_obj (false);
	public AR_OBJ car = _scene_ar_obj (false);
	public AR_OBJ excavator = _scene_ar_obj (false);
	public AR_OBJ helicopter = _scene_ar_obj (false);
	public AR_OBJ plane = _scene_ar_obj (false);
	public AR_OBJ ship = _scene_ar_obj (false);
	public AR_OBJ train = _scene_ar_obj (false);
	public AR_OBJ truck = _scene_ar_obj (false);

	//---------- data
	private string[] obj_names = new string[] { "none",
		"banma", "changjinlu", "daxiang", "hema", "houzi", "lang", "laohu", "lion", "tuoniao", "xiong",
		"teacher", "soldier", "chushi", "yisheng", "nongming", "wudaojia", "yinyuejia", "kuaidi", "jingcha", "huajia",
		"balloon", "bicycle", "bus", "car", "excavator", "helicopter", "plane", "ship", "train", "truck" };
	private string[] obj_urls = new string[] { "0",
		"1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15",
		"16", "17", "18", "19", "20", "21", "22", "23", "24", "25", "26", "27", "28", "29", "30" };
	private string[] obj_video_urls = new string[] { "none",
		"banma", "changjinlu", "daxiang", "hema", "houzi", "lang", "laohu", "lion", "tuoniao", "xiong",
		"teacher", "soldier", "chushi", "yisheng", "nongming", "wudaojia", "yinyuejia", "kuaidi", "jingcha", "huajia",
		"balloon", "bicycle", "bus", "car", "excavator", "helicopter", "plane", "ship", "train", "truck" };
	private string[] obj_groud_path = new string[] { "pics/di_00",
		"pics/di_01", "pics/di_02", "pics/di_03", "pics/di_04", "pics/di_05", "pics/di_06", "pics/di_07", "pics/di_08",
		"pics/di_09", "pics/di_10", "pics/di_11", "pics/di_12", "pics/di_13", "pics/di_14", "pics/di_15", "pics/di_16",
		"pics/di_17", "pics/di_18", "pics/di_19", "pics/di_20", "pics/di_21", "pics/di_22", "pics/di_23", "pics/di_24",
		"pics/di_25", "pics/di_26", "pics/di_27", "pics/di_28", "pics/di_29", "pics/di_30" };
	private string[] rec_time_cfg = new string[] { "30", "60", "90" };
	private int[] rec_time_value = new int[] { 30, 60, 90 };
	private int[] eye_time_value = new int[] { 10, 20, 30, 40, 60 };
	private string[] help_audio_path = new string[] {
		"aus/help_free", "aus/help_touch", "aus/help_pinch", "aus/help_rotate", "aus/help_move", "aus/help_play", "aus/help_scan" };
	private string[] help_scan_path = new string[] { "pics/help_scan_1", "pics/help_scan_2" };
	private string[] help_move_path = new string[] { "pics/help_move_1", "pics/help_move_2" };
	private string[] help_touch_path = new string[] { "pics/help_touch_1", "pics/help_touch_2" };
	private string[] help_pinch_path = new string[] { "pics/help_pinch_1", "pics/help_pinch_2" };
	private string[] help_rotate_path = new string[] { "pics/help_rotate_1", "pics/help_rotate_2" };
	private string[] help_free_path = new string[] { "pics/help_free_1", "pics/help_free_2" };
	private string[] help_play_path = new string[] { "pics/help_play_1", "pics/help_play_2" };
	private string[] des_audio_path = new string[] { "aus/des_1", "aus/des_2", "aus/des_3", "aus/des_4", "aus/des_5", "aus/des_6" };
	private string[] piano_clip_path = new string[] { "aus/piano_0", "aus/piano_1", "aus/piano_2", "aus/piano_3" };

	private bool Debug_on_pc = false;
	private bool web_cam_enabled = true;

	private const string reg_id_path = "REG_ID_SAVE";
	private const string reg_id_none = "0000";
	private const string user_id_path = "USER_ID_SAVE";
	private const string soft_uid_sav = "SOFT_UID_SAVE";
	private const string soft_uid_none = "none";
	private const string qrcode_time_save = "QRVERSION";
	private const string video_title_sav = "VIDEOTITLESAVE";
	private const string put_version_str = "version";
	private const string post_check_code_str = "check_code";
	private const string post_file_name_str = "file_name";
	private const string post_role_type_str = "role_type";
	private const string video_title_req = "video_title";
	private const string public_prefix = "pub";

	private const int APP_ID = 10000000;
	private const string SECRET_ID = "YOUR_SECRET_ID";
	private const string SECRET_KEY = "YOUR_SECRET_KEY";
	private const string bucketName = "arpic";
	private const string coverbucketName = "arcover";
	private const string diy_bucket = "ardiy";

	private string qrcode_url = "http://ar.service.example/Ar/App/getInfo";
	private string url = "http://ar.service.example/Ar/App/checkCode";
	private string test_url = "http://rd.arshare.example/Ar/App/checkCode";
	private string upgrade_url = "http://ar.service.example/Ar/App/getUpgrade";
	private string dev_url = "http://ar.service.example/Ar/App/getDevice";
	private string test_dev_url = "http://rd.arshare.example/Ar/App/getDevice";
	private string ping_url = "http://ar.service.example/Ar/App/ping";
	private string test_ping_url = "http://rd.arshare.example/Ar/App/ping";
	private string get_title_url = "http://ar.arshare.example/Ar/App/getVideoTitle";
	private string test_get_title_url = "http://rd.arshare.example/Ar/App/getVideoTitle";
	private string get_diy_url = "http://ar.arshare.example/Ar/App/getDiyList";
	private string test_get_diy_url = "http://rd.arshare.example/Ar/App/getDiyList";
	private string get_diy_pic_url = "http://ar.arshare.example/Ar/App/getDiyPic";
	private string test_get_diy_pic_url = "http://rd.arshare.example/Ar/App/getDiyPic";
	private string post_pic_url = "http://ar.arshare.example/Ar/App/postPic";
	private string test_post_pic_url = "http://rd.arshare.example/Ar/App/postPic";
	private string post_video_url = "http://ar.arshare.example/Ar/App/postVideo";
	private string test_post_video_url = "http://rd.arshare.example/Ar/App/postVideo";
	private string open_diy_url = "http://ar.arshare.example/Ar/Diy/index";
	private string test_open_diy_url = "http://rd.arshare.example/Ar/Diy/index";
	private string word_url_pre = "http://ar.arshare.example/Ar/Word/index?role=";
	private string test_word_url_pre = "http://rd.arshare.example/Ar/Word/index?role=";
	private string video_url_pre = "http://ar.arshare.example/Ar/Video/";
	private string video_url_name = ".mp4";

	private float speed = 20f;
	private float hunter_speed = 25f;
	private float prey_speed = 20f;
	private float light_timeout = 3f;

	//---------- state
	public bool RegDone = false;
	public float piano_tempo = 1f;

	private GameState cur_game_stat = GameState.INIT;
	private APP_STAT app_stat = APP_STAT.INIT;
	private ActObj act_obj_cur = ActObj.NONE;
	private ActObj act_obj_pre = ActObj.NONE;
	private ActObj act_obj_freeze = ActObj.NONE;
	private FreezeState freeze_stat = FreezeState.INIT;
	private TraceState tracing = TraceState.INIT;
	private List<AR_OBJ> ar_objs = new List<AR_OBJ> ();
	private AR_OBJ tmp_ar_obj;
	private int[] act_obj_flags = new int[(int)ActObj.A_MAX];
	private bool[] obj_paint_flags = new bool[(int)ActObj.A_MAX];
	private bool[] obj_save_flag;
	private int[] obj_has_diy = new int[(int)ActObj.A_MAX];
	private string[] obj_share_video_title;

	private GameObject scan_obj;
	private GameObject cur_image_target;
	private GameObject cur_scan_plane;
	private GameObject cur_scan_plane_frame;
	private GameObject cur_shot_plane;
	private GameObject tmp_hunter;
	private GameObject tmp_prey;
	private GameObject HitgameObj;
	private Transform hunt_center;
	private Transform hunt_edge;
	private Transform target_transform;
	private Camera cur_cam;
	private Animator Ganim;
	private AnimatorStateInfo GanimInfo;
	private RaycastHit _hit;
	private Ray gRay;

	private bool hide_place = true;
	private bool isOver = true;
	private bool IsShowing;
	private bool is_eating;
	private bool is_moving;
	private bool is_speaking;
	private bool is_shotted;
	private bool is_shotting;
	private bool isShot;
	private bool isREC;
	private bool isSharing;
	private bool HasRe;
	private bool Inited;
	private bool can_demo;
	private bool can_realtime;
	private bool real_painting;
	private bool first_show_done;
	private bool freeze_inited;
	private bool is_freeze_bu;
	private bool env_changing;
	private bool target_changing;
	private bool pre_hunting;
	private bool lion_eated;
	private bool light_on;
	private bool cam_front;
	private bool eye_sleeping;
	private bool need_escape;
	private bool readed;
	private bool reg_checking;
	private bool ssdk_ready;
	private bool shareRec_available = true;
	private bool vodUpLoading;
	private bool vod_link_got;
	private bool works_tex_loaded;
	private bool cfg_real_uv_on;

	private int going_drink;
	private int hunting_stat;
	private int obj_touching;
	private int overUI;
	private int is_scaning;
	private int wait_for_shot;
	private int wait_for_paint;
	private int uv_stat;
	private int shoted;
	private int at_point;
	private int step_num;
	private int ani_num;
	private int ani_random;
	private int prey_random;
	private int hunt_num;
	private int helps_stat;
	private int help_scan_done;
	private int help_move_done;
	private int help_touch_done;
	private int help_pinch_done;
	private int help_rotate_done;
	private int help_free_done;
	private int help_play_done;
	private int diy_working;
	private int speech_type;
	private int des_index;
	private int team_num;
	private int ans_type;
	private int note_retry;
	private int update_count;
	private int tmp_int;
	private int fx_on;
	private int logo_on;
	private int rec_on;
	private int rec_on_def;
	private int rec_time_index = 1;
	private int rec_total_time;
	private int eye_time_index = 1;
	private int cfg_real_uv_save;
	private int plane_w_in_uv_cam;
	private int plane_h_in_uv_cam;
	private int zero_x_in_uv_cam;
	private int zero_y_in_uv_cam;

	private float playing_time;
	private float ready_play_time;
	private float idle_time;
	private float touch_dur_time;
	private float lighting_time;
	private float speed_rate = 1f;
	private float obj_rotate_sum;
	private float obj_scale_x;
	private float obj_scale_y;
	private float placeY;
	private float game_stime;
	private float game_eye_time;
	private TimeSpan sleep_begin;

	private Vector3 target;
	private Vector3 tmp_position;
	private Vector3 prey_target_p0;
	private Vector3 prey_target_p1;
	private Vector3 prey_target_p2;
	private Vector3[] pos_array = new Vector3[3];
	private int[] look_array = new int[3];
	private Vector2 pos_tp_on;
	private Vector2 pos_tp_off;
	private Quaternion obj_rotate;
	private Quaternion rotate_orig;
	private Vector2 PlaneWH;
	private Vector2 TopLeft_UI;
	private Vector2 TopRight_UI;
	private Vector2 BottomLeft_UI;
	private Vector2 BottomRight_UI;
	private Vector3 TopLeft_Pl_W;
	private Vector3 TopRight_Pl_W;
	private Vector3 BottomLeft_Pl_W;
	private Vector3 BottomRight_Pl_W;
	private Vector3 TopLeft_Pl_Sc;
	private Vector3 TopRight_Pl_Sc;
	private Vector3 BottomLeft_Pl_Sc;
	private Vector3 BottomRight_Pl_Sc;

	private Texture2D TextureShot;
	private Texture2D uvTextureShot_tmp;
	private Texture2D ttex;
	private Texture2D works_tex;
	private Texture2D logo_tex;
	private Texture2D person_tex;
	private Texture2D person2_tex;
	private AudioClip name_ch_clip;
	private AudioClip name_en_clip;
	private AudioClip name_py_clip;
	private AudioClip read_ch_clip;
	private AudioClip read_en_clip;
	private AudioClip rec_start_clip;
	private AudioClip rec_stop_clip;
	private List<AudioClip> help_clips = new List<AudioClip> ();
	private List<AudioClip> des_clips = new List<AudioClip> ();
	private List<AudioClip> piano_clip_list = new List<AudioClip> ();
	private List<Sprite> help_scan_sprites = new List<Sprite> ();
	private List<Sprite> help_move_sprites = new List<Sprite> ();
	private List<Sprite> help_touch_sprites = new List<Sprite> ();
	private List<Sprite> help_pinch_sprites = new List<Sprite> ();
	private List<Sprite> help_rotate_sprites = new List<Sprite> ();
	private List<Sprite> help_free_sprites = new List<Sprite> ();
	private List<Sprite> help_play_sprites = new List<Sprite> ();
	private List<Sprite> hand_ico_sprites = new List<Sprite> ();
	private List<Sprite> diy_tex_list = new List<Sprite> ();
	private List<Coroutine> env_runtime = new List<Coroutine> ();

	private string reg_id;
	private string reg_id_save;
	private string reg_push_str;
	private string reg_tmp_str;
	private string soft_uid_s;
	private string logo_pic_path;
	private string photo_dest;
	private string photo_path;
	private string tex_dest;
	private string works_pic_path;
	private string works_video_file;
	private string video_cover_path;
	private string video_cover_url;
	private string upgrade_www_text;

	private AndroidJavaClass android_gallery_obj;
	private QCloud.CosApi.Api.CosCloud cos;
	private cn.sharesdk.unity3d.ShareSDK ssdk;
	private Vuforia.ObjectTracker tracker;

	private static AR_OBJ _scene_ar_obj(bool hunter) {
		AR_OBJ aob = new AR_OBJ ();
		aob.has_prey = hunter;
		aob.s_uv_parts = new List<GameObject> (new GameObject[1]);
		aob.play_audios = new List<AudioSource> (new AudioSource[5]);
		aob.anch_water = new List<Transform> (new Transform[4]);
		aob.water_center = new List<Transform> (new Transform[4]);
		if (hunter) {
			aob.hunt_tmp_p0 = new List<Transform> (new Transform[3]);
			aob.hunt_tmp_p1 = new List<Transform> (new Transform[3]);
		}
		return aob;
	}

	private static WORKS_BUTTON _works_team() {
		WORKS_BUTTON wb = new WORKS_BUTTON ();
		wb.light_bg = new List<RawImage> (new RawImage[10]);
		wb.tran_bg = new List<RawImage> (new RawImage[10]);
		return wb;
	}

	private void _paint_person_for_vehicle(ActObj person, List<GameObject> uv_parts, bool first = true) {
		string tex_path = Application.persistentDataPath + "/TEX_" + obj_names [(int)person];
		if (!File.Exists (tex_path)) return;

		Texture2D tex = new Texture2D (1024, 1024, TextureFormat.RGB24, false);
		tex.LoadImage (File.ReadAllBytes (tex_path));
		Material mat;
		if (first) {
			if (person_tex != null) DestroyImmediate (person_tex);
			person_tex = tex;
			mat = UVMaterials.person_mat;
		} else {
			if (person2_tex != null) DestroyImmediate (person2_tex);
			person2_tex = tex;
			mat = UVMaterials.person2_mat;
		}
		mat.mainTexture = tex;
		foreach (GameObject part in uv_parts) {
			if (part != null && part.GetComponent<Renderer> () != null) {
				part.GetComponent<Renderer> ().material = mat;
			}
		}
	}

	// The talk-back microphone (ARPaint_tomcat) tells when it hears speech and plays it back; the
	// painted model in the scan listens, then talks, then goes back to idle.
	void OnDestroy() {
		Messenger.RemoveListener (ARPaintEvent.MIC_VOC_REC_EBGIN, _mic_rec_begin);
		Messenger.RemoveListener (ARPaintEvent.MIC_VOC_PLAY_EBGIN, _mic_play_begin);
		Messenger.RemoveListener (ARPaintEvent.MIC_VOC_PLAY_END, _mic_play_end);
	}

	private bool _mic_model_ready() {
		return cur_game_stat == GameState.IN_SCAN && tmp_ar_obj != null && is_shotted;
	}

	private void _mic_rec_begin() {
		if (_mic_model_ready ()) tmp_ar_obj.listen_mic ();
	}

	private void _mic_play_begin() {
		if (_mic_model_ready ()) tmp_ar_obj.talk_mic ();
	}

	private void _mic_play_end() {
		if (_mic_model_ready ()) tmp_ar_obj.play_idle_in_scan ();
	}
}
