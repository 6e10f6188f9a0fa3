/*
 * Runs the predator-and-prey chase shown while an object is scanned, and handles per-frame touch
 * moving, rotating and scaling, scan-area checks and particle effects. _dw_pre_tracing must run
 * first: it sets hunt_center, hunt_edge and tmp_hunter, picks the prey through _dw_get_tmp_prey,
 * places it with _dw_get_prey_location_new and sets hunting_stat to 1. _dw_try_tracing then sets
 * tracing to TARGET0 and starts the prey moving. After that, each call of _Trace_prey_new or
 * _Trace_prey advances the tracing state machine by one step. The AWAY or DONE step resets tracing
 * to INIT and hunting_stat to 0, which lets LateUpdate handle touch gestures again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class ARPaint_status : MonoBehaviour
{
	/// <summary>
	/// One step of the chase with a single target. In TARGET0 the prey runs toward prey_target_p2
	/// and the hunter follows. The chase turns to AWAY when the prey arrives, when the hunter's
	/// move reports true, or when both leave the hunt area. AWAY tears the hunt down once and
	/// returns tracing to INIT, and INIT has no case here, so later calls do nothing.
	/// </summary>
	private void _Trace_prey_new()
	{
		float target_spd_rate = 1f;
		// hunt_radius is the distance between the two ground anchors set in _dw_pre_tracing.
		// Example: with the edge 2 units from the center, the prey sprints once the hunter is
		// closer than 1 unit.
		float hunt_radius = Vector3.Distance (hunt_edge.position, hunt_center.position);
		hunt_radius = hunt_radius > 0f ? hunt_radius : -1f * hunt_radius;

		switch (tracing) {
		case TraceState.TARGET0:
			// With prey_speed 0.5, the sprint speed is 0.5 * 1.8 = 0.9.
			if (Vector3.Distance (tmp_hunter.transform.position, tmp_prey.transform.position) < hunt_radius * 0.5f) {
				target_spd_rate = 1.8f;
			}

			if (_dw_TraceMoveTo (tmp_prey, prey_target_p2, prey_speed * target_spd_rate)) {
				tracing = TraceState.AWAY;
			} else {
				float _D0 = Vector3.Distance (tmp_hunter.transform.position, hunt_center.position);
				_D0 = _D0 > 0f ? _D0 : -1f * _D0;
				float _D1 = Vector3.Distance (tmp_prey.transform.position, hunt_center.position);
				_D1 = _D1 > 0f ? _D1 : -1f * _D1;

				// The hunter keeps chasing while it stays within 0.8 of the radius from the
				// center, or while the prey is still inside the radius. With a radius of 2, that
				// means the hunter within 1.6 or the prey within 2; otherwise the chase is
				// abandoned.
				if (_D0 < hunt_radius * 0.8f || _D1 < hunt_radius) {
					if (_dw_TraceMoveTo (
						   tmp_hunter,
						   tmp_prey.transform.position,
						   hunter_speed))
					{
						tracing = TraceState.AWAY;
					}

					// Turning after the move keeps the hunter facing where the prey is now.
					tmp_hunter.transform.LookAt (tmp_prey.transform.position);
				} else {
					tracing = TraceState.AWAY;
				}
			}
			break;
		case TraceState.AWAY:
			// Setting hunting_stat to 0 lets LateUpdate's touch handling run again.
			// _dw_put_tmp_prey ends the scan hunt on every candidate prey and frees works_tex, and
			// _obj_go_home then follows.
			tracing = TraceState.INIT;
			hunting_stat = 0;
			tmp_prey.SetActive (false);
			tmp_ar_obj.scan_hunt_end (hide_place, !(freeze_stat == FreezeState.INIT));
			_dw_put_tmp_prey ();
			ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_stop;
			_obj_go_home ();
			break;
		}
	}

	/// <summary>
	/// Three-waypoint version of the chase: the prey runs to prey_target_p0, then p1, then p2. The
	/// sprint distance tightens at each stage, to 0.5, 0.3 and 0.2 of the radius. If the hunter's
	/// move reports true the state becomes DONE; if the prey reaches p2 or the hunter leaves the
	/// area it becomes AWAY. Both end states hide the prey, end the scan hunt and return to INIT.
	/// </summary>
	private void _Trace_prey()
	{
		float target_spd_rate = 1f;
		// Here the radius is only the x offset between the anchors, taken as absolute. Example:
		// edge x = 3 and center x = 1 give 2.
		float hunt_radius = hunt_edge.position.x - hunt_center.position.x;
		hunt_radius = hunt_radius > 0f ? hunt_radius : -1f * hunt_radius;
		switch (tracing) {
		case TraceState.TARGET0:
			if (Vector3.Distance (tmp_hunter.transform.position, tmp_prey.transform.position) < hunt_radius * 0.5f) {
				target_spd_rate = 1.8f;
			}

			if (_dw_TraceMoveTo (tmp_prey, prey_target_p0, prey_speed * target_spd_rate)) {
				tracing = TraceState.TARGET1;
			}
			// Both moves run in the same step. If both report true, DONE wins over TARGET1 because
			// it is assigned second.
			if (_dw_TraceMoveTo (
				   tmp_hunter,
				   tmp_prey.transform.position,
				   hunter_speed)) {
				tracing = TraceState.DONE;
			}
			tmp_prey.transform.LookAt (prey_target_p0);
			tmp_hunter.transform.LookAt (tmp_prey.transform.position);
			break;
		case TraceState.TARGET1:
			if (Vector3.Distance (tmp_hunter.transform.position, tmp_prey.transform.position) < hunt_radius * 0.3f) {
				target_spd_rate = 1.8f;
			}

			if (_dw_TraceMoveTo (tmp_prey, prey_target_p1, prey_speed * target_spd_rate)) {
				tracing = TraceState.TARGET2;
			}
			tmp_prey.transform.LookAt (prey_target_p1);
			float _D = Vector3.Distance (tmp_hunter.transform.position, hunt_center.position);
			_D = _D > 0f ? _D : -1f * _D;

			// Outside the radius the hunter stops chasing and _change_idle_stat is called. The
			// state stays TARGET1, so the prey keeps heading for p1.
			if (_D < hunt_radius) {
				if (_dw_TraceMoveTo (
					   tmp_hunter,
					   tmp_prey.transform.position,
					   hunter_speed))
				{
					tracing = TraceState.DONE;
				}
				tmp_hunter.transform.LookAt (tmp_prey.transform.position);
			} else {
				_change_idle_stat ();
			}
			break;
		case TraceState.TARGET2:
			if (Vector3.Distance (tmp_hunter.transform.position, tmp_prey.transform.position) < hunt_radius * 0.2f) {
				// The last stage uses the tightest trigger, 0.2 of the radius, and the largest
				// boost, double speed.
				target_spd_rate = 2f;
			}

			if (_dw_TraceMoveTo (tmp_prey, prey_target_p2, prey_speed * target_spd_rate)) {
				tracing = TraceState.AWAY;
			} else {
				tmp_prey.transform.LookAt (prey_target_p2);
				float _D0 = Vector3.Distance (tmp_hunter.transform.position, hunt_center.position);
				_D0 = _D0 > 0f ? _D0 : -1f * _D0;

				if (_D0 < hunt_radius) {
					if (_dw_TraceMoveTo (
						   tmp_hunter,
						   tmp_prey.transform.position,
						   hunter_speed))
					{
						tracing = TraceState.DONE;
					}
				} else {
					tracing = TraceState.AWAY;
				}
				tmp_hunter.transform.LookAt (tmp_prey.transform.position);
				// This break ends the case while the chase continues; the break after the if
				// covers the prey reaching p2.
				break;
			}
			break;
		case TraceState.AWAY:
			tmp_prey.SetActive (false);
			tmp_ar_obj.scan_hunt_end (hide_place, !(freeze_stat == FreezeState.INIT));
			tracing = TraceState.INIT;
			hunting_stat = 0;
			ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_stop;
			break;
		case TraceState.DONE:
			tmp_prey.SetActive (false);
			tmp_ar_obj.scan_hunt_end (hide_place, !(freeze_stat == FreezeState.INIT));
			ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_stop;
			tracing = TraceState.INIT;
			hunting_stat = 0;
			break;
		}
	}

	/// <summary>
	/// With no active object (NONE or the A_MAX sentinel), the first tap runs the scan help and
	/// later taps play a note sound. While an object is moving, a busy sound plays instead.
	/// Otherwise the animations are tried. The isPlaying checks stop repeated taps from restarting
	/// a sound.
	/// </summary>
	public void bu_play_ani()
	{
		if (act_obj_cur == ActObj.NONE || act_obj_cur == ActObj.A_MAX) {
			if (help_scan_done == 0) {
				StartCoroutine (_handle_helps_scan_once ());
			} else {
				if (UIAudio.audio_note != null) {
					if (!UIAudio.audio_note.isPlaying) {
						UIAudio.audio_note.Play ();
					}
				}
			}
			return;
		}
		if (is_moving) {
			if (UIAudio.audio_busy != null) {
				if (!UIAudio.audio_busy.isPlaying) {
					UIAudio.audio_busy.Play ();
				}
			}
			return;
		}

		_try_play_anis ();
	}

	/// <summary>
	/// Returns a pair of signs pointing away from the current quadrant. x is opposite to scan_obj's
	/// x, and y is opposite to the first water_center's z. Example: water z = 0.4 and scan x = -0.2
	/// give (1, -1). A value of exactly 0 counts as non-positive, which gives +1.
	/// </summary>
	private Vector2 _dw_set_xz()
	{
		Vector2 _dir = new Vector2 (1f, 1f);
		if (tmp_ar_obj.water_center [0].transform.position.z > 0f) {
			if (scan_obj.transform.position.x > 0f) {
				_dir = new Vector2 (-1f, -1f);
			} else {
				_dir = new Vector2 (1f, -1f);
			}
		} else {
			if (scan_obj.transform.position.x > 0f) {
				_dir = new Vector2 (-1f, 1f);
			} else {
				_dir = new Vector2 (1f, 1f);
			}
		}

		return _dir;
	}

	/// <summary>
	/// Picks the point group whose [0] point lies farther from the hunter; a tie selects
	/// hunt_tmp_p1. That [0] point becomes prey_target_p2 and target. Of the group's [1] and [2]
	/// points, the farther one is returned as the prey's start (a tie gives [2]). Example: D0 = 4
	/// and D1 = 3 choose the hunt_tmp_p0 group.
	/// </summary>
	private Vector3 _dw_get_prey_location_new()
	{
		float _D0 = Vector3.Distance (tmp_hunter.transform.position, tmp_ar_obj.hunt_tmp_p0 [0].position);
		_D0 = _D0 > 0f ? _D0 : -1f * _D0;
		float _D1 = Vector3.Distance (tmp_hunter.transform.position, tmp_ar_obj.hunt_tmp_p1 [0].position);
		_D1 = _D1 > 0f ? _D1 : -1f * _D1;

		if (_D0 > _D1) {
			prey_target_p2 = tmp_ar_obj.hunt_tmp_p0 [0].position;

			float _D10 = Vector3.Distance (tmp_hunter.transform.position, tmp_ar_obj.hunt_tmp_p0 [1].position);
			float _D11 = Vector3.Distance (tmp_hunter.transform.position, tmp_ar_obj.hunt_tmp_p0 [2].position);
			_D10 = _D10 > 0f ? _D10 : -1f * _D10;
			_D11 = _D11 > 0f ? _D11 : -1f * _D11;
			if (_D10 > _D11) {
				tmp_position = tmp_ar_obj.hunt_tmp_p0 [1].position;
			} else {
				tmp_position = tmp_ar_obj.hunt_tmp_p0 [2].position;
			}
		} else {
			prey_target_p2 = tmp_ar_obj.hunt_tmp_p1 [0].position;
			float _D10 = Vector3.Distance (tmp_hunter.transform.position, tmp_ar_obj.hunt_tmp_p1 [1].position);
			_D10 = _D10 > 0f ? _D10 : -1f * _D10;
			float _D11 = Vector3.Distance (tmp_hunter.transform.position, tmp_ar_obj.hunt_tmp_p1 [2].position);
			_D11 = _D11 > 0f ? _D11 : -1f * _D11;
			if (_D10 > _D11) {
				tmp_position = tmp_ar_obj.hunt_tmp_p1 [1].position;
			} else {
				tmp_position = tmp_ar_obj.hunt_tmp_p1 [2].position;
			}
		}
		target = prey_target_p2;
		return tmp_position;
	}

	private void _dw_put_tmp_prey()
	{
		// Mirrors the candidate sets in _dw_get_tmp_prey, so every object that may have started a
		// hunt gets scan_hunt_end.
		switch (act_obj_cur) {
		case ActObj.A_LION:
			ar_objs [(int)ActObj.A_BANMA].scan_hunt_end (hide_place, !(freeze_stat == FreezeState.INIT));
			ar_objs [(int)ActObj.A_CHANGJINLU].scan_hunt_end (hide_place, !(freeze_stat == FreezeState.INIT));
			ar_objs [(int)ActObj.A_TUONIAO].scan_hunt_end (hide_place, !(freeze_stat == FreezeState.INIT));
			break;
		case ActObj.A_LANG:
		case ActObj.A_LAOHU:
		case ActObj.A_XIONG:
			ar_objs [(int)ActObj.A_HOUZI].scan_hunt_end (hide_place, !(freeze_stat == FreezeState.INIT));
			break;
		}
		if (works_tex != null) {
			GameObject.DestroyImmediate (works_tex);
			works_tex = null;
		}
	}

	private void _dw_get_tmp_prey()
	{
		// prey_random cycles the A_LION prey through three candidates, and the reset keeps the
		// counter small. Example: 99 % 3 = 0 picks A_BANMA and 100 picks A_CHANGJINLU; then 101
		// resets to 0 and picks A_BANMA again.
		if (prey_random > 100) {
			prey_random = 0;
		}
		switch (act_obj_cur) {
		case ActObj.A_LION:
			switch (prey_random % 3) {
			case 0:
				ar_objs [(int)ActObj.A_BANMA].scan_hunt_begin (hide_place, !(freeze_stat == FreezeState.INIT));
				_load_shot_uv (ActObj.A_BANMA);
				tmp_prey = ar_objs [(int)ActObj.A_BANMA].scan_obj;
				ani_in_place.set_hunt (0, false);
				break;
			case 1:
				ar_objs [(int)ActObj.A_CHANGJINLU].scan_hunt_begin (hide_place, !(freeze_stat == FreezeState.INIT));
				_load_shot_uv (ActObj.A_CHANGJINLU);
				tmp_prey = ar_objs [(int)ActObj.A_CHANGJINLU].scan_obj;
				ani_in_place.set_hunt (1, false);
				break;
			case 2:
				ar_objs [(int)ActObj.A_TUONIAO].scan_hunt_begin (hide_place, !(freeze_stat == FreezeState.INIT));
				_load_shot_uv (ActObj.A_TUONIAO);
				tmp_prey = ar_objs [(int)ActObj.A_TUONIAO].scan_obj;
				ani_in_place.set_hunt (2, false);
				break;
			}
			break;
		case ActObj.A_LANG:
		case ActObj.A_LAOHU:
		case ActObj.A_XIONG:
			ar_objs [(int)ActObj.A_HOUZI].scan_hunt_begin (hide_place, !(freeze_stat == FreezeState.INIT));
			_load_shot_uv (ActObj.A_HOUZI);
			tmp_prey = ar_objs [(int)ActObj.A_HOUZI].scan_obj;
			ani_in_place.set_hunt (0, false);
			break;
		}
		prey_random++;

		// Parenting to obj_groud makes the prey follow the ground's moves and scale. Its scale is
		// multiplied by the ground's scale relative to groud_scal_rate. Example: ground 2 and rate
		// 1 double the prey's scale. tmp_prey must already be set, which the hunter kinds above
		// guarantee.
		tmp_prey.transform.SetParent (tmp_ar_obj.obj_groud.transform);
		float _scale_value = tmp_ar_obj.obj_groud.transform.localScale.x / tmp_ar_obj.groud_scal_rate;
		if (freeze_stat == FreezeState.INIT) {
			tmp_prey.transform.localScale = tmp_prey.transform.localScale * _scale_value;
		} else {
			tmp_prey.transform.localScale = tmp_prey.transform.localScale * _scale_value;
		}
	}

	/// <summary>
	/// Cycles through a pool of particle objects. The index is ani_num % Count, so 3 objects with
	/// ani_num 4 use index 1. After one second every entry in the pool is stopped and hidden. An
	/// empty list would divide by zero, which the caller's Count check prevents.
	/// </summary>
	private IEnumerator _async_show_ani(List<GameObject> the_ani,GameObject the_obj)
	{
		if (ani_num++ > 99) {ani_num = 0;}
		the_ani [ani_num % the_ani.Count].transform.position = the_obj.transform.position;
		the_ani [ani_num % the_ani.Count].SetActive (true);
		the_ani [ani_num % the_ani.Count].GetComponent<ParticleSystem> ().Play ();
		yield return new WaitForSeconds (1f);
		foreach (var item in the_ani) {
			item.GetComponent<ParticleSystem> ().Stop ();
			item.SetActive (false);
		}
	}

	/// <summary>
	/// Stages a hunt without starting the chase. It runs only in IN_SCAN, with an active object and
	/// scan_obj, when hide_place is false, and for the four hunter kinds. The anchors must be set
	/// before the prey is chosen and placed, because the tracing steps read them. tmp_prey must
	/// exist before its position is set.
	/// </summary>
	private void _dw_pre_tracing()
	{
		if (cur_game_stat != GameState.IN_SCAN) {
			return;
		}
		if (act_obj_cur == ActObj.NONE || scan_obj == null) {
			return;
		}
		if (hide_place) {
			return;
		}
		switch (act_obj_cur) {
		case ActObj.A_LANG:
		case ActObj.A_LAOHU:
		case ActObj.A_LION:
		case ActObj.A_XIONG:
			hunt_center = ar_objs [(int)act_obj_cur].groud_center_anch;
			hunt_edge = ar_objs [(int)act_obj_cur].groud_edge_anch;
			placeY = ar_objs [(int)act_obj_cur].obj_groud.transform.position.y;
			break;
		default:
			return;
		}

		tmp_hunter = scan_obj;
		pre_hunting = true;
		hunting_stat = 1;
		_dw_get_tmp_prey ();
		tmp_prey.transform.position = _dw_get_prey_location_new ();
		_hunt_audio_start();

		if (scan_obj != null && fx_on != 0 && prey_ani.Count > 0) {
			StartCoroutine (_async_show_ani (prey_ani, tmp_prey));
		}

		tmp_prey.SetActive (true);
		// The Animator may sit on a child object, so the search falls back to the children.
		Animator tmpa = tmp_prey.GetComponent<Animator> ();
		if (tmpa == null) {
			tmpa = tmp_prey.GetComponentInChildren<Animator> ();
		}
		if (tmpa != null) {
			tmpa.Play ("idle");
			tmpa.SetInteger ("idle_stat", (int)(ActState.PREY_IDLE));
		}
	}

	/// <summary>
	/// Starts the chase on the prey that _dw_pre_tracing staged, so it must follow that call.
	/// Failing the object or hide_place guard clears hunting_stat so touches work again. Failing
	/// the game-state guard leaves hunting_stat unchanged.
	/// </summary>
	private void _dw_try_tracing()
	{
		if (cur_game_stat != GameState.IN_SCAN) {
			return;
		}
		if (act_obj_cur == ActObj.NONE || scan_obj == null) {
			hunting_stat = 0;
			return;
		}
		if (hide_place) {
			hunting_stat = 0;
			return;
		}
		tracing = TraceState.TARGET0;
		ar_objs [(int)act_obj_cur].scan_hunt_begin (hide_place, !(freeze_stat == FreezeState.INIT));
		ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_running;

		Animator tmpa = tmp_prey.GetComponent<Animator> ();
		if (tmpa == null) {
			tmpa = tmp_prey.GetComponentInChildren<Animator> ();
		}
		if (tmpa != null) {
			tmpa.Play ("move");
			tmpa.SetInteger ("idle_stat", (int)(ActState.PREY_WALK));
		}
	}

	public void bu_trail_func()
	{
		menu_bu.layout_for_reg_done ();
		uiSets.main_note.GetComponent<Text>().text=String.Empty;
	}

	/// <summary>
	/// Each frame in IN_SCAN, the front-camera case turns the backgrounds and renders one camera by
	/// hand. It then applies one touch gesture to the target: a drag on the object moves it, a
	/// one-finger drag rotates it, and otherwise a pinch scales it. The first use of each gesture
	/// is stored in PlayerPrefs and stops the help. IN_WORKS rotates and scales the shown object
	/// instead.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if (cur_game_stat != GameState.IN_SCAN && cur_game_stat != GameState.IN_WORKS) {
			return;
		}
		if (eye_sleeping) { return; }
		if (cur_game_stat==GameState.IN_SCAN)
		{
			if (cam_front) {
				// The background of whichever camera is rendered gets the 180-degree turn about Y.
				if (freeze_stat != FreezeState.INIT && freeze_cam.depth > 0f){
					freeze_bg.transform.localRotation = Quaternion.Euler (-90f, 180f, 0f);
					arcam_bg.transform.localRotation =  Quaternion.Euler (-90f, 0f, 0f);
					freeze_cam.Render ();
				}else{
					freeze_bg.transform.localRotation =  Quaternion.Euler (-90f, 0f, 0f);
					arcam_bg.transform.localRotation = Quaternion.Euler (-90f, 180f, 0f);
					ARCam.Render ();
				}
			}else{
				freeze_bg.transform.localRotation = Quaternion.Euler (-90f, 0f, 0f);
				arcam_bg.transform.localRotation = Quaternion.Euler (-90f, 0f, 0f);
			}
		}

		if (isShot) { return; }

		// Camera priority goes by depth above 1: freeze_cam first, then ShowingCam, then ARCam.
		if(freeze_cam.depth> 1f){ cur_cam = freeze_cam; }
		else if(ShowingCam.depth>1f){ cur_cam = ShowingCam; }
		else { cur_cam = ARCam; }

		switch (cur_game_stat) {
		case GameState.IN_SCAN:
			if (act_obj_cur == ActObj.NONE || act_obj_cur == ActObj.A_MAX || tmp_ar_obj == null) { break; }
			// No gestures are handled while a hunt is staged or running.
			if (hunting_stat != 0) { break; }
			if(freeze_cam.depth>1f) {
				cur_cam=freeze_cam;
			}else {
				cur_cam=ARCam;
			}
			if (is_moving) { break; }
			if (hide_place) {
				target_transform = scan_obj.transform;
			} else {
				target_transform = ar_objs [(int)act_obj_cur].obj_groud.transform;
			}
			if (obj_touching==2) {
				if (isOver && going_drink == 0 && !is_eating && !IsShowing && hunting_stat == 0) {
					Lean.LeanTouch.MoveObject(target_transform,Lean.LeanTouch.DragDelta,cur_cam);
					if (help_move_done == 0) {
						PlayerPrefs.SetInt ("MOVE", 1);
						help_move_done = 1;
						_stop_helps ();
					}
				}
			} else {
				if (Lean.LeanTouch.Fingers.Count == 1 && obj_touching == 0 && isOver && overUI == 0) {
					// A drag dead zone of 0.1 keeps jitter from rotating the object.
					if (Lean.LeanTouch.DragDelta.x > 0.1f || Lean.LeanTouch.DragDelta.x < -0.1f) {
						Lean.LeanTouch.RotateObject (target_transform, Lean.LeanTouch.DragDelta.x, cur_cam);
						// Keeps only the y and w components, removing any pitch or roll that
						// RotateObject added.
						target_transform.localRotation = new Quaternion (0f, target_transform.localRotation.y, 0f, target_transform.localRotation.w);
						if (help_rotate_done == 0) {
							PlayerPrefs.SetInt ("ROTATE", 1);
							help_rotate_done = 1;
							_unload_help_sprite (help_rotate_sprites);
							_stop_helps ();
						}
					}
				} else {
					if (going_drink == 0 && !IsShowing && isOver && Lean.LeanTouch.PinchScale != 1f) {
						_scale_target(target_transform, Lean.LeanTouch.PinchScale);
					}
				}
			}
			break;
		case GameState.IN_WORKS:
			if (act_obj_cur == ActObj.NONE || act_obj_cur == ActObj.A_MAX) { break; }
			cur_cam = ShowingCam;
			target_transform = ar_objs [(int)act_obj_cur].scan_obj.transform;
			if (Lean.LeanTouch.Fingers.Count<2)
			{
				if (Lean.LeanTouch.DragDelta.x>1f || Lean.LeanTouch.DragDelta.x<-1f)
				{
					// Dragging right turns the object the other way, and the sum wraps at ±360.
					// Example: sum 350 with drag x = -15 gives 365, which resets to 0.
					obj_rotate_sum-=Lean.LeanTouch.DragDelta.x;
					if (obj_rotate_sum>=360f || obj_rotate_sum<=-360f) {obj_rotate_sum=0f;}
					scan_obj.transform.localRotation = Quaternion.Euler(0f,obj_rotate_sum%360f,0f) ;
				}
			}else {
					Lean.LeanTouch.ScaleObject (target_transform, Lean.LeanTouch.PinchScale);
					// The scale is clamped to 0.2 to 2.5 times obj_scal_rate. With a rate of 1,
					// that is [0.2, 2.5].
					if(target_transform.localScale.x<tmp_ar_obj.obj_scal_rate*0.2f) {
					target_transform.localScale=Vector3.one*tmp_ar_obj.obj_scal_rate*0.2f;
					}
					if(target_transform.localScale.x>tmp_ar_obj.obj_scal_rate*2.5f) {
					target_transform.localScale=Vector3.one*tmp_ar_obj.obj_scal_rate*2.5f;
					}
			}
			break;
		}
	}

	/// <summary>
	/// Scales target_transform by ps, then clamps it within bounds chosen by hide_place and
	/// freeze_stat. The lower bound is checked only while shrinking (ps &lt; 1) and the upper bound
	/// only while growing. Example in place, unfrozen: groud_scal_rate 1, obj_base_in_place 1 and
	/// scale_min_in_place 0.5 snap a pinch below 0.5 back to 0.5.
	/// </summary>
	private void _scale_target(Transform target_tf,float ps){
			Lean.LeanTouch.ScaleObject (target_transform, ps);

			if (help_pinch_done == 0) {
				PlayerPrefs.SetInt ("PINCH", 1);
				help_pinch_done = 1;
				_unload_help_sprite (help_pinch_sprites);
				_stop_helps ();
			}
			if (!hide_place) {
				if (freeze_stat == FreezeState.INIT) {
					if(ps<1f){
						if (target_transform.localScale.x < tmp_ar_obj.groud_scal_rate * tmp_ar_obj.obj_base_in_place * tmp_ar_obj.scale_min_in_place) {
							target_transform.localScale = Vector3.one*tmp_ar_obj.groud_scal_rate * tmp_ar_obj.obj_base_in_place * tmp_ar_obj.scale_min_in_place;
							return;
						}
					}
					if(ps>1f){
						if (target_transform.localScale.x > tmp_ar_obj.groud_scal_rate * tmp_ar_obj.obj_base_in_place * tmp_ar_obj.scale_max_in_place) {
							target_transform.localScale = Vector3.one *tmp_ar_obj.groud_scal_rate * tmp_ar_obj.obj_base_in_place * tmp_ar_obj.scale_max_in_place;
							return;
						}
					}
				} else {
					if(ps<1f){
						if (target_transform.localScale.x < tmp_ar_obj.groud_scal_rate * tmp_ar_obj.obj_freeze_in_place * tmp_ar_obj.scale_min_in_place) {
							target_transform.localScale = Vector3.one *tmp_ar_obj.groud_scal_rate * tmp_ar_obj.obj_freeze_in_place * tmp_ar_obj.scale_min_in_place;
							return;
						}
					}
					if(ps>1f){
						if (target_transform.localScale.x > tmp_ar_obj.groud_scal_rate * tmp_ar_obj.obj_freeze_in_place * tmp_ar_obj.scale_max_in_place) {
							target_transform.localScale = Vector3.one
								 *tmp_ar_obj.groud_scal_rate * tmp_ar_obj.obj_freeze_in_place * tmp_ar_obj.scale_max_in_place;
							return;
						}
					}
				}
			} else {
				if (freeze_stat == FreezeState.INIT) {
					if(ps<1f){
						// Out of place, the bound is tested against obj_scal_rate, but the reset
						// value is based on obj_anch's scale.
						if (target_transform.localScale.x < tmp_ar_obj.obj_scal_rate * tmp_ar_obj.obj_base_out_place * tmp_ar_obj.scale_min_out_place) {
							target_transform.localScale = tmp_ar_obj.obj_anch.localScale *  tmp_ar_obj.obj_base_out_place * tmp_ar_obj.scale_min_out_place;
							return;
						}
					}
					if(ps>1f){
						if (target_transform.localScale.x > tmp_ar_obj.obj_scal_rate * tmp_ar_obj.obj_base_out_place * tmp_ar_obj.scale_max_out_place) {
							target_transform.localScale = tmp_ar_obj.obj_anch.localScale * tmp_ar_obj.obj_base_out_place * tmp_ar_obj.scale_max_out_place;
							return;
						}
					}
				} else {
					if(ps<1f){
						if (target_transform.localScale.x < tmp_ar_obj.obj_scal_rate * tmp_ar_obj.obj_freeze_out_place * tmp_ar_obj.scale_min_out_place) {
							target_transform.localScale = tmp_ar_obj.obj_anch.localScale * tmp_ar_obj.obj_freeze_out_place * tmp_ar_obj.scale_min_out_place;
							return;
						}
					}
					if(ps>1f){
						if (target_transform.localScale.x > tmp_ar_obj.obj_scal_rate * tmp_ar_obj.obj_freeze_out_place * tmp_ar_obj.scale_max_out_place) {
							target_transform.localScale = tmp_ar_obj.obj_anch.localScale * tmp_ar_obj.obj_freeze_out_place * tmp_ar_obj.scale_max_out_place;
							return;
						}
					}
				}
			}
	}

	/// <summary>
	/// Returns true when all four corners of the scan plane project inside the screen, inset 10 px
	/// horizontally and 1 px vertically. On 1080x1920, x must lie between 10 and 1070 and y between
	/// 1 and 1919. The plane is activated to read its mesh bounds and is left inactive afterwards.
	/// </summary>
	private bool _is_scan_in_area()
	{
		TopLeft_UI = new Vector2 (10f, Screen.height - 1f);
		BottomLeft_UI = new Vector2 (10f, 1f);
		TopRight_UI = new Vector2 (Screen.width - 10f, Screen.height - 1f);
		BottomRight_UI = new Vector2 (Screen.width - 10f, 1f);
		if (cur_scan_plane.activeSelf == false) {
			cur_scan_plane.SetActive (true);
		}

		obj_scale_x = cur_image_target.transform.localScale.x * cur_scan_plane.transform.localScale.x;
		obj_scale_y = cur_image_target.transform.localScale.z * cur_scan_plane.transform.localScale.z;

		PlaneWH = new Vector2 (cur_scan_plane.GetComponent<MeshFilter>().mesh.bounds.size.x * obj_scale_x, cur_scan_plane.GetComponent<MeshFilter>().mesh.bounds.size.z * obj_scale_y) * 0.5f;

		TopLeft_Pl_W = cur_scan_plane.transform.parent.position + new Vector3 (-PlaneWH.x, 0f, PlaneWH.y);
		BottomLeft_Pl_W = cur_scan_plane.transform.parent.position + new Vector3 (-PlaneWH.x, 0f, -PlaneWH.y);
		TopRight_Pl_W = cur_scan_plane.transform.parent.position + new Vector3 (PlaneWH.x, 0f, PlaneWH.y);
		BottomRight_Pl_W = cur_scan_plane.transform.parent.position + new Vector3 (PlaneWH.x, 0f, -PlaneWH.y);
		TopLeft_Pl_Sc = ARCam.WorldToScreenPoint(TopLeft_Pl_W);
		BottomLeft_Pl_Sc = ARCam.WorldToScreenPoint(BottomLeft_Pl_W);
		TopRight_Pl_Sc = ARCam.WorldToScreenPoint(TopRight_Pl_W);
		BottomRight_Pl_Sc = ARCam.WorldToScreenPoint(BottomRight_Pl_W);

		float rr = 0f;
		// When the projection is mirrored both left-right and top-bottom, diagonal corners are
		// swapped so that each test reads the matching corner.
		if (TopLeft_Pl_Sc.x > TopRight_Pl_Sc.x) {
			if (TopLeft_Pl_Sc.y < BottomLeft_Pl_Sc.y) {
				rr = TopLeft_Pl_Sc.x;
				TopLeft_Pl_Sc.x = BottomRight_Pl_Sc.x;
				BottomRight_Pl_Sc.x = rr;
				rr = TopLeft_Pl_Sc.y;
				TopLeft_Pl_Sc.y = BottomRight_Pl_Sc.y;
				BottomRight_Pl_Sc.y = rr;
				rr = TopRight_Pl_Sc.x;
				TopRight_Pl_Sc.x = BottomLeft_Pl_Sc.x;
				BottomLeft_Pl_Sc.x = rr;
				rr = TopRight_Pl_Sc.y;
				TopRight_Pl_Sc.y = BottomLeft_Pl_Sc.y;
				BottomLeft_Pl_Sc.y = rr;
			}
		}

		cur_scan_plane.SetActive (false);
		if (TopLeft_Pl_Sc.x > TopLeft_UI.x && TopLeft_Pl_Sc.y < TopLeft_UI.y
		    && BottomLeft_Pl_Sc.x > BottomLeft_UI.x && BottomLeft_Pl_Sc.y > BottomLeft_UI.y
		    && TopRight_Pl_Sc.x < TopRight_UI.x && TopRight_Pl_Sc.y < TopLeft_UI.y
		    && BottomRight_Pl_Sc.x < BottomRight_UI.x && BottomRight_Pl_Sc.y > BottomRight_UI.y
		   ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true if any light effect is active; an empty list gives false.
	/// </summary>
	private bool _is_fx_on()
	{
		foreach (var item in light_ani) {
			if (item.activeSelf) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stops and hides every active light and place effect. Only light_on is cleared.
	/// </summary>
	private void _hide_fx()
	{
		foreach (var item in light_ani) {
			if (item.activeSelf) {
				item.GetComponent<ParticleSystem> ().Stop ();
				item.SetActive (false);
			}
		}
		light_on = false;
		foreach (var item in place_ani) {
			if (item.activeSelf) {
				item.GetComponent<ParticleSystem> ().Stop ();
				item.SetActive (false);
			}
		}
	}

}
