using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using cn.sharesdk.unity3d;

public partial class ARPaint_status : MonoBehaviour {
	private void _paint_right_person() {
		switch (act_obj_cur) {
			case ActObj.A_BALLOON:
				_paint_person_for_vehicle (ActObj.A_NONGM, nongming_uv_parts);
				_paint_person_for_vehicle (ActObj.A_HUAJ, huajia_uv_parts, false);
				break;
			case ActObj.A_BICYCLE:
				_paint_person_for_vehicle (ActObj.A_KUAID, kuaidi_uv_parts);
				break;
			case ActObj.A_BUS:
				_paint_person_for_vehicle (ActObj.A_KUAID, kuaidi_uv_parts);
				_paint_person_for_vehicle (ActObj.A_HUAJ, huajia_uv_parts, false);
				break;
			case ActObj.A_CAR:
				_paint_person_for_vehicle (ActObj.A_KUAID, kuaidi_uv_parts);
				break;
			case ActObj.A_HELICOPTER:
				_paint_person_for_vehicle (ActObj.A_SOLDIER, shibing_uv_parts);
				break;
			case ActObj.A_PLANE:
				_paint_person_for_vehicle (ActObj.A_TEACHER, jiaoshi_uv_parts);
				_paint_person_for_vehicle (ActObj.A_HUAJ, huajia_uv_parts, false);
				break;
			case ActObj.A_SHIP:
				_paint_person_for_vehicle (ActObj.A_NONGM, nongming_uv_parts);
				_paint_person_for_vehicle (ActObj.A_HUAJ, huajia_uv_parts, false);
				break;
			case ActObj.A_TRAIN:
				_paint_person_for_vehicle (ActObj.A_JINGCH, jingcha_uv_parts);
				break;
			case ActObj.A_TRUCK:
				_paint_person_for_vehicle (ActObj.A_KUAID, kuaidi_uv_parts);
				break;
			case ActObj.A_KUAID:
			case ActObj.A_YISH:
				_paint_person_for_vehicle (ActObj.A_HUAJ, huajia_uv_parts);
				break;
			}
	}

	public void OnInAppBrowseClose() {
		InAppBrowser.ClearCache();
		if (diy_working == 2) {
			if (cur_game_stat == GameState.IN_SCAN) {
				diy_working = 0;
				Application.targetFrameRate = 25;
				ScanUI.spread_all_buttons ();
				StartCoroutine (_spread_buttongs_ani ());
				ScanUI.bu_scan_diy.gameObject.SetActive(true);
				if (!hide_place) _place_sounds (true);
				scan_obj.SetActive(true);
			} else if (cur_game_stat == GameState.IN_WORKS) {
				diy_working = 0;
				scan_obj.SetActive(true);
			}
		} else if (diy_working == 1) {
			diy_working = 0;
		}
	}

	private void uv_plane_reset() {
		uv_plane.transform.localScale = new Vector3 (0f, 0f, 0f);
	}

	private void _resource_init() {
		cos = new QCloud.CosApi.Api.CosCloud (APP_ID, SECRET_ID, SECRET_KEY, 20);
		if (!cn.sharerec.ShareREC.IsAvailable ())
			shareRec_available = false;

		if (Application.platform == RuntimePlatform.Android) {
			android_gallery_obj = new AndroidJavaClass ("com.secondfury.galleryscreenshot.MainActivity");
			photo_dest = "/mnt/sdcard/DCIM/ARPhoto";
		} else {
			photo_dest = Application.persistentDataPath;
		}
		logo_pic_path = Application.persistentDataPath + "/logo2";
      		video_cover_path = Application.persistentDataPath + "/tmptmp.jpg";
		video_cover_url = null;

		ssdk = mob_sdk.GetComponent<ShareSDK>();

		if (!Debug_on_pc) {
			StartCoroutine (qrcode_server ());
			StartCoroutine (video_title_server ());
		}

		objs_home.SetActive (false);
		tmp_ar_obj = null;
		ar_objs.Add (null); //placeholder, don't delete

		ar_objs.Add (banma);
		ar_objs.Add (changjinlu);
		ar_objs.Add (daxiang);
		ar_objs.Add (hema);
		ar_objs.Add (houzi);
		ar_objs.Add (lang);
		ar_objs.Add (laohu);
		ar_objs.Add (lion);
		ar_objs.Add (tuoniao);
		ar_objs.Add (xiong);
		ar_objs.Add (teacher);
		ar_objs.Add (soldier);
		ar_objs.Add (chushi);
		ar_objs.Add (yisheng);
		ar_objs.Add (nongming);
		ar_objs.Add (wudaojia);
		ar_objs.Add (yinyuejia);
		ar_objs.Add (kuaidi);
		ar_objs.Add (jingcha);
		ar_objs.Add (huajia);
		ar_objs.Add (balloon);
		ar_objs.Add (bicycle);
		ar_objs.Add (bus);
		ar_objs.Add (car);
		ar_objs.Add (excavator);
		ar_objs.Add (helicopter);
		ar_objs.Add (plane);
		ar_objs.Add (ship);
		ar_objs.Add (train);
		ar_objs.Add (truck);

		if (Vuforia.VuforiaRuntimeUtilities.IsVuforiaEnabled ()) {
			tracker = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker> ();
		}
	}
		
	private void _parameter_init() {
		TextureShot = null;
		works_tex = null;
		obj_save_flag = new bool[(int)ActObj.A_MAX];
		for (tmp_int=1; tmp_int<(int)ActObj.A_MAX; tmp_int++) {
			obj_save_flag [tmp_int] = false;
		}

		obj_share_video_title = new string[(int)ActObj.A_MAX];
		for (tmp_int=0; tmp_int<(int)ActObj.A_MAX; tmp_int++) {
			obj_share_video_title [tmp_int] = "AR欢乐涂视频分享";
		}

		freeze_stat = FreezeState.INIT;
		rotate_orig = objs_home.transform.localRotation;

		rec_on_def = 1;
		rec_on = 1;
		need_escape = true;

		fx_on = PlayerPrefs.GetInt ("FX_ENABLE", 2);
		if (fx_on == 2) {
			Debug.Log ("arlog: not found FX_ENABLE setting");
			fx_on = 0;
			StartCoroutine (acc_fx_server ());
		}
		_fresh_fx_setting ();

		logo_on = PlayerPrefs.GetInt ("LOGO_ENABLE", 2);
		if (logo_on == 2) {
			logo_on = 1;
		}
		_fresh_logo_setting ();

		_acc_upgrade_setting ();

		for (int i = 0; i < obj_has_diy.Length; i++) {
			obj_has_diy [i] = 0;
		}

		envs.init ();
	}

	private void _fresh_works_icos() {
		for (int i = 0; i < works_item.Count; i++) {
			if (i == team_num) {
				works_item [i].team.SetActive (true);
				works_item [i].ico_reset ();
			} else {
				works_item [i].team.SetActive (false);
			}
		}
	}

	private void _reset_team_state() {
		team_num = 0;
		_fresh_works_icos ();
	}

	private void _load_home_bg_texture() {
		if (UIMaterial.mat_plane_bg.mainTexture == null) {
			UIMaterial.mat_plane_bg.mainTexture = Resources.Load<Texture2D> ("pics/plane_bg");
		}
	}

	private void _unload_home_bg_texture() {
		if (UIMaterial.mat_plane_bg.mainTexture != null) {
			Resources.UnloadAsset (UIMaterial.mat_plane_bg.mainTexture);
			UIMaterial.mat_plane_bg.mainTexture = null;
		}
	}

	private void _project_ui_init() {
		_load_home_bg_texture ();

		uiSets.ui_home.GetComponent<CanvasRenderer> ().GetComponent<Image> ().material = UIMaterial.mat_plane_bg;
		uiSets.ui_init ();
		bu_upgrade.SetActive (false);
		flag_upgrade.SetActive (false);
		_reset_team_state ();
		works_del_select_win.SetActive (false);

		uiSets.scan_canvas.SetActive (false);
		uiSets.main_note.GetComponent<Text> ().text = string.Empty;
		bu_msg.gameObject.SetActive (false);

		upload_spinner.SetActive (false);
		share_video_panel.SetActive (false);

		share_note.SetActive (false);
		share_text.SetActive (false);

		if (panel_shot.activeSelf)
			panel_shot.SetActive (false);

		if (share_panel.activeSelf)
			share_panel.SetActive (false);

		cur_time_value.gameObject.SetActive (false);

		cur_game_stat = GameState.IN_MENU;
	}

	private void _check_real_uv_cfg() {
		if (Debug_on_pc) return;
		
		cfg_real_uv_save = PlayerPrefs.GetInt("CFG_REAL_UV", 0);
		if (cfg_real_uv_save == 1) {
			cfg_real_uv_on = true;
		} else {
			cfg_real_uv_on = false;
		}
		_fresh_real_uv_on ();
	}

	private void _check_time_cfg() {
		if (Debug_on_pc) return;

		rec_time_index = PlayerPrefs.GetInt("RECTimeIndex", 1);
		_fresh_rec_time_value ();

		eye_time_index = PlayerPrefs.GetInt("EYETimeIndex", 1);
		_fresh_eye_time_value ();
	}

	private void _fresh_rec_time_value() {
		cfg_time_value.text = rec_time_cfg[rec_time_index];
		cur_time_value.text = rec_time_cfg[rec_time_index];
		rec_total_time = rec_time_value[rec_time_index];
	}

	private void _fresh_eye_time_value() {
		eye_cfg_value.text = eye_time_value[eye_time_index].ToString();
		game_eye_time = eye_time_value [eye_time_index] * 60f;
		if (game_stime > game_eye_time) game_stime = game_stime % game_eye_time;
	}
		
	private void _check_reg_id() {
		if (Debug_on_pc) {
			RegDone = true;
			return;
		}
		
		reg_id = PlayerPrefs.GetString(reg_id_path, reg_id_none);
		if (reg_id.CompareTo(reg_id_none) == 0) {
			RegDone = false;
		}
		else {
			RegDone = true;
			if (!vod_get.activeSelf) vod_get.SetActive(true);
		}
		if (!RegDone) {
			reg_value.text = string.Empty;
			reg_title.SetActive(false);
		}
		else {
			menu_bu.Input_SN.gameObject.SetActive(false);
			uiSets.main_note.GetComponent<Text>().text = string.Empty;

			reg_value.text = reg_id;
			reg_title.SetActive(true);
		}
	}

	private bool _is_reg_done() {
		if (RegDone) return true;

		reg_id = PlayerPrefs.GetString(reg_id_path, reg_id_none);
		if (reg_id.CompareTo(reg_id_none) == 0) {
			RegDone = false;
		}
		else {
			RegDone = true;
		}
		if (!RegDone) {
			menu_bu.Input_SN.gameObject.SetActive(true);
			uiSets.main_note.GetComponent<Text>().text = string.Empty;

			reg_value.text = string.Empty;
			reg_title.SetActive(false);
		}
		else {
			menu_bu.Input_SN.gameObject.SetActive(false);
			uiSets.main_note.GetComponent<Text>().text = string.Empty;

			reg_value.text = reg_id;
			reg_title.SetActive(true);
		}
		return RegDone;
	}

	private IEnumerator qrcode_server() {
		string rst = null;
		SimpleJSON.JSONNode json_ret = null;

		reg_id = PlayerPrefs.GetString(reg_id_path, "0000");
		WWWForm form1 = new WWWForm();
		form1.AddField(post_check_code_str, reg_id);
		form1.AddField (put_version_str, my_version.text);
		using (UnityWebRequest web_rq = UnityWebRequest.Post (qrcode_url, form1)) {
			yield return web_rq.Send ();

			if (upload_spinner.activeSelf) upload_spinner.SetActive (false);
			if (web_rq.isError) {
				Debug.Log (web_rq.error);
				uiSets.main_note.GetComponent<Text>().text = "请检查网络连接";
				rst = null;
			} else {
				rst = web_rq.downloadHandler.text;
				Debug.Log (rst);
			}
		}

		if (rst != null) {
			try {
				json_ret = SimpleJSON.JSON.Parse (rst);
			} catch (System.Exception e) {
				Debug.LogWarning (e.ToString ());
			}
		}

		if (json_ret != null) {
			qrcode_url = (string)json_ret ["qrcode"];
			if (qrcode_url != null) {
				Debug.Log (qrcode_url);

				string qrcode_time = (string)json_ret ["qrcode_version"];
				if (qrcode_time != null) {
					Debug.Log (qrcode_time);

					string qrv = PlayerPrefs.GetString(qrcode_time_save, "20170101010101");
					if (string.Compare (qrcode_time, qrv) == 0
					    && File.Exists (logo_pic_path)) {
						if (logo_tex == null) {
							logo_tex = new Texture2D (128, 128, TextureFormat.RGB24, false);
						}

						byte[] saved_pic = File.ReadAllBytes (logo_pic_path);
						logo_tex.LoadImage (saved_pic);
						mat_logo.mainTexture = logo_tex;
						scan_logo.GetComponent<Image> ().material = mat_logo;
					} else {
						using (UnityWebRequest logo_www = UnityWebRequest.Get (qrcode_url)) {
							yield return logo_www.Send ();

							if (logo_www.isError || logo_www.responseCode >= 400) {
								Debug.Log (logo_www.error);
							} else {
								Texture2D logo_tx = new Texture2D (128, 128, TextureFormat.RGB24, false);
								logo_tx.LoadImage (logo_www.downloadHandler.data);
								mat_logo.mainTexture = logo_tx;
								byte[] bytes;
								bytes = logo_tx.EncodeToJPG ();
								scan_logo.GetComponent<Image> ().material = mat_logo;

								File.WriteAllBytes (logo_pic_path, bytes);
								if (File.Exists (logo_pic_path))
									File.Delete (logo_pic_path);
								File.WriteAllBytes (logo_pic_path, bytes);

								if (!Debug_on_pc)
									PlayerPrefs.SetString (qrcode_time_save, qrcode_time);
							}
						}
					}
				}
			}
		}
	}

	private IEnumerator video_title_server() {
		string tmp_url = null;
		SimpleJSON.JSONNode json_ret = null;

		WWWForm form1 = new WWWForm();
		form1.AddField (put_version_str, my_version.text);
		form1.AddField (video_title_req, string.Empty);
		if (!test_server_flag.activeSelf) {
			tmp_url = get_title_url;
		} else {
			tmp_url = test_get_title_url;
		}
		string rst;
		using (UnityWebRequest web_rq = UnityWebRequest.Post (tmp_url, form1)) {
			yield return web_rq.Send ();
			if (upload_spinner.activeSelf) upload_spinner.SetActive (false);

			if (web_rq.isError) {
				Debug.Log (web_rq.error);
				rst = null;
			} else {
				rst = web_rq.downloadHandler.text;
			}
		}

		if (rst != null) {
			try {
				json_ret = SimpleJSON.JSON.Parse (rst);
			} catch (System.Exception e) {
				Debug.LogWarning (e.ToString ());
			}
		} else {
			json_ret = null;

			for (tmp_int=0; tmp_int<(int)ActObj.A_MAX; tmp_int++) {
				obj_share_video_title [tmp_int] = PlayerPrefs.GetString ("TITLE_" + obj_names [tmp_int], "AR欢乐涂视频分享");
			}
		}
		if (json_ret != null) {
			for (tmp_int=0; tmp_int<(int)ActObj.A_MAX; tmp_int++) {
				obj_share_video_title [tmp_int] = (string)json_ret [tmp_int];
				if (!string.IsNullOrEmpty (obj_share_video_title [tmp_int])) {
					if (!Debug_on_pc)
						PlayerPrefs.SetString ("TITLE_" + obj_names [tmp_int], obj_share_video_title [tmp_int]);
				} else {
					obj_share_video_title [tmp_int] = PlayerPrefs.GetString ("TITLE_" + obj_names [tmp_int], "AR欢乐涂视频分享");
				}
			}
		}
	}
		
	private IEnumerator acc_diy_list_server() {
		string tmp_url = null;
		SimpleJSON.JSONNode json_ret = null;

		WWWForm form1 = new WWWForm();
		form1.AddField(put_version_str, my_version.text);

		if (!test_server_flag.activeSelf) {
			tmp_url = get_diy_url;
		} else {
			tmp_url = test_get_diy_url;
		}
		string rst;
		using (UnityWebRequest web_rq = UnityWebRequest.Post (tmp_url, form1)) {
			yield return web_rq.Send ();

			if (web_rq.isError) {
				Debug.Log (web_rq.error);
				rst = null;
			} else {
				rst = web_rq.downloadHandler.text;
			}
		}

		if (rst != null) {
			try {
				json_ret = SimpleJSON.JSON.Parse (rst);
			} catch (System.Exception e) {
				Debug.LogWarning (e.ToString ());
			}
		} else {
			json_ret = null;
		}

		if (json_ret != null) {
			for (int i = 0; i < json_ret.Count; i++) {
				obj_has_diy [(int)json_ret[i]] = 1;
				Debug.Log ("arlog: has_diy : " + json_ret [i].ToString());
				StartCoroutine (_download_diy_pic ((int)json_ret[i]));
			}
		}
	}

	private IEnumerator _download_diy_pic(int role) {
		SimpleJSON.JSONNode json = null;

		WWWForm form = new WWWForm ();
		form.AddField (put_version_str, my_version.text);
		form.AddField (post_role_type_str, (role).ToString ());
		string tmp_url;
		if (!test_server_flag.activeSelf) {
			tmp_url = get_diy_pic_url;
		} else {
			tmp_url = test_get_diy_pic_url;
		}

		string rst;
		using (UnityWebRequest web_rq = UnityWebRequest.Post (tmp_url, form)) {
			yield return web_rq.Send ();

			if (web_rq.isError) {
				Debug.Log ("arlog: Error: " + web_rq.error);
				rst = null;
			} else {
				rst = web_rq.downloadHandler.text;
				Debug.Log (rst);
			}
		}

		if (rst != null) {
			try {
				json = SimpleJSON.JSON.Parse (rst);
			} catch (System.Exception e) {
				Debug.LogWarning (e.ToString ());
			}
		} else {
			json = null;
		}

		if (json != null) {
			for (int i = 0; i < json.Count; i++) {
				string item = (string)json [i];
				using (UnityWebRequest store = UnityWebRequest.GetTexture (item)) {
					yield return store.Send ();

					if (store.isError || !(string.IsNullOrEmpty (store.error))) {
						Debug.Log ("arlog: Error: " + store.error);
					} else {
						Texture2D diy_pic = new Texture2D (128, 128, TextureFormat.RGBA32, false);
						diy_pic.LoadImage (store.downloadHandler.data);
						byte[] bytes;
						bytes = diy_pic.EncodeToPNG ();
						if (bytes.Length > 1) {
							string des_path = Application.persistentDataPath + "/diypic"
							                       + role.ToString () + "-" + (i + 1).ToString ();
							    
							if (File.Exists (des_path))
								File.Delete (des_path);
							File.WriteAllBytes (des_path, bytes);
							obj_has_diy [role]++;
							Debug.Log ("arlog: save diy pic :" + des_path);
						}
					}
					store.Abort ();
				}
			}
		}
	}
		
	private void Start() {
		if (!Debug_on_pc) {
			soft_uid_s = PlayerPrefs.GetString(soft_uid_sav, soft_uid_none);
			if (soft_uid_s.CompareTo(soft_uid_none) == 0) {
				soft_uid_s = DateTime.Now.ToString ("yyyyMMddHHmmssfff");
				if (!Debug_on_pc) PlayerPrefs.SetString(soft_uid_sav, soft_uid_s);
			}
		}

		if (menu_bu.bu_notes.activeSelf)
			menu_bu.bu_notes.SetActive (false);

		_resource_init ();
		_project_ui_init ();
		_parameter_init();
		ScanPlace.disable_all();
		_check_time_cfg ();

		_check_reg_id ();
		if (_is_reg_done ()) {
			menu_bu.layout_for_reg_done ();
			readed = true;
		} else {
			menu_bu.layout_for_unreg ();
			readed = false;
		}
	
		StartCoroutine (_handle_background_music());
		StartCoroutine (_handle_eye_time());

		if (web_cam_enabled) _stop_ar_camera();
		StartCoroutine (check_mute_key(false));
		Application.targetFrameRate = 15;

		StartCoroutine (acc_diy_list_server ());

		Messenger.AddListener (ARPaintEvent.MIC_VOC_REC_EBGIN, _mic_rec_begin);
		Messenger.AddListener (ARPaintEvent.MIC_VOC_PLAY_EBGIN, _mic_play_begin);
		Messenger.AddListener (ARPaintEvent.MIC_VOC_PLAY_END, _mic_play_end);
	}

	private void _ui_img_load(Image ui_img, string path) {
		ui_img.sprite = Resources.Load<Sprite>(path);
		ui_img.gameObject.SetActive (true);
	}
		
	private void _ui_img_unload(Image ui_img) {
		if (ui_img.sprite != null) {
			Resources.UnloadAsset (ui_img.sprite);
			ui_img.sprite = null;
		}
		ui_img.gameObject.SetActive (false);
	}

	private void _ui_obj_load(GameObject ui_ob, string path) {
		if (!ui_ob.activeSelf) {
			if (ui_ob.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite == null) {
				ui_ob.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite = Resources.Load<Sprite> (path);
			}
			ui_ob.SetActive (true);
		}
	}

	private void _ui_obj_unload(GameObject ui_ob) {
		if (ui_ob.activeSelf) {
			ui_ob.SetActive (false);
		}
		if (ui_ob.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite != null) {
			Resources.UnloadAsset (ui_ob.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite);
			ui_ob.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite = null;
		}
	}
		
	private void _stop_all_ani_fx() {
		foreach (GameObject t_obj in ani_fx) {
			if (t_obj.activeSelf) {
				t_obj.SetActive (false);
			}
		}
	}

	private IEnumerator check_mute_key(bool last_time) {		
		while (note_retry < 1) {
			if (is_sys_audio_mute ()) {
				_ui_obj_load (menu_bu.bu_notes, "pics/loud_ui");
				if (!loud_note_audio.isPlaying) {
					loud_note_audio.Play ();
				}
			} else {
				_ui_obj_unload (menu_bu.bu_notes);
				break;
			}
			yield return new WaitForSeconds (1.0f);
		}

		yield return new WaitForSeconds (0.3f);
		if (last_time) note_retry = 2;
	}

	private bool _dw_TraceMoveTo(GameObject runner, Vector3 targetPoint, float speed) {
		Vector3 v_diff = (targetPoint - runner.transform.position);
		runner.transform.LookAt (targetPoint);
		runner.transform.position += v_diff.normalized * speed * Time.deltaTime;
		float hunt_radius = hunt_edge.position.x - hunt_center.position.x;
		hunt_radius = hunt_radius > 0 ? hunt_radius : -1 * hunt_radius;
		if (Vector3.Distance (targetPoint, runner.transform.position) < 0.15f * hunt_radius) {
			return true;
		} else
			return false;
	}

	public GameObject get_step_obj(Transform pos, Material mat) {
		float tmp_rate = 1.0f;

		GameObject FootOb = Instantiate(step_obj, pos.position, scan_obj.transform.rotation);
		FootOb.GetComponentInChildren<Renderer>().material = mat;
		if (scan_obj != null) {
			FootOb.transform.SetParent (scan_obj.transform.parent.transform);
			FootOb.transform.rotation = scan_obj.transform.rotation;
			if (hide_place) {
				if (freeze_stat == FreezeState.INIT)
					tmp_rate = scan_obj.transform.localScale.x / (tmp_ar_obj.obj_base_out_place * tmp_ar_obj.obj_scal_rate);
				else
					tmp_rate = scan_obj.transform.localScale.x / (tmp_ar_obj.obj_freeze_out_place * tmp_ar_obj.obj_scal_rate);
				if (act_obj_cur != ActObj.A_TEACHER && act_obj_cur != ActObj.A_WUDJ && act_obj_cur != ActObj.A_YINYJ) {
					FootOb.transform.position = new Vector3 (FootOb.transform.position.x, place_none_land.transform.position.y * 1.01f + tmp_rate * 0.01f, FootOb.transform.position.z);
				}
			} else {
				tmp_rate = tmp_ar_obj.obj_groud.transform.localScale.x / tmp_ar_obj.groud_scal_rate;
				if (act_obj_cur != ActObj.A_TEACHER && act_obj_cur != ActObj.A_WUDJ && act_obj_cur != ActObj.A_YINYJ) {
					if (freeze_stat == FreezeState.INIT) {
						FootOb.transform.position = new Vector3 (FootOb.transform.position.x, tmp_ar_obj.obj_groud.transform.position.y * 1.01f + tmp_rate * 0.05f, FootOb.transform.position.z);
					} else {
						FootOb.transform.position = new Vector3 (FootOb.transform.position.x, tmp_ar_obj.obj_groud.transform.position.y * 1.01f + tmp_rate * 0.01f, FootOb.transform.position.z);
					}
				}
			}
		}

		switch (act_obj_cur) {
			case ActObj.A_DAXIANG:
			case ActObj.A_HEMA:
				// 大象, 河马
				if (!hide_place) {
					FootOb.transform.localScale = FootOb.transform.localScale * 1.2f * tmp_rate;
				} else {
					FootOb.transform.localScale = FootOb.transform.localScale * 1.8f * tmp_rate;
				}
				break;
			case ActObj.A_HOUZI:
			case ActObj.A_LANG:
			case ActObj.A_LAOHU:
			case ActObj.A_LION:
			case ActObj.A_TUONIAO:
			case ActObj.A_XIONG:
				// 猴, 狼, 老虎, lion, 鸵鸟, 大熊
				if (!hide_place) {
					FootOb.transform.localScale = FootOb.transform.localScale * 0.7f * tmp_rate;
				} else {
					FootOb.transform.localScale = FootOb.transform.localScale * 1.2f * tmp_rate;
				}
				break;
			case ActObj.A_NONGM:
				// 农民
				if (!hide_place) {
					FootOb.transform.localScale = FootOb.transform.localScale * 0.8f * tmp_rate;
				} else {
					FootOb.transform.localScale = FootOb.transform.localScale * 1.8f * tmp_rate;
				}
				break;
			case ActObj.A_WUDJ:
				// 舞蹈家
				if (!hide_place) {
					FootOb.transform.localScale = FootOb.transform.localScale * 0.2f * tmp_rate;
				} else {
					FootOb.transform.localScale = FootOb.transform.localScale * 0.5f * tmp_rate;
				}
				break;
			case ActObj.A_TEACHER:
			case ActObj.A_SOLDIER:
				// 老师、兵
				if (!hide_place) {
					FootOb.transform.localScale = FootOb.transform.localScale * 0.4f * tmp_rate;
				} else {
					FootOb.transform.localScale = FootOb.transform.localScale * 0.8f * tmp_rate;
				}
				break;
			default:
				//banma, changjinlu, chushi, huajia, yinyuejia, yisheng, kuaidi, jingcha
				if (!hide_place) {
					FootOb.transform.localScale = FootOb.transform.localScale * 0.5f * tmp_rate;
				} else {
					FootOb.transform.localScale = FootOb.transform.localScale * 1.2f * tmp_rate;
				}
				break;
		}

		return FootOb;
	}
		
	public void put_step_obj(GameObject ob) {
		if (ob == null) return;
		if (ob.activeSelf) {
			ob.SetActive (false);
		}
	}
		
	private void clear_steps() {
	}
}
