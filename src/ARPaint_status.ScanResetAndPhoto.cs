/*
 * Resets the AR painting scene, captures the object's UV texture and takes screenshots for the
 * photo and share panels. _fresh_uv renders the UV camera into a temporary square texture and
 * saves it under the current object's name. If the object is still in the scan area, it plays a
 * light effect and moves on to the painted display; if not, it falls back to game_init. game_init
 * stops environment effects and starts _asyn_scan_reset, which steers active objects' animators to
 * "idle" before _sync_scan_reset clears flags, UI, transforms, textures and audio. The screenshot
 * button sets isShot and hides buttons; GrabScreenshot then builds a 40% preview, and wait_1 shows
 * it with the share panel.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using System.IO;
using UnityEngine.UI;

public partial class ARPaint_status : MonoBehaviour
{
	/// <summary>
	/// The capture runs only when _is_scan_in_area is true on entry. If that check fails on entry,
	/// or fails again after the file is saved, the scene is reset through game_init.
	/// </summary>
	private IEnumerator _fresh_uv()
	{
		if (_is_scan_in_area ()) {
			uv_camera.gameObject.SetActive(true);
			uv_camera.depth = 3;
			// Both sides come from TextureShot.height, so the target is square and TextureShot
			// must be non-null here; a height of 720 gives a 720x720 render texture.
			RenderTexture rt = RenderTexture.GetTemporary (TextureShot.height, TextureShot.height);
			uv_camera.targetTexture = rt;
			// Waits for the end of the frame before rendering and reading back, so ReadPixels sees
			// a completed render.
			yield return new WaitForEndOfFrame ();
			uv_camera.Render ();
			// The readback texture takes the render texture's size and is destroyed after saving,
			// so each call allocates a new one.
			if (uvTextureShot_tmp == null) {
				uvTextureShot_tmp = new Texture2D (rt.width, rt.height, TextureFormat.RGB24, false);
			}
			// ReadPixels reads from RenderTexture.active, so rt must be active first; it is set
			// back to null before rt is released.
			RenderTexture.active = rt;
			uvTextureShot_tmp.ReadPixels (new Rect (0, 0, rt.width, rt.height), 0, 0);
			uvTextureShot_tmp.Apply ();

			RenderTexture.active = null;
			uv_camera.targetTexture = null;
			RenderTexture.ReleaseTemporary (rt);
			// Lowering the depth and deactivating the UV camera stops it from drawing over the
			// normal view after the capture.
			uv_camera.depth = -2;
			uv_camera.gameObject.SetActive(false);
			// obj_names is indexed by act_obj_cur, so act_obj_cur must be a valid object index
			// here, not NONE.
			tex_dest = Application.persistentDataPath + "/TEX_" + obj_names [(int)act_obj_cur];
			_save_tex_file (uvTextureShot_tmp, tex_dest);
			UnityEngine.Object.DestroyImmediate (uvTextureShot_tmp);
			uvTextureShot_tmp = null;
			yield return new WaitForSeconds (0.1f);
			// The scan-area check is repeated after a short pause; its result decides between
			// continuing to the painted state and a full reset.
			if (_is_scan_in_area ()) {
				uv_stat = 0;
				if (scan_obj != null && fx_on != 0) {
					// The comparison uses the value before the increment, so ani_num runs from 0
					// to 100 and then wraps to 0. The modulo spreads it over light_ani: with 3
					// effects, ani_num 4 selects effect 1.
					if (ani_num++ > 99) {
						ani_num = 0;
					}
					light_ani [ani_num % light_ani.Count].transform.position = scan_obj.transform.position;
					light_ani [ani_num % light_ani.Count].SetActive (true);
					light_ani [ani_num % light_ani.Count].GetComponent<ParticleSystem> ().Play ();

					lighting_time = 0.01f;
					light_on = true;
				}
				Debug.Log ("jdoe: Light Ani playing");


				// The shot becomes the painted state first, and only then does the object get its
				// first show.
				_shoted_to_painted ();
				_obj_first_show ();
			} else {
				game_init ();
			}
		} else {
			game_init ();
		}
	}

	/// <summary>
	/// Shows the message, waits delay seconds, then hides it by replacing it with a single space.
	/// </summary>
	private IEnumerator showMsg_delay (string str, float delay)
	{
		ShowMsg (str, true);
		yield return new WaitForSeconds(delay);
		ShowMsg(" ", false);
	}

	private void _stop_all_anims()
	{
		foreach (AR_OBJ obj in ar_objs) {
			if (obj != null) {
				obj.scan_stop_anims ();
			}
		}
	}
	private void _scan_stop_all_talking()
	{
		_common_stop_all_talking ();
		UIAudio.audio_scan_true.Stop ();
		UIAudio.audio_scan_false.Stop ();
	}

	/// <summary>
	/// Resets every non-null object, disables all places, silences talking and place sounds, and
	/// hides monkey_tree if it is shown.
	/// </summary>
	private void _scan_disable_all_objs()
	{
		foreach (AR_OBJ obj in ar_objs) {
			if(obj != null){
				obj.scan_obj_reset ();
			}
		}
		ScanPlace.disable_all ();
		_scan_stop_all_talking ();
		_place_sounds (false);

		if (monkey_tree.activeSelf) {
			monkey_tree.SetActive (false);
		}
	}

	private void _reset_paint_flag()
	{
		// obj_paint_flags must hold at least ActObj.A_MAX entries; indices 0 to A_MAX-1 are
		// cleared.
		for (int index = 0; index < (int)ActObj.A_MAX; ++index) {
			obj_paint_flags [index] = false;
		}
	}

	/// <summary>
	/// Returns all scan state, buttons and plane overlays to their initial values. act_obj_cur
	/// becomes NONE.
	/// </summary>
	private void _scan_var_init()
	{
		uv_stat = 0;


		tmp_ar_obj = null;
		cur_image_target = null;
		is_shotted = false;
		is_shotting = false;

		Inited = false;
		IsShowing = false;

		is_moving = false;

		ready_play_time = 0;
		isOver = true;
		HasRe = false;

		playing_time = 0;
		first_show_done = false;

		speed_rate = 1.0f;

		lighting_time = 0;
		light_on = false;
		env_changing = false;
		hide_place = true;
		is_speaking = false;
		pre_hunting = false;

		ScanUI.bu_play.GetComponent<UnityEngine.UI.Image>().material = UIMaterial.mat_ani_stop;
		ScanUI.bu_scan_speak.GetComponent<UnityEngine.UI.Image>().material = UIMaterial.mat_speak_off;
		WrongPlane_Image.SetActive (false);

		is_scaning = 0;
		if (cur_scan_plane != null) {
			cur_scan_plane.SetActive (false);
		}
		if (cur_scan_plane_frame != null) {
			cur_scan_plane_frame.SetActive (false);
		}
		SuccessPlane_Image.SetActive (false);

		act_obj_freeze = ActObj.NONE;
		act_obj_pre = ActObj.NONE;
		act_obj_cur = ActObj.NONE;
		// Except in PC debug mode, the NONE selection is also persisted under video_title_sav.
		if (!Debug_on_pc) {
			UnityEngine.PlayerPrefs.SetInt (video_title_sav, (int)act_obj_cur);
		}
		is_eating = false;
		obj_touching = 0;
		going_drink = 0;
		hunting_stat = 0;
		tracing = TraceState.INIT;
		target_changing = false;
		clear_steps ();
		lion_eated = false;
	}

	/// <summary>
	/// For each object whose scan_obj is active, this tries up to 10 times to reach the "idle"
	/// state on layer 0, waiting 0.1 s after each Play, so at most about 1 s per object. It stops
	/// early when the object is already idle or has no Animator. It then performs the synchronous
	/// reset.
	/// </summary>
	private IEnumerator _asyn_scan_reset()
	{
		foreach (AR_OBJ it in ar_objs) {
			if (it != null && it.scan_obj.activeSelf) {
				int trycount = 0;
				while (trycount < 10) {
				// The Animator is looked up on the object itself first, then in its children.
				Animator ani = it.scan_obj.GetComponent<Animator> ();
				if (ani == null) {
					ani = it.scan_obj.GetComponentInChildren<Animator> ();
				}
				if (ani != null) {
					AnimatorStateInfo GanimInfo = ani.GetCurrentAnimatorStateInfo(0);
						if (GanimInfo.IsName ("idle")) {
							break;
						} else {
							ani.Play ("idle");
							yield return new WaitForSeconds(0.1f);
						}
				} else {
					break;
				}
					// Only the Play-and-wait path reaches this increment; both break paths leave
					// the loop without counting.
					++trycount;
				}
			}
		}
		_sync_scan_reset ();
	}

	private void game_init()
	{
		// The environment, effects and DIY state are stopped here, before the coroutine does the
		// rest of the reset a few frames later.
		envs.stop ();
		stop_all_env_fx ();
		diy_working = 0;
		ScanUI.bu_scan_diy.gameObject.SetActive (false);
		_unload_diy_tex();
		StartCoroutine (_asyn_scan_reset ());
	}

	/// <summary>
	/// Clears the state in order: paint flags and wait counters, scan variables, effects and
	/// animation controllers, objects and UV plane, then UI buttons.
	/// </summary>
	private void _sync_scan_reset()
	{
		_reset_paint_flag ();
		wait_for_shot = 0;
		wait_for_paint = 0;

		_scan_var_init ();
		_hide_fx ();
		_reset_ani_ctl ();
		_scan_disable_all_objs ();
		_deactive_all_obj ();
		uv_plane_reset ();
		ScanUI.spread_all_buttons();
		_stop_all_ani_fx ();
		StartCoroutine(_spread_buttongs_ani ());
		if(cur_scan_plane != null)
		{
			cur_scan_plane.SetActive(false);
		}
		if(cur_scan_plane_frame != null)
		{
			cur_scan_plane_frame.SetActive(false);
		}

		// The environment button and the freezes are reset only when neither a recording nor a
		// screenshot is in progress. isShot is cleared afterwards in either case.
		if (!isREC && !isShot) {
			hide_place = true;
			ScanUI.bu_env.GetComponent<Image> ().material = UIMaterial.mat_env_off;
			_unfreee_all ();
		}
		isShot = false;
		freeze_stat = FreezeState.INIT;
		freeze_cam.depth = -3;
		can_realtime = false;
		real_painting = false;
		_scan_stop_all_talking ();
		// Puts objs_home back at the origin with rotate_orig and unit scale, the same placement
		// _init_scan_objs_stat applies when not painting in real time.
		objs_home.transform.position = new Vector3 (0, 0, 0);
		objs_home.transform.localRotation = rotate_orig;
		objs_home.transform.localScale = new Vector3 (1, 1, 1);

		_scan_check_reset ();
		_place_sounds (false);
			// Destroys each runtime texture and nulls its reference, so later null checks treat it
			// as absent.
			if (works_tex != null) {
				UnityEngine.Object.DestroyImmediate (works_tex);
				works_tex = null;
			}
			if (person_tex != null) {
				UnityEngine.Object.DestroyImmediate (person_tex);
				person_tex = null;
			}
			if (person2_tex != null) {
				UnityEngine.Object.DestroyImmediate (person2_tex);
				person2_tex = null;
			}
			if (TextureShot != null) {
				UnityEngine.Object.DestroyImmediate (TextureShot);
				TextureShot = null;
			}

		_piano_unload ();
		_read_clip_unload ();
		_name_clip_unload ();
		_unload_di ();
		if (show_audio.isPlaying) {
			show_audio.Stop ();
		}
		if (UIAudio.audio_note != null && UIAudio.audio_note.isPlaying) {
			UIAudio.audio_note.Stop ();
		}
	}


	private IEnumerator GrabScreenshot()
	{
		// The logo is shown before the frame is captured so it appears in the image, and it is
		// hidden again after readback.
		if (logo_on == 1) {
			scan_logo.gameObject.SetActive (true);
		}
		// The name carries a 14-digit timestamp down to the second, so two shots in the same
		// second get the same path.
		photo_path = photo_dest+"/ARScreenshot"+System.DateTime.Now.ToString("yyyyMMddHHmmss")+".jpg";
		// Waiting for the end of the frame lets ReadPixels copy the finished screen, with the
		// buttons already hidden by bu_scan_ScrShot.
		yield return new WaitForEndOfFrame();
		var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		texture.Apply();
		byte[] bytes = texture.EncodeToJPG();
		int t_w;
		int t_h;
		// The preview is 40% of the screen: 1920x1080 gives 768x432.
		t_w = (int)(texture.width*0.4f);
		t_h = (int)(texture.height*0.4f);
		// ttex is created only when it is null and is released in _clear_panel_shot; otherwise the
		// existing ttex and its size are reused.
		if (ttex == null) {
			ttex = new Texture2D (t_w, t_h, TextureFormat.RGB24, false);
		}

		float incX = (1.0f / t_w);
		float incY = (1.0f / t_h);

		for (int i = 0; i < ttex.height; ++i)
		{
			for (int j = 0; j < ttex.width; ++j)
			{

				// Each preview pixel samples the full capture bilinearly at normalized
				// coordinates; for example, j=384 of width 768 samples u=0.5.
				var newColor = texture.GetPixelBilinear((float)j / ttex.width, (float)i / ttex.height);
				ttex.SetPixel(j, i, newColor);
			}
		}
		ttex.Apply();
		panel_shot.GetComponent<Image> ().sprite = Sprite.Create (ttex, 
			new Rect (0, 0, ttex.width, ttex.height), new Vector2 (.5f, .5f));
		
		// The full-size capture is destroyed once the JPEG bytes and the preview have been taken
		// from it.
		UnityEngine.Object.DestroyImmediate(texture);
		texture = null;
		if (scan_logo.gameObject.activeSelf) {
			scan_logo.gameObject.SetActive (false);
		}
		isShot = false;
		// On Android the path is moved into a subfolder of persistentDataPath, and that folder is
		// created before the JPEG is written there.
		if(Application.platform == RuntimePlatform.Android)
		{
			string folder_name = System.IO.Path.Combine("PELLADORScreenshots", photo_path);
			photo_path = System.IO.Path.Combine(Application.persistentDataPath,folder_name);
			string directory_name = System.IO.Path.GetDirectoryName(photo_path);
			System.IO.Directory.CreateDirectory(directory_name);
		}

		if(Application.platform == RuntimePlatform.Android)
		{
			File.WriteAllBytes(photo_path, bytes);
		}
		// shoted=1 marks the capture as finished; wait_1 then shows the preview and the share
		// options.
		shoted = 1;
		StartCoroutine (wait_1 ());
	}

	/// <summary>
	/// Polls the Android gallery plugin every 0.5 s while the status stays NOTSAVED. It makes at
	/// most 10 calls; the 11th pass, or a missing plugin object, sets TIMEOUT and ends the loop. On
	/// other platforms it returns at once.
	/// </summary>
	private IEnumerator _async_save_to_gallery()
	{
		int count = 0;
		SaveStatus saved = SaveStatus.NOTSAVED;
		if (Application.platform == RuntimePlatform.Android) {
			while (saved == SaveStatus.NOTSAVED) {
				++count;
				if (count > 10) {
					saved = SaveStatus.TIMEOUT;
				} else {
					if (android_gallery_obj != null) {
						saved = (SaveStatus)android_gallery_obj.CallStatic<int> ("addImageToGallery", photo_path);
					} else {
						saved = SaveStatus.TIMEOUT;
					}
				}
				yield return new WaitForSeconds (0.5f);
			} 
		}
	}

	/// <summary>
	/// Hides the preview and destroys both ttex and the sprite built on it, so the next screenshot
	/// creates a fresh preview.
	/// </summary>
	void _clear_panel_shot()
	{
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}		
		if (ttex != null) {
			UnityEngine.Object.DestroyImmediate (ttex);
			ttex = null;
		}
		if (panel_shot.GetComponent<Image> ().sprite != null) {
			UnityEngine.Object.DestroyImmediate (panel_shot.GetComponent<Image> ().sprite);
		}
		panel_shot.GetComponent<Image> ().sprite = null;
	}

	void _clear_share_panel()
	{
		// This sprite comes from Resources.Load, so it is released with UnloadAsset rather than
		// destroyed.
		if (share_panel.GetComponent<Image> ().sprite != null) {
			Resources.UnloadAsset(share_panel.GetComponent<Image> ().sprite);
		}
		share_panel.GetComponent<Image> ().sprite = null;
	}

	/// Scales Texture2D source into ttex, creating ttex with the target dimensions when it does not exist
	void ScaleTexture(Texture2D source,int targetWidth,int targetHeight) {
		// When ttex already exists, the loops use its own size, so targetWidth and targetHeight
		// only matter when ttex is created.
		if (ttex == null) {
			ttex = new Texture2D (targetWidth, targetHeight, TextureFormat.RGB24, false);
		}

		float incX = (1.0f / targetWidth);
		float incY = (1.0f / targetHeight);

		for (int i = 0; i < ttex.height; ++i)
		{
			for (int j = 0; j < ttex.width; ++j)
			{

				var newColor = source.GetPixelBilinear((float)j / ttex.width, (float)i / ttex.height);
				ttex.SetPixel(j, i, newColor);
			}
		}
		ttex.Apply();
	}

	private IEnumerator wait_1()
	{
		// The preview stays alone for 1.2 s; after that the buttons come back unless a recording
		// is running.
		isShot = false;
		panel_shot.SetActive (true);
		yield return new WaitForSeconds (1.2f);
		if (isREC == false) {
			hide_all_buttons(false);
			if (ScanUI.bu_scan_diy.gameObject.activeSelf) {
				ScanUI.bu_scan_diy.gameObject.transform.localScale = new UnityEngine.Vector3 (1f, 1f, 1f);
			}
		}
		// Short-circuit evaluation means _layout_share_photo_panel runs only when ssdk_ready is
		// set. If either condition is false, only the share text is shown.
		if (ssdk_ready && _layout_share_photo_panel()) {
			Debug.Log ("jdoe: befor enable share items");
			share_photo_item.SetActive (true);
			share_photo_text.SetActive (false);
			share_pic_toggle.gameObject.SetActive (true);
			// The background sprite is loaded only when none is set, and _clear_share_panel
			// unloads it again.
			if (share_panel.GetComponent<Image> ().sprite == null) {
				share_panel.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("pics/share_bg");
			}
			share_panel.SetActive (true);
		} else {
			share_photo_item.SetActive (false);
			share_photo_text.SetActive (true);
			share_pic_toggle.gameObject.SetActive (false);
			if (share_panel.GetComponent<Image> ().sprite == null) {
				share_panel.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("pics/share_bg");
			}
			share_panel.SetActive (true);
		}
	}



	public void load_it()
	{



		// Switches to the scene at build index 1 and plays the pop sound.
		SceneManager.LoadScene (1);
		UIAudio.audio_pop.Play ();

	}

	/// <summary>
	/// Only logs the share outcome: the encoded result, the error code and message, or a cancel.
	/// </summary>
	void OnShareResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
	{
		Debug.Log ("jdoe: shareSDK return handler");
		if (state == cn.sharesdk.unity3d.ResponseState.Success)
		{
			Debug.Log("share result :" + MiniJSON.jsonEncode(result));
		}
		else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
		{
			Debug.Log("share result :+fail! error code = " + result["error_code"] +
			          "; error msg = " + result["error_msg"]);
		}else if(state == cn.sharesdk.unity3d.ResponseState.Cancel)
		{
			Debug.Log("cancel !");
		}
	}

	#region 截屏

	/// <summary>
	/// Returns false while the share panel, the preview panel or the video share panel is open.
	/// </summary>
	private bool _can_play()
	{
		if (share_panel.activeSelf || panel_shot.activeSelf) {
			return false;
		}
		if (share_video_panel.activeSelf) {
			return false;
		}
		return true;
	}

	//截屏按钮
	public void bu_scan_ScrShot()
	{
		// overUI is set before the guards, so it is set even when the press is ignored.
		overUI = 1;
		if (!_can_play ()) {
			return;
		}
		if (isREC == true) {
			return;
		}
		// isShot stays true until the capture runs, which blocks a second press from starting
		// another capture.
		if (isShot == true) {
			return;
		}
		isShot = true;

		UIAudio.audio_camera.Play ();

		if (isREC == false) {
			hide_all_buttons(true);
			if (ScanUI.bu_scan_diy.gameObject.activeSelf) {
				// The DIY button is hidden by zero scale rather than deactivated, so the
				// activeSelf checks still see it; wait_1 restores the scale to 1.
				ScanUI.bu_scan_diy.gameObject.transform.localScale = new UnityEngine.Vector3 (0f, 0f, 0f);
			}
		}
		shoted = 0;
		StartCoroutine(GrabScreenshot());
	}


	private void _reset_ani_ctl()
	{
		ani_in_place.init ();
		ani_out_place.init ();
	}
	private void _init_ani_ctl()
	{
		// Turns on animation slot indices per object type, with grouped types sharing one layout.
		// NONE, A_MAX and any type not listed leave both controllers unchanged.
		if (act_obj_cur == ActObj.NONE || act_obj_cur == ActObj.A_MAX) {
			return;
		}
		switch (act_obj_cur) {
		case ActObj.A_BANMA:
		case ActObj.A_CHANGJINLU:
		case ActObj.A_HEMA:
		case ActObj.A_TUONIAO:
			{
				ani_out_place.set_eat (0, true);
				ani_out_place.set_play (0, true);
				ani_in_place.set_eat (0, true);
				ani_in_place.set_play (0, true);
				ani_in_place.set_drink (0, true);
			}
			break;
		case ActObj.A_DAXIANG:
			{
				ani_out_place.set_eat (0, true);
				ani_out_place.set_eat (1, true);
				ani_out_place.set_play (0, true);
				ani_out_place.set_play (1, true);
				ani_in_place.set_eat (0, true);
				ani_in_place.set_eat (1, true);
				ani_in_place.set_play (0, true);
				ani_in_place.set_play (1, true);
				ani_in_place.set_drink (0, true);
			}
			break;
		case ActObj.A_HOUZI:
			{
				ani_out_place.set_eat (0, true);
				ani_out_place.set_eat (1, true);
				ani_out_place.set_play (0, true);
				ani_out_place.set_play (1, true);
				ani_in_place.set_eat (0, true);
				ani_in_place.set_eat (1, true);
				ani_in_place.set_play (0, true);
				ani_in_place.set_play (1, true);
				ani_in_place.set_play (2, true);
				ani_in_place.set_drink (0, true);
			}
			break;
		case ActObj.A_LANG:
			{
				ani_out_place.set_eat (0, true);
				ani_out_place.set_play (0, true);
				ani_out_place.set_play (1, true);
				ani_in_place.set_eat (0, true);
				ani_in_place.set_play (0, true);
				ani_in_place.set_play (1, true);
				ani_in_place.set_drink (0, true);
				ani_in_place.set_hunt (0, true);
			}
			break;
		case ActObj.A_LAOHU:
		case ActObj.A_XIONG:
			{
				ani_out_place.set_eat (0, true);
				ani_out_place.set_play (0, true);
				ani_in_place.set_eat (0, true);
				ani_in_place.set_play (0, true);
				ani_in_place.set_drink (0, true);
				ani_in_place.set_hunt (0, true);
			}
			break;
		case ActObj.A_LION:
			{
				ani_out_place.set_eat (0, true);
				ani_out_place.set_play (0, true);
				ani_in_place.set_eat (0, true);
				ani_in_place.set_play (0, true);
				ani_in_place.set_drink (0, true);
				ani_in_place.set_hunt (0, true);
				ani_in_place.set_hunt (1, true);
				ani_in_place.set_hunt (2, true);
			}
			break;
		case ActObj.A_BALLOON:
		case ActObj.A_HELICOPTER:
			{
				ani_out_place.set_play (0, true);
				ani_out_place.set_play (1, true);
				ani_in_place.set_play (0, true);
				ani_in_place.set_play (1, true);
			}
			break;
		case ActObj.A_BICYCLE:
		case ActObj.A_BUS:
		case ActObj.A_CAR:
		case ActObj.A_EXCAVATOR:
		case ActObj.A_PLANE:
		case ActObj.A_SHIP:
		case ActObj.A_TRAIN:
		case ActObj.A_TRUCK:
			{
				ani_out_place.set_play (0, true);
				ani_in_place.set_play (0, true);
			}
			break;
		case ActObj.A_SOLDIER:
		case ActObj.A_CHUSHI:
		case ActObj.A_WUDJ:
			{
				ani_out_place.set_play (0, true);
				ani_out_place.set_play (1, true);
				ani_out_place.set_play (2, true);
				ani_out_place.set_play (3, true);
				ani_in_place.set_play (0, true);
				ani_in_place.set_play (1, true);
				ani_in_place.set_play (2, true);
				ani_in_place.set_play (3, true);
			}
			break;
		case ActObj.A_TEACHER:
		case ActObj.A_YINYJ:
		case ActObj.A_KUAID:
		case ActObj.A_JINGCH:
		case ActObj.A_HUAJ:
			{
				ani_out_place.set_play (0, true);
				ani_out_place.set_play (1, true);
				ani_out_place.set_play (2, true);
				ani_in_place.set_play (0, true);
				ani_in_place.set_play (1, true);
				ani_in_place.set_play (2, true);
			}
			break;
		case ActObj.A_YISH:
		case ActObj.A_NONGM:
			{
				ani_out_place.set_play (0, true);
				ani_out_place.set_play (1, true);
				ani_in_place.set_play (0, true);
				ani_in_place.set_play (1, true);
			}
			break;
		}
	}

	private void _init_scan_objs_stat()
	{
		// Without real-time painting, the object is reset to the home transform and given its
		// first scan action; with it, the object only takes its real-paint position.
		if(!real_painting){
			objs_home.transform.position = new Vector3 (0, 0, 0);
			objs_home.transform.localRotation = rotate_orig;
			objs_home.transform.localScale = new Vector3 (1, 1, 1);
			ar_objs [(int)act_obj_cur].scan_first_action ();
		}else{
			ar_objs [(int)act_obj_cur].real_paint_position ();
		}
	}

	private bool _need_pause_track()
	{
		// Returns true while either share panel is open.
		if (share_video_panel.activeSelf || share_panel.activeSelf) {
			return true;
		}
		return false;
	}
		#endregion
}
