/*
 * Drives the scan screen's recording, sharing and custom-doll (DIY) flows for the AR painting
 * scene. The record button starts ShareREC screen capture with a start sound, a cover JPEG grab
 * and a one-second counter capped at rec_max_seconds. Stopping goes through the onStopped
 * callback, which opens the video share panel. Cover, photo and texture files are uploaded to
 * object storage through cos. Each upload is then followed by a form POST to a production or test
 * URL, chosen by test_server_flag. The flags isREC, isSharing, vodUpLoading and diy_working are
 * shared by these coroutines and the button handlers, and refuse taps that would overlap work
 * already running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine.UI;
using Vuforia;
using cn.sharesdk.unity3d;
using cn.sharerec;
using SimpleJSON;
using UnityEngine.Networking;


public partial class ARPaint_status : MonoBehaviour {

	#region speak action

	/// <summary>
	/// Before the current object is painted, the first press plays the scan help and later presses
	/// play the note audio, without changing is_speaking. After painting, each press flips between
	/// starting the speak sound with the on material and stopping it with the off material.
	/// _handle_speaking is started only on the start branch.
	/// </summary>
	public void bu_scan_speak_func() {

		// Set before any early return, so refused taps are flagged too.
		overUI = 1;

		if (!_can_play()) return;

		if (obj_paint_flags [(int)act_obj_cur] == false) {

			if (help_scan_done == 0) {
				StartCoroutine (_handle_helps_scan_once());
			} else {
				if (UIAudio.audio_note != null) {
					if (!UIAudio.audio_note.isPlaying) {
						UIAudio.audio_note.Play ();
					}
				}
			}
			return;
		}
	
		if (is_speaking == false) {
			_play_speak_sound ();
			ScanUI.bu_scan_speak.GetComponent<Image> ().material = UIMaterial.mat_speak_on;
			is_speaking = true;
			StartCoroutine (_handle_speaking ());
		} else {
			_stop_speak_sound ();
			ScanUI.bu_scan_speak.GetComponent<Image> ().material = UIMaterial.mat_speak_off;
			is_speaking = false;		
		}
	}
	#endregion 

	#region layout buttons

	/// <summary>
	/// Slides the collect background right by 120 units per frame until x reaches 1200, then
	/// collapses the buttons and hides the DIY button. From x = 0 this takes 10 frames; a start
	/// that is not a multiple of 120 overshoots past 1200.
	/// </summary>
	IEnumerator _collect_buttons_ani() {
		while (ScanUI.bu_collect_bg.transform.localPosition.x < 1200f) {
			ScanUI.bu_collect_bg.transform.localPosition = new Vector3 (ScanUI.bu_collect_bg.transform.localPosition.x + 120f, ScanUI.bu_collect_bg.transform.localPosition.y, ScanUI.bu_collect_bg.transform.localPosition.z);
			yield return new WaitForEndOfFrame (); 
		}
		
		ScanUI.collect_all_buttons ();
		ScanUI.bu_scan_diy.gameObject.SetActive (false);

	}

	/// <summary>
	/// Slides back left by 120 per frame and then clamps x to 0, because the step can overshoot.
	/// For example, from 1250 it takes 11 steps to reach -70, which is then set to 0.
	/// </summary>
	IEnumerator _spread_buttongs_ani() {
		while (ScanUI.bu_collect_bg.transform.localPosition.x > 0f) {
			ScanUI.bu_collect_bg.transform.localPosition = new Vector3 (ScanUI.bu_collect_bg.transform.localPosition.x - 120f, ScanUI.bu_collect_bg.transform.localPosition.y, ScanUI.bu_collect_bg.transform.localPosition.z);
			yield return new WaitForEndOfFrame (); 
		}
		ScanUI.bu_collect_bg.transform.localPosition = new Vector3 (0f, ScanUI.bu_collect_bg.transform.localPosition.y, ScanUI.bu_collect_bg.transform.localPosition.z);
		// The DIY button reappears only when the object has DIY content, registration is done, the
		// object is painted and the share SDK is ready, all four together.
		if (obj_has_diy[(int)act_obj_cur] > 0 && 
			RegDone && obj_paint_flags[(int)act_obj_cur] && ssdk_ready) {
			ScanUI.bu_scan_diy.gameObject.SetActive (true);
			ScanUI.bu_scan_diy.gameObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		}
	}

	public void bu_collect_all_buttons() {
		overUI = 1;
		StartCoroutine (_collect_buttons_ani());
	}

	public void bu_spread_all_buttons() {
		overUI = 1;
		// Spreading is refused while a DIY upload or browser session is under way (diy_working is
		// 1 or 2), so the buttons stay collected during that flow.
		if (diy_working != 0) return;
		ScanUI.spread_all_buttons();
		StartCoroutine (_spread_buttongs_ani ());
	}

	/// <summary>
	/// The false branch spreads through bu_spread_all_buttons, so it also inherits that method's
	/// diy_working check.
	/// </summary>
	void hide_all_buttons(bool toHide) {
		if (toHide) {
			ScanUI.enable_all_buttons (false);
		} else {
			bu_spread_all_buttons();
		}
	}

	#endregion

	#region PAINT

	public void real_paint () {
		
	}
	#endregion

	#region ShareSDK Rec

	/// <summary>
	/// rec_max_seconds is the length at which the counter stops a recording by itself. rec_seconds
	/// counts elapsed seconds and is read by the record button's checks. Both are static, so they
	/// are shared by every instance.
	/// </summary>
	static int rec_max_seconds = 60;
	static int rec_seconds = 60;

	/// <summary>
	/// Starts the recorder only when not already recording and ShareREC is available; otherwise it
	/// calls screen_video_stop to reset the flags. The counter coroutine is started in both cases
	/// and exits at once when isREC is false.
	/// </summary>
	IEnumerator _start_video_rec() {

		// check if every thing is ok, otherwise more and more audiosource will be played
		if ((isREC == false) && (ShareREC.IsAvailable() )) {

			if (rec_start_clip != null) {
				m_bu_des_audio.PlayOneShot (rec_start_clip, 1.0f);
			}

			// delay for play the start sound and detect
			for (int i = 0; i < 2; i++) {
				// Waits in 0.9-second steps while the start clip plays, for at most two steps (1.8
				// seconds), before recording begins.
				if (m_bu_des_audio.isPlaying) {
					yield return new WaitForSeconds (0.9f);
				} else 
					break;
			}

			// capture while recording
			StartCoroutine (_cap_video_cover_jpg());

			// isREC is set only after the wait. Until then, bu_scan_rec_start's timer check
			// refuses new taps.
			isREC = true;
			ShareREC.StartRecorder(); 
		} else {
			Debug.Log ("ShareRec is not available!!");
			screen_video_stop ();
		}
		// monitor the recording time
		StartCoroutine (_asyn_count_rec_time());
	}

	/// <summary>
	/// Each refusal below plays the busy sound if it is not already playing. The refusals are: a
	/// video upload in progress, play not allowed, a recording under 4 seconds old, and a share in
	/// progress. A tap on a recording of 4 seconds or more stops it. Otherwise a new recording
	/// starts: the counter resets, the timer shows, the button turns green, and the clips are
	/// loaded on first use.
	/// </summary>
	public void bu_scan_rec_start () {

		overUI = 1;

		if (vodUpLoading) {
			if (UIAudio.audio_busy != null) {
				if (!UIAudio.audio_busy.isPlaying) {
					UIAudio.audio_busy.Play ();
				}
			}
			return;
		}

		if (!_can_play() ) {
			// note user through the hint audio reccord is forbiden !!
			if (UIAudio.audio_busy != null) {
				if (!UIAudio.audio_busy.isPlaying) {
					UIAudio.audio_busy.Play ();
				}
			}
			return;
		}

		// rec_seconds 0 to 3 means the tap is refused; 4 or more falls through to the stop branch
		// below.
		if (isREC && (rec_seconds < 4)) {
			if (UIAudio.audio_busy != null) {
				if (!UIAudio.audio_busy.isPlaying) {
					UIAudio.audio_busy.Play ();
				}
			}
			return;
		}

		if (isSharing) {
			if (UIAudio.audio_busy != null) {
				if (!UIAudio.audio_busy.isPlaying) {
					UIAudio.audio_busy.Play ();
				}
			}
			return;
		}

		// A visible timer with isREC still false means _start_video_rec is in its start-sound
		// delay. Ignoring the tap keeps a second recorder from starting.
		if (!isREC && cur_time_value.gameObject.activeSelf) {
			return ;
		}

		if (isREC && (rec_seconds >= 4)) {
			// isSharing is set before stopping, so taps stay refused while the share panel flow
			// runs. It is cleared by onStopped's fallback branch, by the upload pollers or by
			// post_video_file_server.
			isSharing = true;
			screen_video_stop ();

			return ;
		}

		if (!ShareREC.IsAvailable ()) {
			UIAudio.audio_rec_note.Play ();
			return ;
		}

		// Shows 0 at once, so the timer is visible before the first one-second tick.
		rec_seconds = 0;
		cur_time_value.GetComponent<Text> ().text = rec_seconds.ToString ();
		cur_time_value.gameObject.SetActive (true);
		// green frame
		ScanUI.bu_rec_start.GetComponent<Image> ().material = UIMaterial.mat_rec_on;
		if (rec_start_clip == null) {
			rec_start_clip = Resources.Load<AudioClip> ("aus/rec_start");
		}
		if (rec_stop_clip == null) {
			rec_stop_clip = Resources.Load<AudioClip> ("aus/rec_stop");
		}
		StartCoroutine (_start_video_rec ());
	}

	/// <summary>
	/// Ticks once per second while isREC is true. At rec_max_seconds (60 ticks from 0) it resets
	/// the count and stops. The stop clears isREC, so the loop ends after one more one-second wait.
	/// </summary>
	IEnumerator _asyn_count_rec_time() {
		while (isREC) {
			yield return new WaitForSeconds (1.0f);
			rec_seconds++;
			cur_time_value.GetComponent<Text> ().text = rec_seconds.ToString ();
			if (rec_seconds >= rec_max_seconds) {
				rec_seconds = 0;
				screen_video_stop ();
				yield return new WaitForSeconds (1.0f);
			}
		}
	}

	/// <summary>
	/// Every 0.5 seconds, keeps the spinner and share text visible and reads the VodCosUpload
	/// progress. The loop ends once the value reaches 100. It then spreads the buttons again if the
	/// spread button is showing, and clears vodUpLoading, the indicators and isSharing.
	/// </summary>
	IEnumerator _async_vod_upload_progress() {
		float tt = 0f;
		while (tt < 100f) {
			if (upload_spinner.activeSelf != true) {
				upload_spinner.SetActive (true);
			}
			if (share_text.activeSelf != true) {
				share_text.SetActive (true);
			}
			yield return new WaitForSeconds (0.5f);
			tt = this.gameObject.GetComponent<VodCosUpload> ().GetUploadingProgress ();
		}

		if (ScanUI.bu_spread.activeSelf) {
			bu_spread_all_buttons ();
		}
		vodUpLoading = false;
		if (share_text.activeSelf) {
			share_text.SetActive (false);
		}
		if (upload_spinner.activeSelf) {
			upload_spinner.SetActive (false);
		}
		isSharing = false;
	}

	/// <summary>
	/// Same polling as above, but shows bu_rec_deny instead of the spinner and text, and does not
	/// spread the buttons again.
	/// </summary>
	IEnumerator _async_vod_upload_progress_back() {
		float tt = 0f;
		while (tt < 100f) {
			if (ScanUI.bu_rec_deny.activeSelf != true) {
				ScanUI.bu_rec_deny.SetActive (true);
			}

			yield return new WaitForSeconds (0.5f);
			tt = this.gameObject.GetComponent<VodCosUpload> ().GetUploadingProgress ();
		}

		vodUpLoading = false;
		if (ScanUI.bu_rec_deny.activeSelf) {
			ScanUI.bu_rec_deny.SetActive (false);
		}
		isSharing = false;
	}

	// capture a jpg while rec
	IEnumerator _cap_video_cover_jpg() {
		// The texture matches the screen size in RGB24. It is created before the wait, and
		// ReadPixels runs after WaitForEndOfFrame so the frame is fully rendered.
		Texture2D capTex = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
		yield return new WaitForEndOfFrame();

		if (capTex != null) {
			capTex.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
			capTex.Apply ();

			byte[] bytes = capTex.EncodeToJPG ();
			// Any old cover is deleted first, so the file at video_cover_path always belongs to
			// the latest recording.
			if (File.Exists (video_cover_path)) {
				File.Delete (video_cover_path);
			}

			File.WriteAllBytes (video_cover_path, bytes); // write file out to local

			DestroyImmediate (capTex);
			capTex = null;
		}
	}

	/// <summary>
	/// Uploads the last entry of ShareREC's local video list, together with the cover path, the
	/// share type and the state of the public toggle. It does nothing when the list is empty.
	/// </summary>
	void _upload_ShareRec_new_video(int _share_type) {

		// get last one
		long[] lvList = ShareREC.ListLocalVideos ();
		if (lvList.Length > 0) {
			this.gameObject.GetComponent<VodCosUpload> ().UploadVodFile (ShareREC.GetLocalVideoPath (lvList [lvList.Length - 1]), video_cover_path, _share_type, share_video_toggle.isOn);
		}
	}

	void OnReturned() {
		Debug.Log ("arlog: rec ended");
	
	}

	void onStopped_none() {
		isSharing = false;
	}

	/// <summary>
	/// Runs as the recorder-stopped handler registered in screen_video_stop. When the SDK is ready
	/// and the panel layout succeeds, it offers the video share item and toggle. Otherwise it shows
	/// the text instead and clears isSharing. The panel background is loaded only when unset;
	/// post_video_file_server unloads it again.
	/// </summary>
	void onStopped()
	{
		// onStopped haddle can only called in main/ui thread!
		if (ssdk_ready && _layout_share_video_panel ()) {
			share_video_item.SetActive (true);
			share_video_text.SetActive (false);
			share_video_toggle.gameObject.SetActive (true);
		} else {
			isSharing = false;
			share_video_item.SetActive (false);
			share_video_text.SetActive (true);
			share_video_toggle.gameObject.SetActive (false);
		}

		if (share_video_panel.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite == null) {
			share_video_panel.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite = Resources.Load<Sprite> ("pics/share_bg");
		}

		share_video_panel.SetActive (true);

		ScanUI.bu_rec_start.GetComponent<Image> ().material = UIMaterial.mat_rec_off;
	}

	public void screen_video_stop() {

		// if has recording
		if (isREC && ShareREC.IsAvailable ()) {
			// The onStopped handler is registered before StopRecorder, so it is in place when the
			// stop is reported.
			if (rec_stop_clip != null) {
				m_bu_des_audio.PlayOneShot (rec_stop_clip, 1.0f);
			}

			ShareREC.OnRecorderStoppedHandler = onStopped;
			// the stop is reported through the onStopped callback
			ShareREC.StopRecorder ();
		} else {
			// No stop callback will arrive here, so isSharing is cleared directly.
			isSharing = false;
		}
		// Clearing isREC also ends the counter coroutine's loop.
		isREC = false; // finger up stop record
		cur_time_value.gameObject.SetActive (false);
	}

	/// <summary>
	/// Builds a WeChat video-link share with a fixed caption, the current object's title, the video
	/// link and the cover image URL. The result is routed to OnShareResultHandler.
	/// </summary>
	void _share_video_link_wechat(string _video_link, string _img_link) {
		Debug.Log ("arlog: _share_video_link_wechat enter ");

		ShareContent s_content = new ShareContent ();
		s_content.SetText ("星河工坊出品");
		s_content.SetTitle(obj_share_video_title[(int)act_obj_cur]);
		s_content.SetUrl(_video_link);
		s_content.SetShareType(ShareSDK.CONTENT_TYPE_VIDEO);
		// 好友链接生成网页
		s_content.SetImageUrl(_img_link);

		ssdk.shareHandler = OnShareResultHandler;
		ssdk.ShareContent(PlatformType.WeChat, s_content);

		Debug.Log ("arlog: _share_video_link_wechat exit ");
	}

	/// <summary>
	/// Moments variant: same title, link and cover image, but no caption text.
	/// </summary>
	public void _share_video_link_wechat_m(string _video_link, string _img_link) {
		Debug.Log ("arlog: _share_video_link_wechat_m enter ");

		ShareContent s_content = new ShareContent ();
		s_content.SetTitle(obj_share_video_title[(int)act_obj_cur]);
		s_content.SetUrl(_video_link);
		s_content.SetShareType(ShareSDK.CONTENT_TYPE_VIDEO);
		// 好友链接生成网页
		s_content.SetImageUrl(_img_link);
		ssdk.ShareContent(PlatformType.WeChatMoments, s_content);

		Debug.Log ("arlog: _share_video_link_wechat_m exit ");
	}

	/// <summary>
	/// Weibo gets a plain share of type 0 whose text is the caption with the video link appended.
	/// </summary>
	void _share_video_link_weibo(string _video_link, string _img_link) {
		Debug.Log ("arlog: _share_video_link_weibo enter ");
		ShareContent s_content = new ShareContent ();
		s_content.SetText ("星河工坊出品 AR欢乐涂视频 " + _video_link);
		s_content.SetShareType (0);
		ssdk.ShareContent (PlatformType.SinaWeibo, s_content);
		Debug.Log ("arlog: _share_video_link_weibo exit ");
	}

	/// <summary>
	/// Reads the uploaded file name, rereading up to three times 0.6 seconds apart (at most 1.8
	/// seconds of waiting). It posts version, file name, reg_id and role index, then parses the
	/// JSON reply and passes its "url" to the share. Whatever the outcome, the cleanup at the end
	/// closes the panel, unloads its sprite and clears isSharing.
	/// </summary>
	IEnumerator post_video_file_server(int share_index) {
		string ret = null;
		String tmp_url = null;
		JSONNode json_ret = null;
		WWWForm form1 = new WWWForm ();
		Debug.Log ("arlog: post_video_file_server enter ");
		// get the file link
		string fName = this.gameObject.GetComponent<VodCosUpload> ().GetUpladFileName ();
		for (int i = 0; i < 3; i++) {
			if (fName == null) {
				yield return new WaitForSeconds (0.6f);
				fName = this.gameObject.GetComponent<VodCosUpload> ().GetUpladFileName ();
			} else
				break;
		}

		if (fName != null) {
			// get my id
			reg_id = PlayerPrefs.GetString (reg_id_path, "0000");

			// post the file name
			form1.AddField (put_version_str, my_version.text);

			form1.AddField (post_file_name_str, fName);
			// give the member id
			form1.AddField (post_check_code_str, reg_id);
			form1.AddField (post_role_type_str, ((int)act_obj_cur).ToString ());
			Debug.Log ("arlog: send video file name " + fName);

			// An active test_server_flag object switches every post in this file to the test URLs.
			if (test_server_flag.activeSelf == false) {
				tmp_url = post_video_url;
			} else {
				tmp_url = test_post_video_url;
			}

			UnityWebRequest web_rq = UnityWebRequest.Post (tmp_url, form1);
			yield return web_rq.Send();
			Debug.Log ("arlog: receive video file name Link ");
			if (upload_spinner.activeSelf) {
				upload_spinner.SetActive (false);
			}

			if (web_rq.isError) {
				Debug.Log (web_rq.error);
				uiSets.main_note.GetComponent<Text> ().text = "请检查网络连接";
				ret = null;
			} else {
				ret = web_rq.downloadHandler.text;
				Debug.Log (ret);
			}

			// The reply text was already copied into ret, so the request can be released here.
			web_rq.Abort ();
			web_rq.Dispose ();
			web_rq = null;

			// deconstruct
			if (ret != null) {
				// A parse failure is only logged. json_ret stays null, so sharing is skipped but
				// the cleanup below still runs.
				try
				{
					json_ret = JSON.Parse (ret);
				}
				catch (Exception ex)
				{
					Debug.LogWarning(ex.ToString());
				}
			}
			if (json_ret != null) {
				// video link
				string ret_url= (string)json_ret["url"];
				if (ret_url != null) {
					Debug.Log (ret_url);
					// share_index 1 shares to WeChat and 2 to Moments; any other value posts the
					// name but shares nothing.
					if (share_index == 1) {
						_share_video_link_wechat (ret_url, video_cover_url);
					} else if (share_index == 2) {
						_share_video_link_wechat_m (ret_url, video_cover_url);
					}  
				}
			}
		}

		if (upload_spinner.activeSelf) {
			upload_spinner.SetActive (false);
		}
		if (share_video_panel.activeSelf) {
			share_video_panel.SetActive (false);

			// Releases the background loaded in onStopped and sets it to null, so the next
			// onStopped loads it again.
			if (share_video_panel.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite != null) {
				Resources.UnloadAsset (share_video_panel.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite);
				share_video_panel.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite = null;
			}
		}
		isSharing = false;
		Debug.Log ("arlog: post_video_file_server exit ");
	}

	/// <summary>
	/// Uploads the cover JPEG synchronously, named reg_id + "-cover-" + a two-digit
	/// year-month-day--hour-minute-second stamp. A reply containing SUCCESS is parsed, and
	/// data.source_url is stored in video_cover_url. Returns true only when that URL is found;
	/// false in every other case.
	/// </summary>
	bool _upload_cover_pic() {
		Dictionary<string, string> uploadParasDic = new Dictionary<string, string>();
		uploadParasDic.Add("biz_attr", string.Empty);//目录的属性
		uploadParasDic.Add("insertOnly", "0");   // 允许覆盖已经存在的文件
		// get the reg-ID
		reg_id = PlayerPrefs.GetString (reg_id_path, "0000");
		// covers are named id-cover-date
		string remotePath = reg_id + "-cover-" + String.Format ("{0:yy-MM-dd--HH-mm-ss}", DateTime.Now) + ".jpg";
		string ret = cos.UploadFile(coverbucketName, remotePath, video_cover_path, uploadParasDic);

		if (ret.Contains ("SUCCESS")) {
			JSONNode json_ret = null;
			json_ret = JSON.Parse (ret);
			if (json_ret != null) {
				// pic link
				JSONNode ret_data = null;
				ret_data = json_ret ["data"];
				if (ret_data != null) {
					video_cover_url = (string)ret_data ["source_url"];
					if (video_cover_url != null) {
						Debug.Log ("arlog: get cover file url: " + video_cover_url);
						return true;
					}
				} else {
					Debug.Log ("arlog: ret_data is null!!! ");
				}
			}
		}
		return false;
	}
	#endregion

	#region DIY
	/// <summary>
	/// Refuses when there is no object, no DIY content, a recording or shot in progress, or an open
	/// share panel. Moving diy_working from 0 to 1 acts as a lock, so repeated taps start only one
	/// upload.
	/// </summary>
	public void bu_diy_func() {
		if (act_obj_cur == ActObj.NONE)
			return;

		if (obj_has_diy [(int)act_obj_cur] == 0) {
			return;
		}

		if (isREC)
			return;

		if (is_shotting)
			return;

		if (share_panel.activeSelf || share_video_panel.activeSelf) {
			return;
		}

		if (diy_working == 0) {
			diy_working = 1;
		} else {
			return;
		}
		StartCoroutine (_async_upload_saved_tex ());
		return;
	}

	/// <summary>
	/// diy_working goes back to 0 when the upload or post fails, and to 2 once the browser opens.
	/// </summary>
	IEnumerator _async_upload_saved_tex() {
		Debug.Log ("arlog: _asyn_upload_saved_tex enter ");
		Dictionary<string, string> uploadParasDic = new Dictionary<string, string>();
		uploadParasDic.Add("biz_attr", string.Empty);//目录的属性
		uploadParasDic.Add("insertOnly", "0");   // 允许覆盖已经存在的文件
		// get the user-ID
		string user_id = PlayerPrefs.GetString (user_id_path, "0000");
		// A stored user id of "0000" means none was saved, so the registration id is used instead.
		if (user_id.CompareTo ("0000") == 0) {
			user_id = PlayerPrefs.GetString (reg_id_path, "0000");
		}
		string remotePath = "diy" + user_id + "-" + String.Format ("{0:yy-MM-dd--HH-mm-ss}", DateTime.Now) + ".jpg";
		// upload local folder files
		string objname = obj_names [(int)act_obj_cur];
		// The texture file is read from persistentDataPath as TEX_ followed by the object's name.
		string localPath = Application.persistentDataPath + "/TEX_" + objname;
		string ret = cos.UploadFile (diy_bucket, remotePath, localPath, uploadParasDic);

		if (ret.Contains ("SUCCESS")) {
			WWWForm form1 = new WWWForm ();

			uiSets.main_note.GetComponent<Text> ().text = "";

			// post the file name
			form1.AddField (put_version_str, my_version.text);

			form1.AddField (post_file_name_str, remotePath);
			// give the member id
			form1.AddField (post_check_code_str, reg_id);
			form1.AddField (post_role_type_str, ((int)act_obj_cur).ToString ());
			form1.AddField ("user_id", user_id);
			
			String tmp_url = null;
			Debug.Log ("arlog: post uploaded diy pic file name ");
			if (test_server_flag.activeSelf == false) {
				tmp_url = post_pic_url;
			} else {
				tmp_url = test_post_pic_url;
			}

			ret = null;
			UnityWebRequest web_rq = UnityWebRequest.Post (tmp_url, form1);
			yield return web_rq.Send();

			if (web_rq.isError) {
				Debug.Log (web_rq.error);
				diy_working = 0;
				ret = null;
			} else {
				ret = "ok";
			}

			web_rq.Dispose ();
			web_rq = null;

			// open browser
			if (ret != null) {
				string url;
				if (test_server_flag.activeSelf == false) {
					url = open_diy_url;
				} else {
					url = test_open_diy_url;
				}

				// For example, version V, user U and role 2 give base +
				// "?version=V&file_name=diyU-<stamp>.jpg&role_type=2&user_id=U".
				url = url + "?version=" + my_version.text + "&file_name=" 
					+ remotePath + "&role_type=" + ((int)act_obj_cur).ToString () 
					+ "&user_id=" + user_id;

				InAppBrowser.DisplayOptions options = new InAppBrowser.DisplayOptions ();
				options.displayURLAsPageTitle = false;
				options.pageTitle = "星河工坊定制玩偶";
				diy_working = 2;

				// While scanning, the scene is frozen if not already, the buttons are collapsed,
				// the frame rate drops to 15 and placed sounds are muted before the browser covers
				// the screen.
				if (cur_game_stat == GameState.IN_SCAN) {
					if (freeze_stat == FreezeState.INIT) {
						_freeze_all ();
					}
					ScanUI.collect_all_buttons ();
					ScanUI.bu_scan_diy.gameObject.SetActive (false);

					Application.targetFrameRate = 15;

					if (!hide_place) {
						_place_sounds (false);
					}
				}
				_force_stop_all_animator ();
				scan_obj.SetActive (false);
				InAppBrowser.OpenURL (url, options);
			}
		} else {
			diy_working = 0;
		}

		Debug.Log ("arlog: upload_saved_tex exit ");
	}


	#endregion

	#region  sns sdk

	/// <summary>
	/// Photos shared with the public toggle on get public_prefix before the reg_id-timestamp name.
	/// After a successful upload the name is posted to the picture URL; a post error is only
	/// logged.
	/// </summary>
	IEnumerator _upload_pic(string localPath) {
		Dictionary<string, string> uploadParasDic = new Dictionary<string, string>();
		uploadParasDic.Add("biz_attr", string.Empty); //目录的属性
		uploadParasDic.Add("insertOnly", "0");   // 允许覆盖已经存在的文件
		// get the reg-ID
		reg_id = PlayerPrefs.GetString (reg_id_path, "0000");
		// the public pictures get the public prefix
		string remotePath;
		if (share_pic_toggle.isOn) {
			remotePath = public_prefix + reg_id + "-" + String.Format ("{0:yy-MM-dd--HH-mm-ss}", DateTime.Now) + ".jpg";
		} else {
			remotePath = reg_id + "-" + String.Format ("{0:yy-MM-dd--HH-mm-ss}", DateTime.Now) + ".jpg";
		}
		string ret = cos.UploadFile(bucketName, remotePath, localPath, uploadParasDic);

		if (ret.Contains ("SUCCESS")) {
			WWWForm form1 = new WWWForm ();

			uiSets.main_note.GetComponent<Text> ().text = "";

			// post the file name
			form1.AddField (put_version_str, my_version.text);

			form1.AddField (post_file_name_str, remotePath);
			// give the member id
			form1.AddField (post_check_code_str, reg_id);
			form1.AddField (post_role_type_str, ((int)act_obj_cur).ToString ());
			String tmp_url = null;
			if (test_server_flag.activeSelf == false) {
				tmp_url = post_pic_url;
			} else {
				tmp_url = test_post_pic_url;
			}
			UnityWebRequest web_rq = UnityWebRequest.Post(tmp_url, form1);
			yield return web_rq.Send();

			if (web_rq.isError) {
				Debug.Log (web_rq.error);
			}
			web_rq.Dispose ();
			web_rq = null;
		}
		Debug.Log ("arlog: _upload_pic exit ");
	}

	/// <summary>
	/// Hides both panels, clears the shot and waits a frame before freezing. It waits another
	/// frame, then shares photo_path as an image to WeChat. The upload coroutine starts right after
	/// the share call, without waiting for a result.
	/// </summary>
	IEnumerator _asyn_share_wechat() {
		Debug.Log ("arlog: _asyn_share_wechat enter ");
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}
		if (share_panel.activeSelf) {
			share_panel.SetActive (false);
		}
		_clear_panel_shot ();
		yield return new WaitForEndOfFrame ();
		_try_freeze_all ();
		yield return new WaitForEndOfFrame ();

		ShareContent s_content = new ShareContent ();
		s_content.SetShareType (ShareSDK.CONTENT_TYPE_IMAGE);
		s_content.SetImagePath (photo_path);
		ssdk.shareHandler = OnShareResultHandler;
		ssdk.ShareContent(PlatformType.WeChat, s_content);
		_clear_panel_shot();

		// upload the picture
		StartCoroutine (_upload_pic (photo_path));
		_clear_share_panel ();
		Debug.Log ("arlog: _asyn_share_wechat exit ");
	}

	/// <summary>
	/// Panels are hidden at once. Then the gallery save and the share coroutine start side by side,
	/// both using photo_path.
	/// </summary>
	public void share_wechat() {
		overUI = 1;
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}
		if (share_panel.activeSelf) {
			share_panel.SetActive (false);
		}
		StartCoroutine (_async_save_to_gallery ());
		StartCoroutine (_asyn_share_wechat ());
	}

	/// <summary>
	/// Moments variant: only one frame wait, and no share handler is assigned here.
	/// </summary>
	IEnumerator _asyn_share_wechat_m() {
		Debug.Log ("arlog: _asyn_share_wecha_m enter ");
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}
		if (share_panel.activeSelf) {
			share_panel.SetActive (false);
		}
		_clear_panel_shot ();
		yield return new WaitForEndOfFrame ();
		_try_freeze_all ();

		ShareContent s_content = new ShareContent ();
		s_content.SetShareType (ShareSDK.CONTENT_TYPE_IMAGE);
		s_content.SetImagePath (photo_path);
		ssdk.ShareContent(PlatformType.WeChatMoments, s_content);

		// upload the picture
		StartCoroutine (_upload_pic (photo_path));
		_clear_share_panel ();
		Debug.Log ("arlog: _asyn_share_wechat_m exit ");
	}

	public void share_wechat_m() {
		overUI = 1;
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}
		if (share_panel.activeSelf) {
			share_panel.SetActive (false);
		}
		StartCoroutine (_async_save_to_gallery ());
		StartCoroutine (_asyn_share_wechat_m ());
	}

	/// <summary>
	/// QQ variant: the shot is cleared after the share call rather than before the wait.
	/// </summary>
	IEnumerator _asyn_share_qq() {
		Debug.Log ("arlog: _asyn_share_qq enter ");
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}
		if (share_panel.activeSelf) {
			share_panel.SetActive (false);
		}
		yield return new WaitForEndOfFrame ();
		_try_freeze_all ();

		ShareContent s_content = new ShareContent ();
		s_content.SetShareType (ShareSDK.CONTENT_TYPE_IMAGE);
		s_content.SetImagePath (photo_path);
		ssdk.ShareContent(PlatformType.QQ, s_content);
		_clear_panel_shot();

		// upload the picture
		StartCoroutine (_upload_pic (photo_path));
		_clear_share_panel ();
		Debug.Log ("arlog: _asyn_share_qq exit ");
	}

	public void share_qq() {
		overUI = 1;
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}
		if (share_panel.activeSelf) {
			share_panel.SetActive (false);
		}
		StartCoroutine (_async_save_to_gallery ());
		StartCoroutine (_asyn_share_qq ());
	}

	/// <summary>
	/// QZone follows the QQ sequence, with the shot cleared after sharing.
	/// </summary>
	IEnumerator _asyn_share_qq_space() {
		Debug.Log ("arlog: _asyn_share_qq_space enter ");
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}
		if (share_panel.activeSelf) {
			share_panel.SetActive (false);
		}
		yield return new WaitForEndOfFrame ();
		_try_freeze_all ();

		ShareContent content = new ShareContent();
		content.SetShareType (ShareSDK.CONTENT_TYPE_IMAGE);
		content.SetImagePath (photo_path);
		ssdk.ShareContent(PlatformType.QZone, content);
		_clear_panel_shot ();

		// upload the picture
		StartCoroutine (_upload_pic (photo_path));
		_clear_share_panel ();
		Debug.Log ("arlog: _asyn_share_qq_space exit ");
	}

	public void share_qq_space() {
		overUI = 1;
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}
		if (share_panel.activeSelf) {
			share_panel.SetActive (false);
		}
		StartCoroutine (_async_save_to_gallery ());
		StartCoroutine (_asyn_share_qq_space ());
	}

	/// <summary>
	/// Weibo variant adds the fixed caption text to the image share.
	/// </summary>
	IEnumerator _asyn_share_sina_weibo() {
		Debug.Log ("arlog: _asyn_share_weibo enter ");
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}
		if (share_panel.activeSelf) {
			share_panel.SetActive (false);
		}
		yield return new WaitForEndOfFrame ();
		_try_freeze_all ();

		ShareContent content = new ShareContent();
		content.SetText("星河工坊出品");
		content.SetShareType (ShareSDK.CONTENT_TYPE_IMAGE);
		content.SetImagePath (photo_path);
		ssdk.ShareContent(PlatformType.SinaWeibo, content);
		_clear_panel_shot ();

		// upload the picture
		StartCoroutine (_upload_pic (photo_path));
		_clear_share_panel ();
		Debug.Log ("arlog: _asyn_share_weibo exit ");
	}

	/// <summary>
	/// Same entry pattern as the other share buttons: hide the panels, then save to the gallery and
	/// share in parallel.
	/// </summary>
	public void share_sina_weibo() {
		overUI = 1;
		if (panel_shot.activeSelf) {
			panel_shot.SetActive (false);
		}
		if (share_panel.activeSelf) {
			share_panel.SetActive (false);
		}
		StartCoroutine (_async_save_to_gallery ());
		StartCoroutine (_asyn_share_sina_weibo ());
	}
	#endregion 
}
