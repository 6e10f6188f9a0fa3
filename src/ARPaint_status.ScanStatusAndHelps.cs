/*
 * Runs the per-frame scan state machine for the image-tracked paint objects, the one-shot
 * walk-to-water and walk-home moves, and the timed help prompts. update_scan_game_status reads
 * which objects are tracked and which are painted, then binds, freezes, unfreezes or resets the
 * current object through game_init, _freeze_all and _unfreee_all. _goto_drink and _obj_go_home
 * both set target, AnchInScan.anch_target, isOver, step_num, at_point and speed_rate to start a
 * move. The help coroutines share helps_stat and the PlayerPrefs "SCAN" flag, so that a one-shot
 * prompt and a periodic prompt do not run their panel at the same time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using UnityEngine.UI;

public partial class ARPaint_status : MonoBehaviour
{
	/// <summary>
	/// Classifies the frame by cc, the number of objects that are either tracked or frozen. For
	/// example, if object 3 is frozen and also tracked, cc is 1; if object 3 is frozen and object 5
	/// is tracked, cc is 2 and the game resets.
	/// </summary>
	private void update_scan_game_status()
	{
		int cc = 0;
		if (_need_pause_track()) {
			return;
		}
		// act_obj_flags is rebuilt from zero on every call, so it only holds the current frame's
		// tracked or frozen set.
		for (int i = 0; i < (int)ActObj.A_MAX; i++) {
			act_obj_flags [i] = 0;
		}
		for (int i = 1; i < ar_objs.Count; i++) {
			if (ar_objs [i].scan_flag.activeSelf || (int)freeze_stat == i) {
				cc++;
				act_obj_flags [i] = 1;
			}
		}
		switch (cc) {
		case 0:
			{
				// pai_count ends up as the highest index of a painted object, not a count, and
				// stays 0 when nothing is painted.
				int pai_count = 0;
				for (int i = 1; i < ar_objs.Count; i++) {
					if (obj_paint_flags [i]) {
						pai_count = i;
					}
				}
				if (pai_count == 0) {
					wait_for_paint = 0;
					if (tmp_ar_obj != null) {
						game_init ();
					}
				} else {
					// Nothing is tracked, but something is painted. If a valid current object
					// exists, it is frozen in place so the player keeps it after the target leaves
					// view.
					if(act_obj_cur == ActObj.A_MAX || act_obj_cur == ActObj.NONE) {
						if (tmp_ar_obj != null) {
							game_init ();
						}
						return;
					}
					wait_for_paint = 0;
					act_obj_pre = act_obj_cur;
					freeze_stat = (FreezeState)act_obj_cur;
					_freeze_all ();
				}
				break;
			}
		// Exactly one object is tracked or frozen. When freeze_stat is INIT nothing is frozen yet,
		// and the branch binds, checks or confirms the tracked object.
		case 1:
			if (freeze_stat == FreezeState.INIT) {
				int pai_count = 0;
				for (int i = 1; i < ar_objs.Count; i++) {
					if (obj_paint_flags [i]) {
						pai_count = i;
					}
				}
				if (pai_count == 0) {
					int j;
					// Picks the lowest-index tracked object as current; j reaching A_MAX means no
					// object had its scan flag on.
					for (j = 1; j < (int)ActObj.A_MAX; j++) {
						if (ar_objs [j].scan_flag.activeSelf) {
							act_obj_cur = (ActObj)j;
							break;
						}
					}
					if (j < (int)ActObj.A_MAX) {
						// The first detection binds the object's scan plane, frame, shot plane and
						// image target into the cur_ fields. Later frames only run the area check,
						// and skip it while a share panel is open.
						if (cur_image_target == null) {
							tmp_ar_obj = ar_objs [(int)(act_obj_cur)];
							scan_obj = tmp_ar_obj.scan_obj;
							cur_scan_plane = tmp_ar_obj.scan_plane;
							cur_scan_plane_frame = tmp_ar_obj.scan_plane_frame;
							tmp_ar_obj.scan_plane.SetActive (true);
							tmp_ar_obj.scan_plane_frame.SetActive (true);
							tmp_ar_obj.shot_plane.SetActive (true);
							cur_shot_plane = tmp_ar_obj.shot_plane;
							cur_image_target = tmp_ar_obj.image_target;
							switch (act_obj_cur) {
							case ActObj.A_DAXIANG:
							case ActObj.A_LANG:
							case ActObj.A_WUDJ:
							case ActObj.A_YINYJ:
							case ActObj.A_EXCAVATOR:
							case ActObj.A_TRAIN:
								can_demo = true;
								break;
							default:
								can_demo = false;
								break;
							}
						} else {
							if (share_video_panel.activeSelf || share_panel.activeSelf) {
								return;
							}
							_scan_area_check ();
						}
					}
				} else {
					if(act_obj_cur == ActObj.A_MAX || act_obj_cur == ActObj.NONE) {
						if (tmp_ar_obj != null) {
							game_init ();
						}
						return;
					}
					// The painted object must still be the tracked one; if another target took
					// over, everything resets.
					if (!ar_objs [pai_count].scan_flag.activeSelf) {
						if (tmp_ar_obj != null) {
							game_init ();
						}
					} else {
						wait_for_paint = 0;
						if (!Inited) {
							if (!objs_home.activeSelf) {
								objs_home.SetActive (true);
							}
							Inited = true;
						}
					}
				}
			} else {
				// Frozen branch: the frozen object must be the current one and must be painted, or
				// the game resets.
				if (!obj_paint_flags [(int)(act_obj_cur)] || (int)freeze_stat != (int)(act_obj_cur)) {
					if (tmp_ar_obj != null) {
						game_init ();
					}
				} else {
					if((int)freeze_stat == (int)act_obj_cur && !freeze_inited){
						freeze_inited = true;
						objs_home.transform.localScale = new Vector3(1,1,1);
					}
					wait_for_paint = 0;
					act_obj_pre = act_obj_cur;
					int scan_c = 0;
					for (int i = 1; i < ar_objs.Count; i++) {
						if (ar_objs [i].scan_flag.activeSelf) {
							scan_c++;
						}
					}
					// With no tracked object, cc was 1 only because of freeze_stat, so the object
					// stays frozen and nothing else runs.
					if (scan_c == 0) {
						return;
					}
					// The target is visible again. Unless hide_place is set, any hunt, drink or
					// eat in progress is ended and the object is snapped back onto its image
					// target before unfreezing.
					if (!hide_place) {
						if (tmp_ar_obj.has_prey) {
							//hunting...
							if (tracing != TraceState.INIT || pre_hunting || hunting_stat != 0) {
								if (tmp_prey != null) {
									tmp_prey.SetActive (false);
								}
								tmp_ar_obj.scan_hunt_end (hide_place, (freeze_stat != FreezeState.INIT));
								tracing = TraceState.INIT;
								hunting_stat = 0;
								pre_hunting = false;

								ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_stop;
							}
						}
						if (!isOver) {
							_stop_obj_sound ();
							isOver = true;
							foreach (var item in ScanPlace.touch_ani) {
								item.SetActive(false);
							}
							switch (act_obj_cur) {
							case ActObj.A_YISH:
							case ActObj.A_NONGM:
							case ActObj.A_WUDJ:
							case ActObj.A_YINYJ:
							case ActObj.A_KUAID:
							case ActObj.A_JINGCH:
							case ActObj.A_HUAJ:
							case ActObj.A_BUS:
							case ActObj.A_CAR:
								// Only these objects get their rotation restored from obj_rotate
								// before the idle animation plays.
								scan_obj.transform.localRotation = obj_rotate;
								break;
							}
							try_play_obj_idle ();
						}
						if (going_drink != 0) {
							if (tmp_ar_obj.audio_drink != null) {
								tmp_ar_obj.audio_drink.Stop ();
							}
							going_drink = 0;
							ar_objs [(int)(act_obj_cur)].scan_try_play_stop ();
							scan_obj.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
							obj_rotate_sum = 0;
							IsShowing = false;

							ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_stop;
							if (act_obj_cur == ActObj.A_HOUZI && monkey2.activeSelf) {
								monkey2.SetActive (false);
								scan_obj.SetActive (true);
								scan_obj.transform.localRotation = Quaternion.Euler (0f, 20f, 0f);
							}
						}
						if (IsShowing && is_eating) {
							ar_objs [(int)(act_obj_cur)].scan_eat_food_end ();
							is_eating = false;
							IsShowing = false;

							ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_stop;
						}
						tmp_ar_obj.obj_groud.transform.position = tmp_ar_obj.image_target.transform.position;
					} else {
						scan_obj.transform.position = tmp_ar_obj.image_target.transform.position;
					}
					_unfreee_all ();
				}
			}
			break;
		case 2:
		default:
			{
				if (tmp_ar_obj != null) {
					game_init ();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Plays background clip 0 or 1 depending on the object group, and only if it is not already
	/// playing. Objects in neither group get no background sound. Passing false stops both clips.
	/// </summary>
	private void _place_sounds(bool to_play)
	{
		if (to_play) {
			switch (act_obj_cur) {
			case ActObj.A_BANMA:
			case ActObj.A_CHANGJINLU:
			case ActObj.A_DAXIANG:
			case ActObj.A_HEMA:
			case ActObj.A_LION:
				{
					if (audio_back [0] != null && !audio_back [0].isPlaying) {
						audio_back [0].Play ();
					}
					break;
				}
			case ActObj.A_HOUZI:
			case ActObj.A_LANG:
			case ActObj.A_LAOHU:
			case ActObj.A_TUONIAO:
			case ActObj.A_XIONG:
				{
					if (audio_back [1] != null && !audio_back [1].isPlaying) {
						audio_back [1].Play ();
					}
					break;
				}
			}
		} else {
			if (audio_back [0] != null && audio_back [0].isPlaying) {
				audio_back [0].Stop ();
			}
			if (audio_back [1] != null && audio_back [1].isPlaying) {
				audio_back [1].Stop ();
			}
		}
	}

	/// <summary>
	/// Starts a walk to a water anchor. poolN selects the anchor and the going_drink code that the
	/// movement code later reads. Any poolN not listed walks to the nearer of anchors 0 and 1.
	/// </summary>
	private void _goto_drink(int poolN)
	{ 
		if (IsShowing) {
			return;
		}
		// A null object or fewer than two water anchors aborts, because pos0 and pos1 below read
		// anchors 0 and 1.
		if (ar_objs [(int)(act_obj_cur)] == null || ar_objs [(int)(act_obj_cur)].anch_water.Count < 2) {
			return;
		}
		foreach (var item in ScanPlace.touch_ani) {
			item.SetActive(false);
		}
		can_realtime = false;
		playing_time = 0;
		// Anchors are flattened to the object's own height, so distances and LookAt ignore
		// vertical offset.
		Vector3 pos0 = new Vector3 (ar_objs [(int)(act_obj_cur)].anch_water [0].position.x, ar_objs [(int)(act_obj_cur)].scan_obj.transform.position.y, ar_objs [(int)(act_obj_cur)].anch_water [0].position.z);
		Vector3 pos1 = new Vector3 (ar_objs [(int)(act_obj_cur)].anch_water [1].position.x, ar_objs [(int)(act_obj_cur)].scan_obj.transform.position.y, ar_objs [(int)(act_obj_cur)].anch_water [1].position.z);
		Vector3 pos0c = ar_objs [(int)(act_obj_cur)].scan_obj.transform.position;
		float dis0 = Vector3.Distance (pos0, pos0c);
		float dis1 = Vector3.Distance (pos1, pos0c);
		// The move animation and sound start only when the object is farther than 0.2 of its x
		// scale from both anchors. For example, at scale 2 the threshold is 0.4.
		if (dis0 > scan_obj.transform.localScale.x * 0.2f) {
			if (dis1 > scan_obj.transform.localScale.x * 0.2f) {
				try_play_obj_move ();
				try_play_obj_sound ();
			}
		}
		switch (poolN) {
		case 1:
			target = pos0;
			going_drink = 1;
			break;
		case 2:
			target = pos1;
			going_drink = 11;
			break;
		case 3:
			{
				// The long-necked object chooses code 31 or 21 by which side of anchor 2 it stands
				// on along local z.
				if (act_obj_cur == ActObj.A_CHANGJINLU) {
					if (scan_obj.transform.localPosition.z > ar_objs [(int)ActObj.A_CHANGJINLU].anch_water [2].localPosition.z) {
						going_drink = 31;
					} else {
						going_drink = 21;
					}
				} else {
					going_drink = 21;
				}
				target = new Vector3 (ar_objs [(int)(act_obj_cur)].anch_water [2].position.x, ar_objs [(int)(act_obj_cur)].scan_obj.transform.position.y, ar_objs [(int)(act_obj_cur)].anch_water [2].position.z);
				break;
			}
		case 4:
			target = pos0;
			going_drink = 41;
			break;
		case 5:
			target = pos1;
			going_drink = 51;
			break;
		case 6:
			target = pos0;
			going_drink = 61;
			break;
		case 7:
			target = pos1;
			going_drink = 71;
			break;
		case 8:
			target = pos0;
			going_drink = 81;
			break;
		case 9:
			target = pos0;
			going_drink = 91;
			break;
		case 10:
			target = new Vector3 (ar_objs [(int)(act_obj_cur)].anch_water [3].position.x, ar_objs [(int)(act_obj_cur)].scan_obj.transform.position.y, ar_objs [(int)(act_obj_cur)].anch_water [3].position.z);
			going_drink = 10;
			break;
		case 82:
			target = new Vector3 (ar_objs [(int)(act_obj_cur)].anch_water [2].position.x, ar_objs [(int)(act_obj_cur)].scan_obj.transform.position.y, ar_objs [(int)(act_obj_cur)].anch_water [2].position.z);
			going_drink = 82;
			break;
		default:
			{
				// Ties go to anchor 1, since dis0 - dis1 must be strictly negative to pick anchor
				// 0.
				if (dis0 - dis1 < 0) {
					target = pos0;
					going_drink = 1;
				} else {
					target = pos1;
					going_drink = 11;
				}
				break;
			}
		}
		// A second check against the chosen target, which can start the move animation and sound
		// even when the first check did not.
		if (Vector3.Distance (target, pos0c) > scan_obj.transform.localScale.x * 0.2f) {
			try_play_obj_move ();
			try_play_obj_sound ();
		}
		// Setting isOver false and zeroing step_num and at_point hands control to the per-frame
		// movement code, starting from the first step.
		AnchInScan.anch_target.position = target;
		isOver = false;
		step_num = 0;
		at_point = 0;
		speed_rate = 1f;

		ScanUI.bu_play.GetComponent<CanvasRenderer> ().GetComponent<Image> ().material = UIMaterial.mat_ani_running;

		if (scan_obj != null) {
			scan_obj.transform.LookAt (target);
		}
	}

	/// <summary>
	/// Accumulates elapsed time and, once light_timeout is passed, stops and hides every light
	/// particle effect. lighting_time is not reset here.
	/// </summary>
	private void _update_light_ani()
	{
		lighting_time += Time.deltaTime;
		if (lighting_time > light_timeout) {
			foreach (var item in light_ani) {
				item.GetComponent<ParticleSystem> ().Stop ();
				item.SetActive (false);
			}
			light_on = false;
		}
	}

	/// <summary>
	/// Sends the object back to its home anchor, unless it is showing, drinking, eating or hunting.
	/// The anchor marker is placed at ground height, and the object faces the unflattened anchor
	/// position.
	/// </summary>
	private void _obj_go_home()
	{
		if (IsShowing || going_drink > 0 || is_eating || hunting_stat != 0) {
			return;
		}
		can_realtime = false;
		try_play_obj_sound ();
		try_play_obj_move ();
		playing_time = 0;
		target = tmp_ar_obj.obj_anch.position;
		AnchInScan.anch_target.position = new Vector3 (target.x, ar_objs [(int)(act_obj_cur)].obj_groud.transform.position.y, target.z);
		isOver = false;
		step_num = 0;
		at_point = 0;
		speed_rate = 1f;
		scan_obj.transform.LookAt(target);
	}

	/// <summary>
	/// Blinks the scan frame through the first three red frame materials every 0.4 s while scanning
	/// is active and the object is outside the scan area, then hides the frame. The counter wraps
	/// to 0 after passing 100, and the index is always taken modulo 3.
	/// </summary>
	private IEnumerator _handle_scan_frame()
	{
		int frame_num = 0;
		if (cur_scan_plane_frame != null && UVMaterials.red_frames.Count > 2) {
			cur_scan_plane_frame.SetActive (true);
			cur_scan_plane_frame.GetComponent<Renderer> ().enabled = true;
			while (is_scaning > 0 && cur_game_stat == GameState.IN_SCAN && act_obj_cur != ActObj.NONE && !_is_scan_in_area ()) {
				if (frame_num++ > 100)
					frame_num = 0;
				cur_scan_plane_frame.GetComponent<Renderer> ().material = UVMaterials.red_frames [frame_num % 3];
				yield return new WaitForSeconds (0.4f);
			}
			cur_scan_plane_frame.SetActive (false);
		} else {
			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// Silences any spoken help and hides the help panel.
	/// </summary>
	private void _stop_helps()
	{
		if (speak_audio.isPlaying) {
			speak_audio.Stop ();
		}
		if (helps_plane.activeSelf) {
			helps_plane.SetActive (false);
		}
	}

	/// <summary>
	/// Loads the seven help clips from Resources once. A non-empty list means they are already
	/// loaded.
	/// </summary>
	private void _load_help_clips()
	{
		if(help_clips.Count > 0) {
			return;
		}
		for (int i = 0; i < 7; i++) {
			help_clips.Add (Resources.Load<AudioClip> (help_audio_path [i]));
		}
	}

	/// <summary>
	/// Unloads each clip and clears the list, so a later _load_help_clips reloads them.
	/// </summary>
	private void _unload_help_clips()
	{
		if(help_clips.Count == 0) {
			return;
		}
		foreach (var item in help_clips) {
			Resources.UnloadAsset (item);
		}
		help_clips.Clear ();
	}

	/// <summary>
	/// Fills sp from the resource paths in str, but only when sp is empty, so repeated calls do not
	/// duplicate entries.
	/// </summary>
	private void _load_help_sprite(List<Sprite> sp,string[] str)
	{
		if (sp.Count > 0) {
			return;
		}
		for (int i = 0; i < str.Length; i++) {
			sp.Add (Resources.Load<Sprite> (str [i]));
		}
	}

	private void _unload_help_sprite(List<Sprite> sp)
	{
		if (sp.Count == 0) {
			return;
		}
		foreach (var item in sp) {
			Resources.UnloadAsset (item);
		}
		sp.Clear ();
	}

	/// <summary>
	/// Shows the scan help once, unless the "SCAN" preference is nonzero. It runs only when
	/// helps_stat is 0 or 3, and marks itself with 1 so the periodic coroutine leaves the panel
	/// alone.
	/// </summary>
	private IEnumerator _handle_helps_scan_once()
	{
		float scr_type;
		// Panel scale by screen height: below 720 gives 0.8, below 1080 gives 0.6, otherwise 0.5.
		// At 1920x1080 the panel is 480 wide, inset 270 from the top and 270 tall.
		if (Screen.height < 720) {
			scr_type = 0.8f;
		} else if (Screen.height < 1080) {
			scr_type = 0.6f;
		} else {
			scr_type = 0.5f;
		}
		help_scan_done = PlayerPrefs.GetInt("SCAN",0);
		if (help_scan_done == 0 && help_scan_sprites.Count == 0) {
			_load_help_sprite(help_scan_sprites, help_scan_path);
		}
		bool skip_play;
		if (help_scan_done == 0) {
			if (helps_stat == 0 || helps_stat == 3) {
				helps_stat = 1;
				helps_plane.SetActive (false);
				skip_play = false;
				// The prompt is skipped outside scanning, once an object is bound, while the
				// registration input is open, or while eye_sleeping is set.
				if (cur_game_stat != GameState.IN_SCAN || tmp_ar_obj != null || menu_bu.reg_input_group.activeSelf
				    || eye_sleeping) {
					skip_play = true;
				}
				if (!skip_play) {
					int play_count = 0;
					int max_count = 150;
					if (help_clips.Count == 0) {
						_load_help_clips ();
					}
					speak_audio.PlayOneShot (help_clips [6], 1f);
					if (!helps_plane.activeSelf) {
						helps_plane.SetActive (true);
					}
					helps_plane.GetComponent<RectTransform> ().SetInsetAndSizeFromParentEdge (RectTransform.Edge.Right, 0, Screen.width * 0.5f * scr_type);
					helps_plane.GetComponent<RectTransform> ().SetInsetAndSizeFromParentEdge (RectTransform.Edge.Top, Screen.height * 0.5f * scr_type, Screen.height * 0.5f * scr_type);
					// Steps sprites once a second while the clip plays, up to 150 steps, and
					// always shows at least two full cycles of the sprites.
					while (help_scan_done == 0 && (speak_audio.isPlaying && play_count < max_count || play_count < help_scan_sprites.Count * 2)) {
						helps_plane.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite = help_scan_sprites [play_count % help_scan_sprites.Count];
						yield return new WaitForSeconds (1.0f);
						++play_count;
					}
					if (speak_audio.isPlaying) {
						speak_audio.Stop ();
					}
					if (helps_plane.activeSelf) {
						helps_plane.SetActive (false);
					}
				}
				// State 3 is a 10 s cooldown. Only if nothing changed it meanwhile does the state
				// return to 0, which lets the periodic prompt run again.
				helps_stat = 3;
				yield return new WaitForSeconds (10.0f);
				if(helps_stat == 3) {
					helps_stat = 0;
				}
			}
		}
	}

	/// <summary>
	/// Repeats the scan help, first after 10 s and then at least 10 s after each showing, until the
	/// "SCAN" preference becomes nonzero. It polls every 5 s while skipped or while another prompt
	/// holds helps_stat, and re-reads the flag on each pass.
	/// </summary>
	private IEnumerator _handle_helps_scan()
	{
		float scr_type;
		if (Screen.height < 720) {
			scr_type = 0.8f;
		} else if (Screen.height < 1080) {
			scr_type = 0.6f;
		} else {
			scr_type = 0.5f;
		}
		yield return new WaitForSeconds (10.0f);
		help_scan_done = PlayerPrefs.GetInt("SCAN",0);
		if (help_scan_done == 0 && help_scan_sprites.Count == 0) {
			_load_help_sprite(help_scan_sprites, help_scan_path);
		}
		bool skip_play;
		while (help_scan_done == 0) {
			if (helps_stat == 0) {
				helps_plane.SetActive (false);
			}
			skip_play = false;
			if (cur_game_stat != GameState.IN_SCAN || tmp_ar_obj != null || menu_bu.reg_input_group.activeSelf
				|| eye_sleeping) {
				skip_play = true;
			}
			if (skip_play || helps_stat != 0) {
				yield return new WaitForSeconds (5.0f);
			} else {
				int play_count = 0;
				int max_count = 150;
				helps_stat = 2;
				if (help_clips.Count == 0) {
					_load_help_clips ();
				}
				speak_audio.PlayOneShot (help_clips [6], 1f);
				if (!helps_plane.activeSelf) {
					helps_plane.SetActive (true);
				}
				helps_plane.GetComponent<RectTransform> ().SetInsetAndSizeFromParentEdge (RectTransform.Edge.Right, 0, Screen.width * 0.5f * scr_type);
				helps_plane.GetComponent<RectTransform> ().SetInsetAndSizeFromParentEdge (RectTransform.Edge.Top, Screen.height * 0.5f * scr_type, Screen.height * 0.5f * scr_type);
				while (help_scan_done == 0 && (speak_audio.isPlaying && play_count < max_count || play_count < help_scan_sprites.Count * 2)) {
					helps_plane.GetComponent<CanvasRenderer> ().GetComponent<Image> ().sprite = help_scan_sprites [play_count % help_scan_sprites.Count];
					yield return new WaitForSeconds (1.0f);
					++play_count;
				}
				if (speak_audio.isPlaying) {
					speak_audio.Stop ();
				}
				// The panel is left visible if the one-shot prompt claimed it (state 1) during
				// playback.
				if (helps_plane.activeSelf && helps_stat != 1) {
					helps_plane.SetActive (false);
				}
				helps_stat = 0;
				yield return new WaitForSeconds (10.0f);
			}
			help_scan_done = PlayerPrefs.GetInt ("SCAN", 0);
		}
		if (helps_plane.activeSelf && helps_stat == 0) {
			helps_plane.SetActive (false);
		}
		// After the scan help is finished, its sprites are released.
		if (help_scan_sprites.Count > 0) {
			_unload_help_sprite (help_scan_sprites);
		}
	}

	/// <summary>
	/// Returns true when an action help should not show. Unlike the scan help, this requires a
	/// bound, visible object in scanning state with no eat, shot, move, speech, show, drink or scan
	/// in progress, and a finished move.
	/// </summary>
	private bool skip_help()
	{
		if (eye_sleeping) {
			return true;
		}
		if (menu_bu.reg_input_group.activeSelf) {
			return true;
		}
		if (cur_game_stat != GameState.IN_SCAN || tmp_ar_obj == null ||
			(tmp_ar_obj != null && !tmp_ar_obj.scan_obj.activeSelf)) {
			return true;
		}
		if (is_eating || is_shotting || is_moving || is_speaking) {
			return true;
		}
		if (!isOver || IsShowing || going_drink != 0 || is_scaning != 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads the six per-gesture "done" preferences and preloads sprites only for the helps not yet
	/// completed.
	/// </summary>
	private void _check_help_flag()
	{
		help_move_done = PlayerPrefs.GetInt ("MOVE",0);
		if (help_move_done == 0 && help_move_sprites.Count == 0) {
			_load_help_sprite (help_move_sprites, help_move_path);
		}
		help_touch_done = PlayerPrefs.GetInt ("TOUCH",0);
		if (help_touch_done == 0 && help_touch_sprites.Count == 0) {
			_load_help_sprite (help_touch_sprites, help_touch_path);
		}
		help_pinch_done = PlayerPrefs.GetInt ("PINCH",0);
		if (help_pinch_done == 0 && help_pinch_sprites.Count == 0) {
			_load_help_sprite (help_pinch_sprites, help_pinch_path);
		}
		help_rotate_done = PlayerPrefs.GetInt ("ROTATE",0);
		if (help_rotate_done == 0 && help_rotate_sprites.Count == 0) {
			_load_help_sprite (help_rotate_sprites, help_rotate_path);
		}
		help_free_done = PlayerPrefs.GetInt ("FREE",0);
		if (help_free_done == 0 && help_free_sprites.Count == 0) {
			_load_help_sprite (help_free_sprites, help_free_path);
		}
		help_play_done = PlayerPrefs.GetInt ("PLAY",0);
		if (help_play_done == 0 && help_play_sprites.Count == 0) {
			_load_help_sprite (help_play_sprites, help_play_path);
		}
	}
}
