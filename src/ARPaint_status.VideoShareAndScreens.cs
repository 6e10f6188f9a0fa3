/*
 * Runs the video-sharing flow for a recording, closes the photo and video share panels, switches
 * between the home menu and the AR scan screen, and steps through the tutorial pages. Share
 * buttons enter through bu_share_video, which starts upload coroutines and sets vodUpLoading. The
 * share coroutines read the upload's URLs from the VodCosUpload component and pass them to one
 * builder per platform, which calls ssdk.ShareContent. Entering and leaving scan mode start and
 * stop the Vuforia camera and reset shared flags such as isSharing, cur_game_stat and app_stat.
 * The tutorial keeps its position in des_index, and the back and next handlers move it between
 * pages 1 and 7.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using cn.sharerec;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;

public partial class ARPaint_status : MonoBehaviour
{
	/// <summary>
	/// Coroutine for buttons 3–5. It polls vodUpLoading every 0.6 s until the flag is cleared, then
	/// shares only if VodCosUpload returned a share URL; otherwise it shows share_note. If
	/// vodUpLoading is already false on entry, nothing is shared and only isSharing is reset, which
	/// happens on every path.
	/// </summary>
	private IEnumerator _video_share_to(int index)
	{
		Debug.Log("torvemex: _video_share_to enter ");
		if (vodUpLoading)
		{
			while (vodUpLoading)
			{
				yield return new WaitForSeconds(0.6f);
			}
			// A null share URL after the wait is the only sign of a failed upload that this
			// coroutine checks.
			if (gameObject.GetComponent<VodCosUpload>().GetVodShareUrl() != null)
			{
				share_video_panel.SetActive(false);
				_try_freeze_all();
				// Every path that closes share_video_panel unloads and clears its sprite in this
				// same way.
				if (share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite != null)
				{
					Resources.UnloadAsset(share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite);
					share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = null;
				}
				// Index values follow bu_share_video's idx. Any other value shares nothing but
				// still clears isSharing.
				switch (index)
				{
				case 3:
					_share_video_qq();
					break;
				case 4:
					_share_video_qq_space();
					break;
				case 5:
					_share_video_weibo();
					break;
				}
			}
			else
			{
				share_note.SetActive(true);
			}
		}
		isSharing = false;
		Debug.Log("torvemex: _video_share_to exit ");
	}

	/// <summary>
	/// Coroutine for link-based shares: 1 is WeChat, 2 is WeChat Moments and 5 is Weibo. It waits
	/// briefly, hides the panel, and waits for end of frame before releasing the panel sprite. It
	/// then shares without checking vodUpLoading or whether a URL exists, and always shows
	/// share_note afterwards.
	/// </summary>
	private IEnumerator _video_link_share_to(int index)
	{
		yield return new WaitForSeconds(0.01f);
		share_video_panel.SetActive(false);
		yield return new WaitForEndOfFrame();
		if (share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite != null)
		{
			Resources.UnloadAsset(share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite);
			share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = null;
		}
		_try_freeze_all();
		switch (index)
		{
		case 1:
			_share_video_wechat();
			break;
		case 2:
			_share_video_wechat_m();
			break;
		case 5:
			_share_video_weibo();
			break;
		}
		share_note.SetActive(true);
		isSharing = false;
	}

	/// <summary>
	/// Builds a video-type share from the upload's share URL and cover URL, with a title taken from
	/// obj_share_video_title at index act_obj_cur. It registers OnShareResultHandler on ssdk before
	/// sending to WeChat, so the result is reported back to this class.
	/// </summary>
	private void _share_video_wechat()
	{
		Debug.Log("torvemex: _share_video_wechat enter");
		ShareContent shareContent = new ShareContent();
		shareContent.SetText("小猴元宝出品");
		shareContent.SetTitle(obj_share_video_title[(int)act_obj_cur]);
		shareContent.SetUrl(gameObject.GetComponent<VodCosUpload>().GetVodShareUrl());
		shareContent.SetShareType(ShareSDK.CONTENT_TYPE_VIDEO);
		shareContent.SetImageUrl(gameObject.GetComponent<VodCosUpload>().GetVodCoverUrl());
		ssdk.shareHandler = OnShareResultHandler;
		ssdk.ShareContent(PlatformType.WeChat, shareContent);
		Debug.Log("torvemex: _share_video_wechat exit");
	}

	/// <summary>
	/// Has the same content as the WeChat variant but no fixed text line, and targets Moments.
	/// ssdk.shareHandler stays as whatever was last assigned.
	/// </summary>
	public void _share_video_wechat_m()
	{
		Debug.Log("torvemex: _share_video_wechat_m enter ");
		ShareContent shareContent = new ShareContent();
		shareContent.SetTitle(obj_share_video_title[(int)act_obj_cur]);
		shareContent.SetUrl(gameObject.GetComponent<VodCosUpload>().GetVodShareUrl());
		shareContent.SetShareType(ShareSDK.CONTENT_TYPE_VIDEO);
		shareContent.SetImageUrl(gameObject.GetComponent<VodCosUpload>().GetVodCoverUrl());
		ssdk.ShareContent(PlatformType.WeChatMoments, shareContent);
		Debug.Log("torvemex: _share_video_wechat_m exit ");
	}

	/// <summary>
	/// QQ gets a webpage-type share. Its title link is the raw video URL from GetVodVideoUrl rather
	/// than the share-page URL, and the title string goes into SetText.
	/// </summary>
	private void _share_video_qq()
	{
		Debug.Log("torvemex: _share_video_qq enter ");
		ShareContent shareContent = new ShareContent();
		shareContent.SetText(obj_share_video_title[(int)act_obj_cur]);
		shareContent.SetImageUrl(gameObject.GetComponent<VodCosUpload>().GetVodCoverUrl());
		shareContent.SetTitleUrl(gameObject.GetComponent<VodCosUpload>().GetVodVideoUrl());
		shareContent.SetShareType(ContentType.Webpage);
		ssdk.ShareContent(PlatformType.QQ, shareContent);
		Debug.Log("torvemex: _share_video_qq exit ");
	}

	/// <summary>
	/// QZone also links the raw video URL through SetTitleUrl, but it keeps the video content type.
	/// </summary>
	private void _share_video_qq_space()
	{
		Debug.Log("torvemex: _share_video_qq_space enter ");
		ShareContent shareContent = new ShareContent();
		shareContent.SetText("小猴元宝出品");
		shareContent.SetTitle(obj_share_video_title[(int)act_obj_cur]);
		shareContent.SetTitleUrl(gameObject.GetComponent<VodCosUpload>().GetVodVideoUrl());
		shareContent.SetImageUrl(gameObject.GetComponent<VodCosUpload>().GetVodCoverUrl());
		shareContent.SetShareType(ShareSDK.CONTENT_TYPE_VIDEO);
		ssdk.ShareContent(PlatformType.QZone, shareContent);
		Debug.Log("torvemex: _share_video_qq_space exit ");
	}

	/// <summary>
	/// Weibo receives text only: a fixed caption with the share URL appended, so the link travels
	/// inside the text body.
	/// </summary>
	private void _share_video_weibo()
	{
		Debug.Log("torvemex: _share_video_weibo enter ");
		ShareContent shareContent = new ShareContent();
		shareContent.SetText("小猴元宝出品 AR欢乐涂视频 " + gameObject.GetComponent<VodCosUpload>().GetVodShareUrl());
		shareContent.SetShareType(0);
		ssdk.ShareContent(PlatformType.SinaWeibo, shareContent);
		Debug.Log("torvemex: _share_video_weibo enter ");
	}

	/// <summary>
	/// Share button handler. For idx 1–2 it uploads a cover picture first, then starts the ShareRec
	/// upload with argument 0 and calls post_video_file_server. For idx 3–5 it starts the upload
	/// with argument 1 and lets _video_share_to wait on it. Any other idx only sets overUI.
	/// </summary>
	public void bu_share_video(int idx)
	{
		overUI = 1;
		switch (idx)
		{
		case 1:
		case 2:
			if (!upload_spinner.activeSelf)
			{
				upload_spinner.SetActive(true);
			}
			// _video_share_to waits only while this flag is true, so the flag is raised before any
			// coroutine that reads it starts.
			vodUpLoading = true;
			if (_upload_cover_pic())
			{
				Debug.Log("torvemex: after _upload_cover_pic == true ");
				_upload_ShareRec_new_video(0);
				app_stat = APP_STAT.TO_SHARE;
				StartCoroutine(_async_vod_upload_progress_back());
				StartCoroutine(post_video_file_server(idx));
				break;
			}
			// A failed cover upload rolls back this branch. It hides the spinner, shows a network
			// message for 1.5 s, closes the panel and releases its sprite, and clears vodUpLoading
			// and isSharing.
			Debug.LogError("torvemex: get cover file url failed!!");
			if (upload_spinner.activeSelf)
			{
				upload_spinner.SetActive(false);
			}
			StartCoroutine(showMsg_delay("请检查网络", 1.5f));
			if (share_video_panel.activeSelf)
			{
				share_video_panel.SetActive(false);
				if (share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite != null)
				{
					Resources.UnloadAsset(share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite);
					share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = null;
				}
			}
			vodUpLoading = false;
			isSharing = false;
			break;
		case 3:
		case 4:
		case 5:
			_upload_ShareRec_new_video(1);
			// The flag is set before _video_share_to starts. If it were false at that point, the
			// coroutine would skip both the wait and the share.
			vodUpLoading = true;
			app_stat = APP_STAT.TO_SHARE;
			StartCoroutine(_async_vod_upload_progress());
			StartCoroutine(_video_share_to(idx));
			break;
		}
	}

	/// <summary>
	/// Closes the video share panel and note but keeps the recorded file. bu_share_video_exit_only
	/// also deletes that file.
	/// </summary>
	public void bu_share_video_exit()
	{
		overUI = 1;
		share_video_panel.SetActive(false);
		share_note.SetActive(false);
		isSharing = false;
		if (share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite != null)
		{
			Resources.UnloadAsset(share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite);
			share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = null;
		}
	}

	public void bu_share_video_exit_only()
	{
		overUI = 1;
		share_video_panel.SetActive(false);
		share_note.SetActive(false);
		// The last entry of ListLocalVideos is the one deleted. For example, ids {11, 12, 13}
		// remove the file for 13. An empty list, or a path with no file, deletes nothing.
		long[] lvList = ShareREC.ListLocalVideos();
		if (lvList.Length > 0 && File.Exists(ShareREC.GetLocalVideoPath(lvList[lvList.Length - 1])))
		{
			File.Delete(ShareREC.GetLocalVideoPath(lvList[lvList.Length - 1]));
		}
		isSharing = false;
		if (share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite != null)
		{
			Resources.UnloadAsset(share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite);
			share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = null;
		}
	}

	/// <summary>
	/// Closes both photo panels and their contents, then saves the shot to the gallery
	/// asynchronously. share_exit_only deletes the photo file instead.
	/// </summary>
	public void share_exit()
	{
		overUI = 1;
		if (panel_shot.activeSelf)
		{
			panel_shot.SetActive(false);
		}
		if (share_panel.activeSelf)
		{
			share_panel.SetActive(false);
		}
		_clear_panel_shot();
		_clear_share_panel();
		StartCoroutine(_async_save_to_gallery());
	}

	public void share_exit_only()
	{
		overUI = 1;
		if (panel_shot.activeSelf)
		{
			panel_shot.SetActive(false);
		}
		if (share_panel.activeSelf)
		{
			share_panel.SetActive(false);
		}
		_clear_panel_shot();
		_clear_share_panel();
		// Deletes only when a path is set and the file still exists, so a second call finds
		// nothing to delete.
		if (photo_path != null && File.Exists(photo_path))
		{
			File.Delete(photo_path);
			Debug.Log("torvemex: delete photo: " + photo_path);
		}
	}

	/// <summary>
	/// When focus returns during scanning or the works view, the two server coroutines are retried
	/// while ssdk_ready is still false.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus)
		{
			Debug.Log("torvemex: OnApplicationFocus true");
			if ((cur_game_stat == GameState.IN_SCAN || cur_game_stat == GameState.IN_WORKS) && !ssdk_ready)
			{
				StartCoroutine(acc_ping_server());
				StartCoroutine(acc_diy_list_server());
			}
		}
		else
		{
			Debug.Log("torvemex: OnApplicationFocus false");
		}
	}

	/// <summary>
	/// When the app is paused with web_cam_enabled false, it gets its own pid from Android's
	/// Process class and kills itself, so it never resumes from this state.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (!web_cam_enabled && pauseStatus)
		{
			Debug.Log("torvemex: OnApplicationPause ");
			AndroidJavaClass androidJavaClass = new AndroidJavaClass("android.os.Process");
			int num = androidJavaClass.CallStatic<int>("myPid", new object[0]);
			Debug.Log("OnApplicationPause: kill self " + num);
			androidJavaClass.CallStatic("killProcess", num);
		}
	}

	public void bu_notes_in_home()
	{
		uiSets.show_notes(false);
	}

	/// <summary>
	/// Does nothing until readed is true, or while the notes, the esc dialog or the ending screen
	/// is visible. With web_cam_enabled false it shows the notes and plays the prompt sound instead
	/// of entering scan mode. The record and switch button materials are reset on both paths.
	/// </summary>
	public void enter_scan_ui()
	{
		if (!readed)
		{
			return;
		}
		if (menu_bu.bu_notes.activeSelf || uiSets.ui_esc.gameObject.activeSelf || ui_ending.activeSelf)
		{
			return;
		}
		if (!web_cam_enabled)
		{
			uiSets.show_notes(true);
			if (camera_note_sound != null && !camera_note_sound.isPlaying)
			{
				camera_note_sound.Play();
			}
		}
		else
		{
			Debug.Log("torvemex: web_cam is ready");
			// Unloads the home background texture on mat_plane_bg and runs UnloadUnusedAssets
			// before scan mode starts the AR camera.
			if (UIMaterial.mat_plane_bg.mainTexture != null)
			{
				Resources.UnloadAsset(UIMaterial.mat_plane_bg.mainTexture);
				UIMaterial.mat_plane_bg.mainTexture = null;
			}
			Resources.UnloadUnusedAssets();
			enter_scan_ui_func();
		}
		ScanUI.bu_rec_start.GetComponent<Image>().material = UIMaterial.mat_rec_off;
		ScanUI.bu_switch.GetComponent<Image>().material = UIMaterial.mat_cam_back;
	}

	/// <summary>
	/// Switches to scan mode. It starts the server coroutines if needed, swaps canvases, and
	/// replaces ShowingCam with uv_camera at depth -2. It closes every share panel, starts the back
	/// camera, and resets the per-scan flags. The frame rate is capped at 25 here and lowered to 15
	/// when scan mode is left.
	/// </summary>
	private void enter_scan_ui_func()
	{
		if (!ssdk_ready)
		{
			StartCoroutine(acc_ping_server());
			StartCoroutine(acc_diy_list_server());
		}
		UIAudio.the_music.volume = 0.4f;
		uiSets.main_canvas.SetActive(false);
		uiSets.scan_canvas.SetActive(true);
		uiSets.home_hide();
		_unload_home_bg_texture();
		ShowingCam.gameObject.SetActive(false);
		uv_camera.gameObject.SetActive(true);
		uv_camera.depth = -2f;
		cur_game_stat = GameState.IN_SCAN;
		bu_spread_all_buttons();
		uiSets.main_note.GetComponent<Text>().text = string.Empty;
		objs_home.SetActive(true);
		menu_bu.reg_input_group.SetActive(false);
		menu_bu.Input_SN.gameObject.SetActive(false);
		if (share_video_panel.activeSelf)
		{
			share_video_panel.SetActive(false);
		}
		if (share_note.activeSelf)
		{
			share_note.SetActive(false);
		}
		if (panel_shot.activeSelf)
		{
			panel_shot.SetActive(false);
		}
		if (share_panel.activeSelf)
		{
			share_panel.SetActive(false);
		}
		Application.targetFrameRate = 25;
		_start_ar_camera(0);
		cam_front = false;
		scan_logo.gameObject.SetActive(false);
		is_eating = false;
		hunting_stat = 0;
		obj_touching = 0;
		going_drink = 0;
		IsShowing = false;
		ScanUI.bu_play.GetComponent<Image>().material = UIMaterial.mat_ani_stop;
		is_speaking = false;
		env_changing = false;
		ScanUI.bu_scan_speak.GetComponent<Image>().material = UIMaterial.mat_speak_off;
		ScanUI.bu_scan_diy.gameObject.SetActive(false);
		is_scaning = 0;
		wait_for_shot = 0;
		wait_for_paint = 0;
		first_show_done = false;
		isSharing = false;
		diy_working = 0;
		Application.targetFrameRate = 25;
		// check_mute_key runs only while note_retry is below 2, and the counter is reset to 0 each
		// time it runs.
		if (note_retry < 2)
		{
			note_retry = 0;
			StartCoroutine(check_mute_key(true));
		}
		StartCoroutine(_handle_helps_scan());
	}

	/// <summary>
	/// Stops and deinitialises the camera, then stops the object tracker when Vuforia is enabled.
	/// It undoes _start_ar_camera.
	/// </summary>
	private void _stop_ar_camera()
	{
		if (CameraDevice.Instance != null)
		{
			CameraDevice.Instance.Stop();
			CameraDevice.Instance.Deinit();
			if (VuforiaRuntimeUtilities.IsVuforiaEnabled())
			{
				tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
				if (tracker != null)
				{
					tracker.Stop();
				}
			}
		}
	}

	/// <summary>
	/// id 0 opens the back camera and any other value opens the front camera. If Init succeeds but
	/// Start fails, it returns before the tracker starts; if Init fails, it still starts the
	/// tracker. For the front camera, freeze_bg is rotated to (-90, 180, 0) unless freeze_stat is
	/// INIT.
	/// </summary>
	private void _start_ar_camera(int id)
	{
		if (CameraDevice.Instance != null)
		{
			if (id == 0)
			{
				if (CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK))
				{
					if (!CameraDevice.Instance.Start())
					{
						return;
					}
					CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
				}
			}
			else
			{
				if (CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_FRONT))
				{
					if (!CameraDevice.Instance.Start())
					{
						return;
					}
					CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
				}
				if (freeze_stat != FreezeState.INIT)
				{
					freeze_bg.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
				}
			}
			if (VuforiaRuntimeUtilities.IsVuforiaEnabled())
			{
				tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
				if (tracker != null)
				{
					tracker.Start();
				}
			}
		}
	}

	/// <summary>
	/// Defers _stop_ar_camera to the end of the current frame.
	/// </summary>
	private IEnumerator _asyn_stop_ar_cam()
	{
		yield return new WaitForEndOfFrame();
		_stop_ar_camera();
	}

	/// <summary>
	/// Before leaving scan mode, each active AR object not already in the "idle" state is shrunk to
	/// 0.01 and forced to play idle. It is rechecked up to 10 times at 0.1 s intervals, so at most
	/// about 1 s per object. Objects without an Animator are skipped, and the teardown in
	/// _sync_exit_scan runs last.
	/// </summary>
	private IEnumerator _asyn_exit_scan()
	{
		foreach (AR_OBJ aob in ar_objs)
		{
			if (aob == null || !aob.scan_obj.activeSelf)
			{
				continue;
			}
			for (int i = 0; i < 10; i++)
			{
				Animator animator = aob.scan_obj.GetComponent<Animator>();
				if (animator == null)
				{
					animator = aob.scan_obj.GetComponentInChildren<Animator>();
				}
				if (animator == null)
				{
					break;
				}
				AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
				if (animatorStateInfo.IsName("idle"))
				{
					break;
				}
				aob.scan_obj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
				animator.Play("idle");
				yield return new WaitForSeconds(0.1f);
			}
		}
		_sync_exit_scan();
	}

	/// <summary>
	/// Returns to the home menu. It disables mic events, stops any running recording with a handler
	/// that ignores the result, and closes share panels while releasing their sprites. It stops the
	/// camera at end of frame, sets the frame rate to 15 and music volume to 0.1, and releases
	/// help, record and registration assets before game_init.
	/// </summary>
	private void _sync_exit_scan()
	{
		Messenger.Broadcast(ARPaintEvent.MIC_VOC_DISABLE);
		_load_home_bg_texture();
		uiSets.home_show();
		uiSets.main_canvas.SetActive(true);
		uiSets.scan_canvas.SetActive(false);
		if (isREC)
		{
			if (ShareREC.IsAvailable())
			{
				ShareREC.OnRecorderStoppedHandler = onStopped_none;
				ShareREC.StopRecorder();
			}
			isREC = false;
			cur_time_value.gameObject.SetActive(false);
		}
		if (share_video_panel.activeSelf)
		{
			share_video_panel.SetActive(false);
			if (share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite != null)
			{
				Resources.UnloadAsset(share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite);
				share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = null;
			}
		}
		if (share_note.activeSelf)
		{
			share_note.SetActive(false);
		}
		if (share_panel.activeSelf)
		{
			share_panel.SetActive(false);
			_clear_share_panel();
		}
		if (upload_spinner.activeSelf)
		{
			upload_spinner.SetActive(false);
		}
		_clear_panel_shot();
		StartCoroutine(_asyn_stop_ar_cam());
		Application.targetFrameRate = 15;
		_stop_all_anims();
		ani_sound.Stop();
		UIAudio.the_music.Play();
		UIAudio.the_music.volume = 0.1f;
		cur_game_stat = GameState.IN_MENU;
		objs_home.SetActive(false);
		if (menu_bu.reg_group.activeSelf)
		{
			menu_bu.reg_group.SetActive(false);
			if (menu_bu.marker_popup.image.sprite != null)
			{
				Resources.UnloadAsset(menu_bu.marker_popup.image.sprite);
				menu_bu.marker_popup.image.sprite = null;
			}
		}
		_ui_obj_unload(menu_bu.bu_notes);
		if (menu_bu.reg_input_group.activeSelf)
		{
			menu_bu.reg_input_group.SetActive(false);
		}
		if (menu_bu.Input_SN.gameObject.activeSelf)
		{
			menu_bu.Input_SN.gameObject.SetActive(false);
		}
		isSharing = false;
		helps_stat = 0;
		_stop_helps();
		if (rec_start_clip != null)
		{
			Resources.UnloadAsset(rec_start_clip);
			rec_start_clip = null;
		}
		if (rec_stop_clip != null)
		{
			Resources.UnloadAsset(rec_stop_clip);
			rec_stop_clip = null;
		}
		// Registration assets are unloaded only when the input group's RawImage texture is set.
		// hand_ico_sprites is emptied so a later load starts from an empty list.
		if (menu_bu.reg_input_group.GetComponent<CanvasRenderer>().GetComponent<RawImage>().texture != null)
		{
			Resources.UnloadAsset(menu_bu.reg_input_group.GetComponent<CanvasRenderer>().GetComponent<RawImage>().texture);
			menu_bu.reg_input_group.GetComponent<CanvasRenderer>().GetComponent<RawImage>().texture = null;
			if (menu_bu.reg_input_title.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite != null)
			{
				Resources.UnloadAsset(menu_bu.reg_input_title.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite);
				menu_bu.reg_input_title.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = null;
			}
			for (int i = 0; i < menu_bu.reg_num.Length; i++)
			{
				if (menu_bu.reg_num[i].image.sprite != null)
				{
					Resources.UnloadAsset(menu_bu.reg_num[i].image.sprite);
					menu_bu.reg_num[i].image.sprite = null;
				}
			}
			foreach (Sprite hand_ico_sprite in hand_ico_sprites)
			{
				Resources.UnloadAsset(hand_ico_sprite);
			}
			hand_ico_sprites.Clear();
			if (menu_bu.reg_input_help.texture != null)
			{
				Resources.UnloadAsset(menu_bu.reg_input_help.texture);
				menu_bu.reg_input_help.texture = null;
			}
		}
		if (help_touch_sprites.Count > 0)
		{
			_unload_help_sprite(help_touch_sprites);
		}
		if (help_move_sprites.Count > 0)
		{
			_unload_help_sprite(help_move_sprites);
		}
		if (help_play_sprites.Count > 0)
		{
			_unload_help_sprite(help_play_sprites);
		}
		for_parents.unload();
		game_init();
	}

	/// <summary>
	/// Starts the coroutine, so animations can return to idle before the synchronous teardown.
	/// </summary>
	public void exit_scan_ui()
	{
		StartCoroutine(_asyn_exit_scan());
	}

	/// <summary>
	/// des_index 1 shows only the next button, 2–4 show both buttons, and any other value hides
	/// both.
	/// </summary>
	private void _des_stat_update()
	{
		switch (des_index)
		{
		case 1:
			bu_des_up.SetActive(false);
			bu_des_next.SetActive(true);
			break;
		case 2:
		case 3:
		case 4:
			bu_des_up.SetActive(true);
			bu_des_next.SetActive(true);
			break;
		default:
			bu_des_up.SetActive(false);
			bu_des_next.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Needs des_index between 1 and 4, because it loads page des_index - 1 into ui_des0 and
	/// indexes m_des_raw with it. It highlights that raw image with mat_des_bu_on and loads the
	/// sheep picture only on page 4.
	/// </summary>
	private void _des_showing()
	{
		ui_des0.unload_des(0);
		ui_des0.load_des(0, des_index - 1);
		foreach (RawImage rawImage in m_des_raw)
		{
			rawImage.GetComponent<RawImage>().material = mat_des_bu_off;
		}
		m_des_raw[des_index - 1].GetComponent<RawImage>().material = mat_des_bu_on;
		_ui_img_unload(img_sheep);
		switch (des_index)
		{
		case 1:
			text_des_des.text = "购买AR欢乐涂实体图示，任选一页，涂上喜欢的颜色";
			break;
		case 2:
			text_des_des.text = "点击开始图标，进入扫描功能";
			break;
		case 3:
			text_des_des.text = "摄像头对准整个涂鸦作品，距离20到40厘米. 尽量保持垂直，光照环境适中";
			break;
		case 4:
			text_des_des.text = "接下来就是见证奇迹的时刻";
			_ui_img_load(img_sheep, "pics/sheep");
			break;
		}
	}

	/// <summary>
	/// Unloads the cached tutorial clips and empties the list, so the next _des_speaking call
	/// reloads every clip.
	/// </summary>
	private void _unload_des_clips()
	{
		for (int i = 0; i < des_clips.Count; i++)
		{
			if (des_clips[i] != null)
			{
				Resources.UnloadAsset(des_clips[i]);
			}
		}
		des_clips.Clear();
	}

	/// <summary>
	/// Loads every des_audio_path clip into des_clips on first use, then plays clip idx once. idx
	/// must be below the list length; for example, page 3 plays des_clips[2].
	/// </summary>
	private void _des_speaking(int idx)
	{
		if (des_clips.Count == 0)
		{
			for (int i = 0; i < des_audio_path.Length; i++)
			{
				des_clips.Add(Resources.Load<AudioClip>(des_audio_path[i]));
			}
		}
		m_bu_des_audio.PlayOneShot(des_clips[idx]);
	}

	private void _des_stop_all_speaking()
	{
		if (m_bu_des_audio.isPlaying)
		{
			m_bu_des_audio.Stop();
		}
	}

	/// <summary>
	/// Back button. Pages 2–4 step back within ui_des0; for example, 3 becomes 2, shows page 2 and
	/// plays clip 1. Page 5 returns to page 4 by reloading ui_des0 and cleaning the three panels.
	/// Pages 6 and 7 open the previous panel and play clip 4.
	/// </summary>
	public void bu_des_up_func()
	{
		switch (des_index)
		{
		case 2:
		case 3:
		case 4:
			des_index--;
			_des_stop_all_speaking();
			_des_showing();
			_des_speaking(des_index - 1);
			_des_stat_update();
			break;
		case 5:
			uiSets.ui_des.SetActive(true);
			ui_des0.load();
			uiSets.ui_des_bu1.SetActive(false);
			ui_des1.clean();
			uiSets.ui_des_bu2.SetActive(false);
			ui_des2.clean();
			uiSets.ui_des_bu3.SetActive(false);
			ui_des3.clean();
			des_index = 4;
			_des_stop_all_speaking();
			_des_showing();
			_des_speaking(des_index - 1);
			_des_stat_update();
			break;
		case 6:
			_des_speaking(4);
			uiSets.ui_des.SetActive(false);
			ui_des0.clean();
			uiSets.ui_des_bu3.SetActive(false);
			ui_des3.clean();
			uiSets.ui_des_bu2.SetActive(false);
			ui_des2.clean();
			uiSets.ui_des_bu1.SetActive(true);
			ui_des1.load();
			des_index = 5;
			break;
		case 7:
			_des_speaking(4);
			uiSets.ui_des.SetActive(false);
			ui_des0.clean();
			uiSets.ui_des_bu3.SetActive(false);
			ui_des3.clean();
			uiSets.ui_des_bu2.SetActive(true);
			ui_des2.load();
			uiSets.ui_des_bu1.SetActive(false);
			ui_des1.clean();
			des_index = 6;
			break;
		}
	}

	/// <summary>
	/// Next button. Pages 1–3 advance within ui_des0, 4 opens ui_des1, 5 opens ui_des2, and 6 opens
	/// ui_des3 with clip 5. Page 7 has no next step. Each transition cleans the panels it does not
	/// show, so only one tutorial panel stays loaded.
	/// </summary>
	public void bu_des_next_func()
	{
		switch (des_index)
		{
		case 1:
		case 2:
		case 3:
			uiSets.ui_des.SetActive(true);
			ui_des0.load();
			des_index++;
			_des_stop_all_speaking();
			_des_showing();
			_des_speaking(des_index - 1);
			_des_stat_update();
			break;
		case 4:
			uiSets.ui_des.SetActive(false);
			ui_des0.clean();
			uiSets.ui_des_bu3.SetActive(false);
			ui_des3.clean();
			uiSets.ui_des_bu2.SetActive(false);
			ui_des2.clean();
			uiSets.ui_des_bu1.SetActive(true);
			ui_des1.load();
			_des_speaking(4);
			des_index = 5;
			break;
		case 5:
			_des_speaking(4);
			uiSets.ui_des.SetActive(false);
			ui_des0.clean();
			uiSets.ui_des_bu1.SetActive(false);
			ui_des1.clean();
			uiSets.ui_des_bu2.SetActive(true);
			ui_des2.load();
			uiSets.ui_des_bu3.SetActive(false);
			ui_des3.clean();
			des_index = 6;
			break;
		case 6:
			uiSets.ui_des.SetActive(false);
			ui_des0.clean();
			uiSets.ui_des_bu1.SetActive(false);
			ui_des1.clean();
			uiSets.ui_des_bu2.SetActive(false);
			ui_des2.clean();
			uiSets.ui_des_bu3.SetActive(true);
			ui_des3.load();
			des_index = 7;
			_des_speaking(5);
			break;
		}
	}
}
