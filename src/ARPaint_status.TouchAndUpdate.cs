/*
 * Turns taps and clicks into actions for the active AR character, and drives the character's
 * per-frame behaviour. Update runs the scan-mode timers and keeps the character walking toward the
 * shared target. It then reads a mouse click on PC or a single-touch tap on device, raycasts it,
 * and passes the hit object's name to _handle_touching. That dispatcher either retargets movement
 * through AnchInScan.anch_target, which Update copies back each frame while isOver is false, or
 * starts an action through _goto_drink. Idle-state changes and the timed environment-effect
 * coroutine share the same Animator and game-state fields.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Lean;

public partial class ARPaint_status : MonoBehaviour
{
	/// <summary>
	/// Dispatches a tap by the hit object's name; names not listed are ignored. Most branches first
	/// require _can_play, and play the busy sound when the character is already drinking, eating,
	/// hunting or showing.
	/// </summary>
	private void _handle_touching(string o_name)
	{
		switch (o_name) {
		case "Sand":
		case "Land":
		case "Land2":
		case "Land3":
		case "Land4":
		case "Land5":
		case "Land6":
		case "room":
			if (!_can_play ())
				break;
			if (IsShowing)
				break;
			if (IsShowing || going_drink > 0 || is_eating || hunting_stat != 0) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			// For the monkey, ground taps are ignored while the scanned object is hidden or the
			// second monkey model is shown.
			if (act_obj_cur == ActObj.A_HOUZI && (!scan_obj.activeSelf || monkey2.activeSelf)) {
				break;
			}
			can_realtime = false;
			try_play_obj_sound ();
			try_play_obj_move ();
			playing_time = 0;
			target = _hit.point;
			speed_rate = 1;
			// ani_num runs from 0 to 100: at 99 it becomes 100, and at 100 the test passes and it
			// resets to 0. The modulo below then cycles through the marker pool; for example, with
			// 7 markers, ani_num 9 uses marker 2.
			if (ani_num++ > 99)
				ani_num = 0;
			// The tapped point, flattened to the current object's ground height, becomes the
			// anchor that Update copies into target on each frame.
			AnchInScan.anch_target.position = new Vector3 (_hit.point.x, ar_objs [(int)act_obj_cur].obj_groud.transform.position.y, _hit.point.z);
			target.y = ar_objs [(int)act_obj_cur].obj_groud.transform.position.y;
			// The marker is lifted 0.2 above the ground so it is not buried in the surface.
			ScanPlace.touch_ani[ani_num % ScanPlace.touch_ani.Count].transform.position = new Vector3(target.x, target.y + 0.2f, target.z);
			// Clearing isOver lets Update resume copying the anchor into target, and resetting
			// step_num and at_point restarts the walk.
			isOver = false;
			step_num = 0;
			at_point = 0;
			speed_rate = 1f;
			ScanPlace.touch_ani [ani_num % ScanPlace.touch_ani.Count].SetActive (true);
			if (scan_obj != null) {
				scan_obj.transform.LookAt (target);
			}

			// The first accepted tap is saved in PlayerPrefs so the touch hint is not shown again,
			// and any running hints are stopped.
			if (help_touch_done == 0) {
				PlayerPrefs.SetInt ("TOUCH", 1);
				help_touch_done = 1;
				_stop_helps ();
			}
			break;

		case "new_land":
		case "new_land2":
		case "new_land3":
		case "new_land4":
		case "new_land5":
			if (!_can_play ())
				break;
			if (IsShowing)
				break;
			// Unlike plain ground, these areas also refuse taps while is_moving is set, since an
			// arc move may still be running.
			if (IsShowing || going_drink > 0 || is_eating || hunting_stat != 0 || is_moving) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			target = _hit.point;
			can_realtime = false;
			Debug.Log("torvemex: touch new_Land");

			playing_time = 0;
			speed_rate = 1f;
			if (ani_num++ > 99)
				ani_num = 0;
			AnchInScan.anch_target.position = new Vector3 (target.x, ar_objs [(int)act_obj_cur].obj_groud.transform.position.y, target.z);
			ScanPlace.touch_ani[ani_num % ScanPlace.touch_ani.Count].transform.position = new Vector3(target.x, ar_objs [(int)act_obj_cur].obj_groud.transform.position.y + 0.2f, target.z);
			speed_rate = 1f;
			ScanPlace.touch_ani [ani_num % ScanPlace.touch_ani.Count].SetActive (true);

			// Three waypoints for the move: 4 units above ground over the character, across at
			// that height to above the tap, then down to the ground at the tap. look_array flags
			// only the middle point with 1.
			pos_array[0] = new Vector3 (scan_obj.transform.position.x, ar_objs [(int)act_obj_cur].obj_groud.transform.position.y + 4.0f, scan_obj.transform.position.z);
			pos_array[1] = new Vector3(target.x, ar_objs [(int)act_obj_cur].obj_groud.transform.position.y + 4.0f, target.z);
			pos_array[2] = new Vector3(target.x, ar_objs [(int)act_obj_cur].obj_groud.transform.position.y, target.z);

			look_array[0] = 0;
			look_array[1] = 1;
			look_array[2] = 0;

			// is_moving is set before the coroutine starts, so repeated taps hit the is_moving
			// guard above.
			is_moving = true;
			StartCoroutine (MoveTo_new ());

			if (help_touch_done == 0) {
				PlayerPrefs.SetInt ("TOUCH", 1);
				help_touch_done = 1;
				_stop_helps ();
			}
			break;
			
		case "screen_plane":
			if (!_can_play ())
				break;
			if (IsShowing)
				break;
			// The free screen plane skips the hunting check and plays no busy sound. Its height
			// comes from place_none_land rather than from the object's ground.
			if (IsShowing || going_drink > 0 || is_eating) {
				break;
			}
			can_realtime = false;
			try_play_obj_sound ();
			try_play_obj_move ();
			playing_time = 0;
			target = _hit.point;
			if (ani_num++ > 99)
				ani_num = 0;
			AnchInScan.anch_target.position = new Vector3 (_hit.point.x, ar_objs [(int)act_obj_cur].obj_anch.position.y, _hit.point.z);
			target.y = place_none_land.transform.position.y;
			ScanPlace.touch_ani[ani_num % ScanPlace.touch_ani.Count].transform.position = new Vector3(target.x, target.y + 0.2f, target.z);

			isOver = false;
			step_num = 0;
			at_point = 0;
			speed_rate = 1f;
			ScanPlace.touch_ani [ani_num % ScanPlace.touch_ani.Count].SetActive (true);
			if (scan_obj != null) {
				scan_obj.transform.LookAt (target);
			}

			if (help_touch_done == 0) {
				PlayerPrefs.SetInt ("TOUCH", 1);
				help_touch_done = 1;
				_stop_helps ();
			}
			break;

		case "pool1":
			if (!_can_play ())
				break;
			if (IsShowing || going_drink > 0 || is_eating || hunting_stat != 0) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			// The pools map to action ids 1 and 2 of _goto_drink.
			_goto_drink (1);
			break;

		case "pool2":
			if (!_can_play ())
				break;
			if (IsShowing || going_drink > 0 || is_eating || hunting_stat != 0) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			_goto_drink (2);
			break;

		// Food taps skip the busy checks and start the action directly, then set playing_time to
		// 2.
		case "food3":
			if (!_can_play ())
				break;
			_goto_drink (3);
			playing_time = 2f;
			break;

		case "food10":
			if (!_can_play ())
				break;
			_goto_drink (10);
			playing_time = 2f;
			break;

		case "shu_FBX":
			if (!_can_play ()) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			// The tree shows the monkey model at the tapped tree's play pose, in place of the
			// second monkey model, before action 82 runs.
			monkey_tree.transform.position = monkey_play1.position;
			monkey_tree.transform.rotation = monkey_play1.rotation;
			if (monkey2.activeSelf) {
				monkey2.SetActive (false);
			}

			if (!monkey_tree.activeSelf) {
				monkey_tree.SetActive (true);
			}
			_goto_drink (82);
			ani_in_place.set_play (2, false);
			playing_time = 2f;
			break;

		case "shu_FBX1":
			if (!_can_play ()) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			monkey_tree.transform.position = monkey_play2.position;
			monkey_tree.transform.rotation = monkey_play2.rotation;
			if (monkey2.activeSelf) {
				monkey2.SetActive (false);
			}

			if (!monkey_tree.activeSelf) {
				monkey_tree.SetActive (true);
			}
			_goto_drink (82);
			ani_in_place.set_play (2, false);
			playing_time = 2f;
			break;
			
		case "chushiplay":
			if (!_can_play ()) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			// ani_random rotates through actions: (ani_random % 4) + 6 gives 6, 7, 8 and 9 in
			// turn. With ani_random 5 it gives 7.
			_goto_drink (ani_random++ % (9 - 6 + 1) + 6);
			playing_time = 2f;
			break;

		case "jiangzhuo":
		case "heiban":
			if (!_can_play ()) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			// The same rotation over 6 to 8; for example, ani_random 4 gives 4 % 3 + 6 = 7.
			_goto_drink (ani_random++ % (8 - 6 + 1) + 6);
			playing_time = 2f;
			break;
			
		case "zhuozi1":
		case "Zhuangjia_FBX":
			if (!_can_play ()) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			// Alternates between actions 4 and 5.
			_goto_drink (ani_random++ % (5 - 4 + 1) + 4);
			playing_time = 2f;
			break;

		case "jc_fangzi1":
		case "jc_fangzi2":
			if (!_can_play ()) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			// ani_random still advances though the action is fixed at 7, so the next rotating
			// target starts from a different place.
			ani_random ++;
			_goto_drink (7);
			playing_time = 2f;
			break;

		case "bus_station":
			if (!_can_play ())
				break;
			if (IsShowing || going_drink > 0 || is_eating || hunting_stat != 0) {
				if (null != UIAudio.audio_busy && !UIAudio.audio_busy.isPlaying)
					UIAudio.audio_busy.Play ();
				break;
			}
			ani_random ++;
			_goto_drink (6);
			playing_time = 2f;
			break;

		case "DongWu":
		case "ZhiYe":
		case "vehicle":
		case "playpoint":
		case "rail":
			{
				// Taps on the character or its play points skip _can_play, but are ignored while
				// any action or move is in progress. The first one saves the play hint flag in
				// PlayerPrefs.
				if (IsShowing || going_drink > 0 || is_eating || hunting_stat != 0 || is_moving) {
					break;
				}

				if (!IsShowing) {
					if (help_play_done == 0) {
						PlayerPrefs.SetInt ("PLAY", 1);
						help_play_done = 1;
						_stop_helps ();
					}
					_try_play_anis ();
				}
				break;
			}
		
		case "playpoint7":
			{
				if (IsShowing || going_drink > 0 || is_eating || hunting_stat != 0) {
					break;
				}

				if (!IsShowing) {
					ani_random ++;
					_goto_drink (7);
					playing_time = 2f;
				}
				break;
			}
		}
	}

	/// <summary>
	/// The order within a frame matters: scan timers run first, then movement toward target, then
	/// input. Only a finished tap that passes every filter reaches _handle_touching. The early
	/// returns in IN_SCAN stop all of this, input included, while a shot, sleep or DIY mode is
	/// active.
	/// </summary>
	void Update ()
	{
		if (!ui_ending.activeSelf) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				_handle_esc_key ();
			}
		}

		//////////////////////////////////////
		if (app_stat == APP_STAT.BACK) {
			// After a return from background, waits just over 30 frames before switching back to
			// INIT.
			if (update_count ++ > 30) {
				Debug.Log ("torvemex: Update running after resume ");
				app_stat = APP_STAT.INIT;
				update_count = 0;
			}
		}

		if (cur_game_stat == GameState.IN_SCAN) {
			/////////////////////////////////////////////////////////
			if (isShot)
				return;
			if (is_shotting)
				return;
			if (eye_sleeping)
				return;
			if (diy_working != 0)
				return;
			/////////////////////////////////////////////////////////
			if (!target_changing)
				update_scan_game_status ();

			if (tracing == TraceState.TARGET0 || tracing == TraceState.AWAY) {
				_Trace_prey_new ();
			}
			if (light_on) {
				_update_light_ani ();
			}

			// ready_play_time only counts once _change_idle_stat has set it above 1. About 14
			// seconds later it passes 15, and the action icon coroutine is started; the check
			// repeats each frame while the value stays above 15.
			if (scan_obj != null && ready_play_time > 1) {
				ready_play_time += Time.deltaTime;
				if (ready_play_time > 15 && !_need_pause_track ())
					StartCoroutine (_handle_act_ico ());
			}

			// Hunting is deferred until the hunt audio stops, and then tracing starts once.
			if (pre_hunting && act_obj_cur != ActObj.NONE && !_is_hunt_audio_on ()) {
				pre_hunting = false;
				_dw_try_tracing ();
			}
		}
		
		if ((cur_game_stat == GameState.IN_SCAN && act_obj_cur != ActObj.NONE)
		    || (cur_game_stat == GameState.IN_WORKS && act_obj_cur != ActObj.NONE)
		    ) {
			if (!IsShowing && !_need_pause_track ()) {
				idle_time += Time.deltaTime;
				// Resetting to 1 rather than 0 puts the first idle change after 2 seconds and
				// later ones about every second. An idle_stat below 100, or equal to 200, may be
				// changed; other values are left alone.
				if (idle_time > 2) {
					idle_time = 1;
					// 如果动物空闲时间过长就进行随机变换状态（是否播放状态动画）
					if (null != Ganim) {
						if (Ganim.GetInteger ("idle_stat") < 100 || Ganim.GetInteger ("idle_stat") == 200) {
							_change_idle_stat ();
						}
					}
				}
			}
		}

		// While isOver is false, target follows the anchor set by taps, and the character is moved
		// toward it each frame. If no object is active but tmp_ar_obj remains in scan mode, the
		// game is reinitialised and the frame ends, so the character is not left off the ground
		// after a target change.
		if (cur_game_stat == GameState.IN_SCAN || cur_game_stat == GameState.IN_WORKS) {
			// 每帧从AnchInScan更新目标物位置坐标
			if (!isOver)
				target = AnchInScan.anch_target.position;
			if (act_obj_cur != ActObj.NONE 
			    && !_need_pause_track ()) {
				MoveTo (target);
			} else if (cur_game_stat == GameState.IN_SCAN
					&& null != tmp_ar_obj && !_need_pause_track ()) {
				// 目标变换时导致的角色脱离地面问题
				game_init ();
				return;
			}
		}

		//---
		if (menu_bu.reg_input_group.activeSelf)
			return;
		// tmp_int records the tap source: 0 for none, 1 for touch and 2 for mouse. Only a non-zero
		// value reaches dispatch.
		tmp_int = 0;
		// 判断鼠标点击事件
		if (Debug_on_pc) {
			if (Input.GetMouseButtonUp (0)) {
				tmp_int = 0;
				if (overUI == 1) {
					return;
				}
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (ray, out _hit)) {
					HitgameObj = _hit.collider.gameObject;
					tmp_int = 2;
				}
			}
		} else {
			// 判断手机触摸事件
			if (cur_game_stat == GameState.IN_SCAN || cur_game_stat == GameState.IN_WORKS) {
			
				// Only the first touch is followed, and touch_dur_time accumulates while it is
				// down.
				if (Input.touchCount > 0 && Input.touches.GetLength (0) >= 0 && !_need_pause_track()) {
					if (Input.GetTouch (0).phase == TouchPhase.Stationary || Input.GetTouch (0).phase == TouchPhase.Moved
					    || Input.GetTouch (0).phase == TouchPhase.Began) {
						touch_dur_time += Time.deltaTime;
					}

					// On touch start only bookkeeping happens, and then the frame returns. It
					// records the start position, whether LeanTouch reports the GUI in use, and
					// obj_touching. obj_touching becomes 2 when the finger lands near the
					// character, 1 when a raycast hits a character collider (checked later by the
					// debounce), and otherwise 0. In hide_place mode only the raycast is used.
					if (Input.GetTouch (0).phase == TouchPhase.Began) {
						pos_tp_on = Input.GetTouch (0).position;

						if (LeanTouch.GuiInUse) {
							overUI = 1;
						} else {
							overUI = 0;
						}

						if (hide_place) {
							if (cur_game_stat == GameState.IN_SCAN && Input.touchCount == 1) {
								if (freeze_stat == FreezeState.INIT)
									gRay = ARCam.ScreenPointToRay (Input.GetTouch (0).position);
								else
									gRay = freeze_cam.ScreenPointToRay (Input.GetTouch (0).position);
								if (Physics.Raycast (gRay, out _hit)) {
									HitgameObj = _hit.collider.gameObject;
									switch (HitgameObj.name) {
									case "DongWu":
									case "ZhiYe":
									case "vehicle":
										obj_touching = 1;
										StartCoroutine (_async_debance_obj_touch ());
										break;
									default:
										obj_touching = 0;
										break;
									}
								}
							}
						} else {
							if (null!= scan_obj && Input.touchCount == 1) {
								Vector3 op;
								if (freeze_stat == FreezeState.INIT)
									op = ARCam.WorldToScreenPoint (scan_obj.transform.position);
								else
									op = freeze_cam.WorldToScreenPoint (scan_obj.transform.position);
								// Uses absolute pixel offsets from the character's screen
								// position. For example, a touch 100 px right and 160 px up falls
								// outside the 150 px box, so the raycast decides.
								float tmpx = pos_tp_on.x - op.x;
								tmpx = (tmpx > 0) ? tmpx : -1f * tmpx;
								float tmpy = pos_tp_on.y - op.y;
								tmpy = (tmpy > 0) ? tmpy : -1f * tmpy;
								if (tmpx < 150.0f && tmpy < 150.0f) {
									obj_touching = 2;
								} else {
									if (freeze_stat == FreezeState.INIT)
										gRay = ARCam.ScreenPointToRay (Input.GetTouch (0).position);
									else
										gRay = freeze_cam.ScreenPointToRay (Input.GetTouch (0).position);
									if (Physics.Raycast (gRay, out _hit)) {
										HitgameObj = _hit.collider.gameObject;
										switch (HitgameObj.name) {
										case "DongWu":
										case "ZhiYe":
										case "vehicle":
											obj_touching = 1;
											StartCoroutine (_async_debance_obj_touch ());
											break;
										default:
												obj_touching = 0;
												break;
										}
									}
								}
							}
						}
						return;
					}

					// A release counts as a tap only if the press lasted at most 2.5 seconds, did
					// not start over UI, ends outside the outer 10% border of the screen, and
					// moved at most 20 pixels.
					if (Input.GetTouch (0).phase == TouchPhase.Ended) {
						obj_touching = 0;
						touch_dur_time += Time.deltaTime;
						if (touch_dur_time > 2.5f) {
							touch_dur_time = 0;
							return;
						}
						touch_dur_time = 0;
						if (overUI == 1) {
							return;
						}
						if (Input.GetTouch (0).position.x < Screen.width * 0.1f || Input.GetTouch (0).position.x > Screen.width * 0.9f
						    || Input.GetTouch (0).position.y < Screen.height * 0.1f || Input.GetTouch (0).position.y > Screen.height * 0.9f) {
							overUI = 1;
							return;
						}

						pos_tp_off = Input.GetTouch (0).position;
						if (Vector3.Distance (pos_tp_on, pos_tp_off) > 20.0f)
							return;
						// The angle is measured between the two positions as vectors from the
						// screen's bottom-left corner. It therefore compares direction from that
						// corner, not the movement itself.
						if (Vector3.Angle (pos_tp_on, pos_tp_off) > 30.0f)
							return;

						// In works view the ray comes from ShowingCam. In scan view it comes from
						// the AR camera, or from the freeze camera once the view is frozen.
						if (cur_game_stat == GameState.IN_WORKS) {
							gRay = ShowingCam.ScreenPointToRay (Input.GetTouch (0).position);
						} else {
							if (freeze_stat == FreezeState.INIT)
								gRay = ARCam.ScreenPointToRay (Input.GetTouch (0).position);
							else
								gRay = freeze_cam.ScreenPointToRay (Input.GetTouch (0).position);
						}
						if (Physics.Raycast (gRay, out _hit)) {
							HitgameObj = _hit.collider.gameObject;
							tmp_int = 1;
						}
					}
				}
			}
		}

		// Dispatch needs a recorded hit, a character, nothing showing and no tracking pause.
		if (tmp_int == 0 || null == scan_obj || IsShowing || _need_pause_track ()) {
			return;
		}

		//判断点中的地致和物体
		if (cur_game_stat == GameState.IN_SCAN || cur_game_stat == GameState.IN_WORKS) {
			if (HitgameObj.name != null && !_need_pause_track()) {
				_handle_touching (HitgameObj.name);
			}
		}
	}

	/// <summary>
	/// Decides whether a touch on a character is a hold. After 0.3 seconds, if the first touch is
	/// still down and still hits a character collider, obj_touching becomes 2; if it now hits
	/// something else, it becomes 0. If the finger was lifted or no touch remains, it resets to 0.
	/// If the repeated raycast hits nothing, the value set at touch start is kept.
	/// </summary>
	IEnumerator _async_debance_obj_touch()
	{
		yield return new WaitForSeconds (0.3f);
		if (Input.touchCount > 0) {
			if(Input.GetTouch(0).phase != TouchPhase.Ended 
				&& Input.GetTouch(0).phase != TouchPhase.Canceled){
				if (freeze_stat == FreezeState.INIT)
					gRay = ARCam.ScreenPointToRay (Input.GetTouch (0).position);
				else
					gRay = freeze_cam.ScreenPointToRay (Input.GetTouch (0).position);
				if (Physics.Raycast (gRay, out _hit)) {
					HitgameObj = _hit.collider.gameObject;
					switch (HitgameObj.name) {
					case "DongWu":
					case "ZhiYe":
					case "vehicle":
						obj_touching = 2;
						break;
					default:
						obj_touching = 0;
						break;
					}
				}
				yield break;
			}
		}
		obj_touching = 0;
	}

	/// <summary>
	/// Forces the character's Animator, taken from its root or else the first found in its
	/// children, back to the idle state with idle_stat 0. Does nothing outside the scan and works
	/// views.
	/// </summary>
	void _try_stop_anis ()
	{
		if (cur_game_stat != GameState.IN_SCAN && cur_game_stat != GameState.IN_WORKS) {
			return;
		}
		if (null == scan_obj) {
			Debug.Log ("Bug: gameObj is none for stop ani!!");
			return;
		}
		Ganim = scan_obj.GetComponent<Animator> ();
		if (null == Ganim) {
			Ganim = scan_obj.GetComponentInChildren<Animator> ();
		}
		if (null != Ganim) {
			Ganim.Play ("idle");
			Ganim.SetInteger ("idle_stat", 0);
		}
	}

	/// <summary>
	/// The same reset without the state checks, so scan_obj must not be null here.
	/// </summary>
	void _obj_play_idle ()
	{
		Ganim = scan_obj.GetComponent<Animator> ();
		if (null == Ganim) {
			Ganim = scan_obj.GetComponentInChildren<Animator> ();
		}
		if (null != Ganim) {
			Ganim.SetInteger ("idle_stat", 0);
			Ganim.Play ("idle");
		}
	}

	/// <summary>
	/// Picks a random idle animation only when the character has stopped (isOver), has been painted
	/// and first shown, and nothing is showing.
	/// </summary>
	void _change_idle_stat ()
	{
		if (IsShowing) {
			return;
		}
		if (!isOver) {
			return;
		}

		if (cur_game_stat != GameState.IN_SCAN && cur_game_stat != GameState.IN_WORKS) {
			return;
		}
		if (null == scan_obj || null == tmp_ar_obj)
			return;
		if (!obj_paint_flags [(int)act_obj_cur] || !first_show_done)
			return;
		// Food is hidden and, when not hunting, a prey is placed before the idle change.
		tmp_ar_obj.hide_foods ();
		if (hunting_stat == 0) {
			_dw_put_tmp_prey ();
		}

		Ganim = scan_obj.GetComponent<Animator> ();
		if (null == Ganim) {
			Ganim = scan_obj.GetComponentInChildren<Animator> ();
		}
		if (null != Ganim) {
			// Random.Range with int arguments excludes the upper bound, so idle_stat becomes 0 to
			// 4.
			int tmip = UnityEngine.Random.Range (0, 5);

			Ganim.SetInteger ("idle_stat", tmip);
			// Starts, once, the ready timer that Update counts. This happens when play animations
			// exist for the current place mode and the hand hint image has zero width; 1.01 passes
			// Update's greater-than-1 test.
			if (ready_play_time == 0) {
				if ((hide_place == true && ani_out_place.get_ani_num () > 0)
				    || (hide_place == false && ani_in_place.get_ani_num () > 0)
				    ) {
					if (ScanUI.img_hand.transform.localScale.x == 0)
						ready_play_time = 1.01f;
				}
			}
			SoundStateMachineBehaviour ss = Ganim.GetBehaviour<SoundStateMachineBehaviour> ();
			if (null != ss) {
				ss.loud_it ();
			}
		}
	}

	/// <summary>
	/// Runs environment effects for one role while scan mode, that role and fx_on all hold. Each
	/// pass waits a random delay of at least 20 seconds, plays one effect, holds it, then quiets
	/// it.
	/// </summary>
	IEnumerator _play_env_fx (ActObj role)
	{
		int cur_act = (int)role;
		while (cur_game_stat == GameState.IN_SCAN && act_obj_cur == (ActObj)cur_act && fx_on != 0) {
			float timing = UnityEngine.Random.Range (20, rec_max_seconds);
			yield return new WaitForSeconds (timing);
			if (act_obj_cur != (ActObj)cur_act || fx_on == 0)
				break;

			if (!hide_place && !ui_ending.activeSelf && diy_working == 0) {
				Debug.Log ("torvemex: try env playing :[" + cur_act + ":" + envs.fx_num + "]");
				// Each role group rotates through its own effect list, using fx_num modulo the
				// list length. For example, A_LANG with fx_num 13 gets 13 % 7 = 6, which is snow.
				// Roles not listed play nothing but still advance fx_num.
				switch (act_obj_cur) {
				case ActObj.A_BANMA:
				case ActObj.A_CHANGJINLU:
				case ActObj.A_DAXIANG:
				case ActObj.A_HEMA:
				case ActObj.A_HOUZI:
				case ActObj.A_LAOHU:
				case ActObj.A_LION:
				case ActObj.A_TUONIAO:
				case ActObj.A_XIONG:
					switch (envs.fx_num % 6) {
					case 0:
						envs.bee (true);
						break;
					case 1:
						envs.fly (true);
						break;
					case 2:
						envs.cloud (true);
						break;
					case 3:
						envs.thunder (true);
						break;
					case 4:
						envs.rain (true);
						break;
					case 5:
						envs.leaves (true);
						break;
					}
					break;


				case ActObj.A_LANG:
					switch (envs.fx_num % 7) {
					case 0:
						envs.bee (true);
						break;
					case 1:
						envs.fly (true);
						break;
					case 2:
						envs.cloud (true);
						break;
					case 3:
						envs.thunder (true);
						break;
					case 4:
						envs.rain (true);
						break;
					case 5:
						envs.leaves (true);
						break;
					case 6:
						envs.snow (true);
						break;
					}
					break;

				case ActObj.A_BALLOON:
				case ActObj.A_BICYCLE:
				case ActObj.A_EXCAVATOR:
				case ActObj.A_PLANE:
				case ActObj.A_SHIP:
					switch (envs.fx_num % 4) {
					case 0:
						envs.cloud (true);
						break;
					case 1:
						envs.thunder (true);
						break;
					case 2:
						envs.rain (true);
						break;
					case 3:
						envs.snow (true);
						break;
					}
					break;
				
				case ActObj.A_BUS:
				case ActObj.A_CAR:
				case ActObj.A_HELICOPTER:
				case ActObj.A_TRAIN:
				case ActObj.A_TRUCK:
					switch (envs.fx_num % 3) {
					case 0:
						envs.cloud (true);
						break;
					case 1:
						envs.thunder (true);
						break;
					case 2:
						envs.rain (true);
						break;
					}
					break;
				
				case ActObj.A_TEACHER:
				case ActObj.A_CHUSHI:
				case ActObj.A_WUDJ:
				case ActObj.A_YINYJ:
					envs.firworks (true);
					break;
				
				case ActObj.A_NONGM:
				case ActObj.A_HUAJ:
					envs.leaves (true);
					break;
				
				case ActObj.A_KUAID:
					switch (envs.fx_num % 4) {
					case 0:
						envs.fly (true);
						break;
					case 1:
						envs.cloud (true);
						break;
					case 2:
						envs.rain (true);
						break;
					case 3:
						envs.leaves (true);
						break;
					}
					break;
				
				case ActObj.A_SOLDIER:
					switch (envs.fx_num % 5) {
					case 0:
						envs.fly (true);
						break;
					case 1:
						envs.cloud (true);
						break;
					case 2:
						envs.rain (true);
						break;
					case 3:
						envs.snow (true);
						break;
					case 4:
						envs.firworks (true);
						break;
					}
					break;
				}
				envs.fx_num += 1;
			} else {
				envs.quiet ();
			}
			// Holds the effect for 20 to 29 half-second steps, that is 10 to 14.5 seconds. The
			// hold is cut short when the place is hidden, the ending UI shows, the role changes or
			// DIY starts.
			int play_count = UnityEngine.Random.Range (20, 30);
			for (int i = 0; i < play_count; i ++) {
				if (!hide_place && !ui_ending.activeSelf && act_obj_cur == (ActObj)cur_act && diy_working == 0) {
					yield return new WaitForSeconds (0.5f);
				} else {
					break;
				}
			}
			envs.quiet ();
		}
		// Silences effects when the loop ends because the role, the mode or fx_on changed.
		envs.quiet ();
		Debug.Log ("torvemex: exit env playing");
	}

	/// <summary>
	/// Maps tempo codes 0, 1 and 3 to normal speed 1, and codes 2 and 4 to 0.6. Any other code
	/// leaves piano_tempo unchanged.
	/// </summary>
	void _set_piano_tempo (int tt)
	{
		switch (tt) {
		case 0:
		case 1:
		case 3:
			piano_tempo = 1f;
			break;
		case 2:
		case 4:
			piano_tempo = 0.6f;
			break;
		}
	}
}
