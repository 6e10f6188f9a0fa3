/*
 * Moves the scanned AR object toward a target, runs its walk and idle animations and move sound,
 * and starts or ends the drink, eat and play shows chosen by going_drink. MoveTo advances the
 * object one step per call and, on arrival, turns the pending going_drink request into a running
 * show. A running show sets IsShowing, playing_time = 4.0 and an in-progress code (2, 3, 4 to 9,
 * or 820). _stop_all_animator, which MoveTo calls first on every call, ends that show on a timer;
 * _force_stop_all_animator ends it at once. MoveTo_new is a coroutine that walks a list of
 * waypoints instead. These methods all share Ganim, speed_rate, isOver and at_point.
 */
using UnityEngine;
using Vuforia;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public partial class ARPaint_status : MonoBehaviour 
{
	/// <summary>
	/// act_obj_cur is cast to int and used as an index into ar_objs, so the NONE and A_MAX markers
	/// are excluded before indexing.
	/// </summary>
	private void try_play_obj_sound()
	{
		tmp_int = 0;
		if (tmp_int != 0)
		{
			return;
		}
		if (act_obj_cur != ActObj.NONE && act_obj_cur != ActObj.A_MAX)
		{
			ar_objs[(int)act_obj_cur].play_move_sound(true);
		}
	}

	private void _stop_obj_sound()
	{
		if (act_obj_cur != ActObj.NONE && act_obj_cur != ActObj.A_MAX)
		{
			ar_objs[(int)act_obj_cur].play_move_sound(false);
		}
	}

	/// <summary>
	/// Unlike the two methods above this has no guard, so callers must already hold an act_obj_cur
	/// that indexes ar_objs.
	/// </summary>
	private void _quiet_obj_sound()
	{
		ar_objs[(int)act_obj_cur].quiet_move_sound();
	}

	/// <summary>
	/// The Animator is looked up on scan_obj itself, then in its children, and only while Ganim is
	/// null, so a cached Animator is reused on later calls. idle_stat = 100 marks walking;
	/// _stop_all_animator only treats values above 10 together with the "idle" state as a finished
	/// show.
	/// </summary>
	private void try_play_obj_move()
	{
		if (scan_obj == null)
		{
			return;
		}
		if (Ganim == null)
		{
			Ganim = scan_obj.GetComponent<Animator> ();
		}

		if(Ganim == null){
			Ganim = scan_obj.GetComponentInChildren<Animator>();

		}

		if (Ganim != null) {
			Ganim.Play ("move");
			Ganim.SetInteger ("idle_stat", 100);
		} else {
			Debug.Log("dbg: not get Anim!");
		}

		ready_play_time = 0.0f;
	}

	/// <summary>
	/// Same lookup as try_play_obj_move, but idle_stat goes to 0, so afterwards only the 40 second
	/// limit in _stop_all_animator can end a show. ready_play_time is set to 1.01 here against 0.0
	/// when walking starts.
	/// </summary>
	private void try_play_obj_idle()
	{
		if (scan_obj == null)
		{
			return;
		}
		if (Ganim == null)
		{
			Ganim = scan_obj.GetComponent<Animator> ();
		}
		if(Ganim == null){
			Ganim = scan_obj.GetComponentInChildren<Animator>();
		}
		if (Ganim != null) {
			Ganim.Play ("idle");
			Ganim.SetInteger ("idle_stat", 0);
		}

		ready_play_time = 1.01f;
	}

	/// <summary>
	/// Hiding writes a single space rather than clearing the text, so the label is never left
	/// holding the previous message.
	/// </summary>
	private void ShowMsg(string msgstr, bool show_it)
	{
		if (show_it) {
			bu_msg.gameObject.SetActive (true);
			bu_msg.GetComponentInChildren<Text> ().text = msgstr;
		} else {
			bu_msg.gameObject.SetActive (false);
			bu_msg.GetComponentInChildren<Text> ().text = " ";
		}
	}

	/// <summary>
	/// Coroutine that walks scan_obj through pos_array, one frame per loop. look_array marks each
	/// waypoint: 1 or 0 means still to visit, -1 means reached. It turns toward the second waypoint
	/// after reaching the first, and ends on the last.
	/// </summary>
	IEnumerator MoveTo_new(){

		// move_stat becomes 3 when a step would overshoot, which forces arrival at the current
		// waypoint.
		int move_stat = 0;  // 0-moving, 3-stop
		Vector3 t0 = new Vector3 (0f,0f,0f);
		int i = 0;
		int cur_i = 0;
		int tt = 0;
		bool rotated = false;

		// With no object or no active type, is_moving is cleared so the loop below never runs and
		// only the stop and idle calls at the end happen.
		if (scan_obj == null || act_obj_cur == ActObj.NONE) {
			is_moving = false;
		} else {
			try_play_obj_sound ();
			try_play_obj_move ();
		}

		while(is_moving){

			// Picks the first waypoint not yet marked -1. Entries marked 1 also get scan_obj's
			// height snapped to the waypoint and, once the first turn is done, face it; entries
			// marked 0 are steered toward without either.
			for (i = 0; i < look_array.Length; i++) {
				if (look_array [i] == 1) {
					cur_i = i;
					t0 = pos_array [i];
					scan_obj.transform.position = new Vector3 (scan_obj.transform.position.x,t0.y,scan_obj.transform.position.z);
					if(rotated){
						scan_obj.transform.LookAt (pos_array [i]);
					}
					break;
				}
				if (look_array [i] == 0) {
					cur_i = i;
					t0 = pos_array [i];
					break;
				}
			}
			// If every entry is -1, i ends equal to the length and the walk stops.
			if (i == look_array.Length) {
				is_moving = false;
			} else {
				Vector3 offset_t = t0 - scan_obj.transform.position;
				Vector3 point_next = scan_obj.transform.position;

				// Speed factor depends on the waypoint index: 0.5 for the first, 1.0 for the
				// second and 0.5 for the third. On the third, tt++ % 4 quiets the sound on frames
				// 0, 4, 8 and so on of that leg.
				switch (i) {
				case 0:
					speed_rate = 0.5f;
					break;
				case 1:
					speed_rate = 1.0f;
					break;
				case 2:
					speed_rate = 0.5f;
					if((tt++)%4==0){
						_quiet_obj_sound();
					}
					break;
				default:
					break;
				}

				// The step is speed * factor * speed_rate * deltaTime along the direction to the
				// waypoint. For example, speed 2, factor 0.8, rate 0.5 and deltaTime 0.02 give a
				// step of 0.016.
				if (hide_place) {
					point_next += offset_t.normalized * speed * 1.0f * speed_rate * Time.deltaTime;
				} else {
					point_next += offset_t.normalized * speed * 0.8f * speed_rate * Time.deltaTime;
				}
				// The Distance results are already non-negative, so each f value is the plain
				// distance: f0 runs from the new point, f1 from the current position and f2 is the
				// step length.
				float f0 = Vector3.Distance (t0, point_next);
				f0 = (f0 > 0.0f) ? f0 : (-1.0f * f0);
				float f1 = Vector3.Distance (t0, scan_obj.transform.position);
				f1 = (f1 > 0.0f) ? f1 : (-1.0f * f1);
				float f2 = Vector3.Distance (point_next, scan_obj.transform.position);
				f2 = (f2 > 0.0f) ? f2 : (-1.0f * f2);
				// The step is taken only if it brings the object closer and is shorter than the
				// remaining distance; otherwise it would pass the waypoint, so move_stat 3 ends
				// the leg instead.
				if (f0 < f1 && f2 < f1) {
					scan_obj.transform.position = point_next;
					move_stat = 0;
				} else {
					move_stat = 3;
				}

				// The arrival radius is 10% of the x scale, capped at scale 1. A scale of 0.5
				// arrives within 0.05 and a scale of 2 within 0.1. f1 is the distance before this
				// frame's step.
				f0 = scan_obj.transform.localScale.x;
				f0 = (f0 > 0.99f) ? 1.0f : f0;
				if (f1 < f0 * 0.1f || move_stat == 3) {
					look_array [cur_i] = -1;
					Debug.Log("dbg: moved at target position "+cur_i+" move_stat="+move_stat);

					// On arrival the object snaps exactly onto the waypoint, which is then marked
					// -1 so the search skips it next frame.
					scan_obj.transform.position = pos_array[cur_i];
					if(cur_i == look_array.Length -1){
						foreach(GameObject x0 in ScanPlace.touch_ani){
							x0.SetActive(false);
						}
						is_moving = false;
					}else if(cur_i == 0){
						Quaternion t1 = Quaternion.identity;
						tmp_transform.position = scan_obj.transform.position;
						tmp_transform.rotation = scan_obj.transform.rotation;
						float r_speed = 100.0f;
						float angle_s = scan_obj.transform.eulerAngles.y;
						bool r_dir = false; // true:left  false:right
						int max_t = 50;
						tmp_transform.LookAt(pos_array[1]);
						// jugde left or right
						float angle_diff = angle_s - tmp_transform.eulerAngles.y;
						if(angle_diff > 0.0f){
							if(angle_diff > 180.0f){
								r_dir = true;
							}else{
								r_dir = false;
							}
						}else if(angle_diff < -180.0f){
							r_dir = false;
						}else{
							r_dir = true;
						}

						Debug.Log("dbg: first,t_speed="+angle_s);
						// Turns at 100 degrees per second, one yield per frame, until within 10
						// degrees of the heading. max_t caps this at 50 frames, about 83 degrees
						// at 60 frames per second. It also stops if is_moving is cleared or the
						// turn was already done.
						while(scan_obj.transform.eulerAngles.y - tmp_transform.eulerAngles.y > 10.0f || 
							scan_obj.transform.eulerAngles.y - tmp_transform.eulerAngles.y < -10.0f
							){
							if(is_moving == false){
								break;
							}
							if(rotated){
								break;
							}
							if(max_t <= 0){
								break;
							}
							if(r_dir){
								angle_s += r_speed * Time.deltaTime;
							}else{
								angle_s -= r_speed * Time.deltaTime;
							}
							t1.eulerAngles = new Vector3(0f,angle_s,0f);
							scan_obj.transform.rotation = t1;
							yield return new WaitForEndOfFrame();
							max_t--;
						}
						// Set even when the cap cut the turn short, so the turn runs once per walk
						// and later waypoints marked 1 use LookAt.
						rotated = true;
						Debug.Log("dbg: MoveTo_new , after rotating ");
					}
				}
			}
			yield return new WaitForEndOfFrame ();
		}
		// Runs when the loop ends for any reason: the last waypoint, no waypoints left, or
		// is_moving cleared from outside.
		_stop_obj_sound();
		try_play_obj_idle();
	}

	/// <summary>
	/// Ends any running show at once, with no timer check. It mirrors the reset in
	/// _stop_all_animator, but always clears going_drink and always calls the cleanup hooks at the
	/// end. act_obj_cur is used to index ar_objs unguarded, so it must be a real object type.
	/// </summary>
	void _force_stop_all_animator()
	{
		playing_time = 0.0f;
		scan_obj.SetActive (true);
		if (is_eating == true) {
			ar_objs[(int)act_obj_cur].scan_eat_food_end();
			is_eating = false;
		}
		// Code 3 is an eat show: its two eat clips are stopped and the rotation set while facing
		// the food is dropped.
		if (going_drink == 3) {
			going_drink = 0;
			if (tmp_ar_obj.audio_eat != null) {
				if(tmp_ar_obj.audio_eat.isPlaying){
					tmp_ar_obj.audio_eat.Stop ();
				}
			}
			if (tmp_ar_obj.audio_eat10 != null) {
				if(tmp_ar_obj.audio_eat10.isPlaying){
					tmp_ar_obj.audio_eat10.Stop ();
				}
			}
			scan_obj.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
			obj_rotate_sum = 0.0f;
		}
		// Codes 4 to 9 are play shows started through scan_try_play_start; only 4 and 5 reset the
		// local rotation.
		if (going_drink >= 4 && going_drink <= 9) {
			ar_objs[(int)act_obj_cur].scan_try_play_stop();
			if (going_drink == 4 || going_drink == 5) {
				scan_obj.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
				obj_rotate_sum = 0.0f;
			}
			going_drink = 0;
		}

		// Code 820 is the tree show, which hides scan_obj; the two extra objects are hidden again
		// and scan_obj comes back turned 20 degrees.
		if (going_drink == 820) {
			if (monkey2.activeSelf) {
				monkey2.SetActive (false);
			}
			if (monkey_tree.activeSelf) {
				monkey_tree.SetActive (false);
			}
			scan_obj.SetActive (true);
			scan_obj.transform.localRotation = Quaternion.Euler (0f, 20f, 0f);
			going_drink = 0;
		}

		// Any other in-progress code, such as 2 for drinking, is dropped here as well.
		going_drink = 0;
		if (cur_game_stat == GameState.IN_SCAN) {
			ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_stop;
		}
		_quiet_obj_sound();
		// If the walk had not finished, it is ended as if the object had arrived, so the next
		// MoveTo call returns early on isOver.
		if (isOver == false) {
			try_play_obj_idle ();
			foreach(GameObject x0 in ScanPlace.touch_ani){
				x0.SetActive(false);
			}
			isOver = true;
		}
		tmp_ar_obj.scan_stop_anims ();
		tmp_ar_obj.scan_stop_anims_sound ();
		if (IsShowing) {
			ar_objs[(int)act_obj_cur].scan_try_play_stop();
			if (cur_game_stat == GameState.IN_SCAN) {
				ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_stop;
			}
			// Puts back the facing for a shown show. In IN_WORKS the object faces 0, or 90 for
			// A_WUDJ, with obj_rotate_sum kept in step. Otherwise it takes obj_rotate, except
			// A_HUAJ, which keeps its rotation.
			switch (act_obj_cur) {
			case ActObj.A_SOLDIER:
			case ActObj.A_YISH:
			case ActObj.A_NONGM:
			case ActObj.A_YINYJ:
			case ActObj.A_KUAID:
			case ActObj.A_JINGCH:
				if (cur_game_stat == GameState.IN_WORKS) {
					scan_obj.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
					obj_rotate_sum = 0.0f;
				} else {
					scan_obj.transform.localRotation = obj_rotate;
				}
				break;
			case ActObj.A_HUAJ:
				if (cur_game_stat == GameState.IN_WORKS) {
					scan_obj.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
					obj_rotate_sum = 0.0f;
				}
				break;
			case ActObj.A_WUDJ:
				if (cur_game_stat == GameState.IN_WORKS) {
					scan_obj.transform.localRotation = Quaternion.Euler (0f, 90f, 0f);
					obj_rotate_sum = 90.0f;
				} else {
					scan_obj.transform.localRotation = obj_rotate;
				}
				break;
			}
			IsShowing = false;
		}
		// These per-type component calls run whether or not a show was running. Each looks the
		// component up once to test for null and again to call it.
		if (act_obj_cur == ActObj.A_DAXIANG) {
			if (scan_obj.GetComponentInChildren<ARAniEvents> () != null) {
				scan_obj.GetComponentInChildren<ARAniEvents> ().WaterEnd ();
			}
		}
		if (act_obj_cur == ActObj.A_YINYJ) {
			if (scan_obj.GetComponentInChildren<show_yinfu> () != null) {
				scan_obj.GetComponentInChildren<show_yinfu> ().y0 ();
			}
		}
		if (act_obj_cur == ActObj.A_JINGCH || act_obj_cur == ActObj.A_SOLDIER) {
			if (scan_obj.GetComponentInChildren<gun_light> () != null) {
				scan_obj.GetComponentInChildren<gun_light> ().f0 ();
			}
		}
		if (scan_obj.GetComponentInChildren<ani_events_ctl> () != null){
			scan_obj.GetComponentInChildren<ani_events_ctl> ().djhide (99);
		}
		if (scan_obj.GetComponentInChildren<play_fx> () != null){
			scan_obj.GetComponentInChildren<play_fx> ().f0 ();
		}
	}

	/// <summary>
	/// Timer check for a running show, and a no-op unless a show is running. Each call adds
	/// Time.deltaTime to playing_time. A show started by MoveTo begins at 4.0, so it ends once at
	/// least 0.5 s have built up, the Animator is back in "idle" with idle_stat above 10 (shows set
	/// 13), or in any case once playing_time passes 40.
	/// </summary>
	private void _stop_all_animator()
	{
		if (act_obj_cur == ActObj.NONE || IsShowing == false) {
			return;
		}
		playing_time += Time.deltaTime;
		if (Ganim != null) GanimInfo = Ganim.GetCurrentAnimatorStateInfo (0);
		if ((Ganim != null && GanimInfo.IsName ("idle") == true && Ganim.GetInteger("idle_stat") > 10 && playing_time > 4.5f) || playing_time > 40.0f)
		{
			playing_time = 0.0f;
			// In IN_SCAN the object stays hidden while a show code is set; the 820 branch below
			// brings it back itself.
			if ((cur_game_stat == GameState.IN_SCAN && going_drink == 0) ||(cur_game_stat == GameState.IN_WORKS)) {
				scan_obj.SetActive (true);
			}

			if (is_eating == true) {
				ar_objs[(int)act_obj_cur].scan_eat_food_end();
				is_eating = false;
			}
			// Unlike the forced version, only codes 2, 3, 4 to 9 and 820 are cleared here; any
			// other value of going_drink is kept.
			if (going_drink == 2) {
				going_drink = 0;
			}
			if (going_drink == 3) {
				going_drink = 0;
				if (tmp_ar_obj.audio_eat != null) {
					if(tmp_ar_obj.audio_eat.isPlaying){
						tmp_ar_obj.audio_eat.Stop ();
					}
				}
				if (tmp_ar_obj.audio_eat10 != null) {
					if(tmp_ar_obj.audio_eat10.isPlaying){
						tmp_ar_obj.audio_eat10.Stop ();
					}
				}
				scan_obj.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
				obj_rotate_sum = 0.0f;
			}
			if (going_drink >= 4 && going_drink <= 9) {
				ar_objs[(int)act_obj_cur].scan_try_play_stop();
				if (going_drink == 4 || going_drink == 5) {
					scan_obj.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
					obj_rotate_sum = 0.0f;
				}
				going_drink = 0;
			}

			if (going_drink == 820) {
				if (monkey2.activeSelf) {
					monkey2.SetActive (false);
				}
				if (monkey_tree.activeSelf) {
					monkey_tree.SetActive (false);
				}
				scan_obj.SetActive (true);
				scan_obj.transform.localRotation = Quaternion.Euler (0f, 20f, 0f);
				going_drink = 0;
			}

			if (cur_game_stat == GameState.IN_SCAN) {
				ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_stop;
			}
			// If the walk was not over, walking and its sound resume. If it was, the object idles
			// in IN_SCAN or IN_WORKS, and in other states _try_stop_anis is called instead.
			if (isOver == false) {
				try_play_obj_move ();
				try_play_obj_sound();
			} else if (cur_game_stat == GameState.IN_SCAN || cur_game_stat == GameState.IN_WORKS) {
				try_play_obj_idle ();
			} else {
				_try_stop_anis ();
			}
			if (IsShowing) {
				ar_objs[(int)act_obj_cur].scan_try_play_stop();
				if (cur_game_stat == GameState.IN_SCAN) {
					ScanUI.bu_play.GetComponent<Image> ().material = UIMaterial.mat_ani_stop;
				}
				switch (act_obj_cur) {
				case ActObj.A_SOLDIER:
				case ActObj.A_YISH:
				case ActObj.A_NONGM:
				case ActObj.A_YINYJ:
				case ActObj.A_KUAID:
				case ActObj.A_JINGCH:
					if (cur_game_stat == GameState.IN_WORKS) {
						scan_obj.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
						obj_rotate_sum = 0.0f;
					} else {
						scan_obj.transform.localRotation = obj_rotate;
					}
					break;
				case ActObj.A_HUAJ:
					if (cur_game_stat == GameState.IN_WORKS) {
						scan_obj.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
						obj_rotate_sum = 0.0f;
					}
					break;
				case ActObj.A_WUDJ:
					if (cur_game_stat == GameState.IN_WORKS) {
						scan_obj.transform.localRotation = Quaternion.Euler (0f, 90f, 0f);
						obj_rotate_sum = 90.0f;
					} else {
						scan_obj.transform.localRotation = obj_rotate;
					}
					break;
				}
				IsShowing = false;
			}
		} else {
			return;
		}
	}

	/// <summary>
	/// Advances scan_obj one step toward target_pos per call, then starts whatever show going_drink
	/// asks for on arrival. The timer in _stop_all_animator runs on every call, even in IN_WORKS,
	/// where the method returns right after it.
	/// </summary>
	private void MoveTo(Vector3 target_pos)
	{
		if (cur_game_stat != GameState.IN_SCAN && cur_game_stat != GameState.IN_WORKS) {
			return;
		}
		if (scan_obj == null || act_obj_cur == ActObj.NONE) {
			return;
		}
		_stop_all_animator ();

		if (cur_game_stat == GameState.IN_WORKS) {
			return;
		}
		// After arrival, or after a forced stop, isOver makes later calls do nothing past the
		// timer check.
		if(isOver){
			return;
		}
		// No steering while a show plays. The walk animation is started if there is no cached
		// Animator yet, and restarted with its sound only when the Animator has fallen back to
		// "idle".
		if (IsShowing == false) {
			if (Ganim == null) {
				try_play_obj_move ();
			} else {
				GanimInfo = Ganim.GetCurrentAnimatorStateInfo (0);
				if (GanimInfo.IsName ("idle") == true) {
					try_play_obj_sound();
					try_play_obj_move ();
				}
			}
			// Faces the target, then moves to the target's height, so that the remaining offset is
			// horizontal.
			scan_obj.transform.LookAt (target_pos);
			scan_obj.transform.position = new Vector3(scan_obj.transform.position.x,target_pos.y,scan_obj.transform.position.z);
			Vector3 offset_t = target_pos - scan_obj.transform.position;
			Vector3 point_next = scan_obj.transform.position;
			// Each object type has its own speed factor, raised when hide_place is set. For
			// example, A_DAXIANG outside hide_place at speed 2, rate 1 and deltaTime 0.02 moves 2
			// * 0.2 * 0.02 = 0.008 per call.
			switch (act_obj_cur) {
			case ActObj.A_TEACHER:
			case ActObj.A_CHUSHI:
			case ActObj.A_YISH:
			case ActObj.A_NONGM:
			case ActObj.A_WUDJ:
			case ActObj.A_YINYJ:
				if (hide_place) {
					point_next += offset_t.normalized * speed * 0.7f * speed_rate * Time.deltaTime;
				} else {
					point_next += offset_t.normalized * speed * 0.3f * speed_rate * Time.deltaTime;
				}
				break;
			case ActObj.A_SOLDIER:
			case ActObj.A_KUAID:
				if (hide_place) {
					point_next += offset_t.normalized * speed * 1.0f * speed_rate * Time.deltaTime;
				} else {
					point_next += offset_t.normalized * speed * 0.6f * speed_rate * Time.deltaTime;
				}
				break;
			case ActObj.A_JINGCH:
			case ActObj.A_HUAJ:
				if (hide_place) {
					point_next += offset_t.normalized * speed * 0.8f * speed_rate * Time.deltaTime;
				} else {
					point_next += offset_t.normalized * speed * 0.3f * speed_rate * Time.deltaTime;
				}
				break;
			case ActObj.A_BANMA:
			case ActObj.A_CHANGJINLU:
			case ActObj.A_HOUZI:
			case ActObj.A_LANG:
			case ActObj.A_LAOHU:
			case ActObj.A_LION:
			case ActObj.A_TUONIAO:
			case ActObj.A_XIONG:
				if (hide_place) {
					point_next += offset_t.normalized * speed * 1.0f * speed_rate * Time.deltaTime;
				} else {
					point_next += offset_t.normalized * speed * 0.8f * speed_rate * Time.deltaTime;
				}
				break;
			case ActObj.A_HEMA:
				if (hide_place) {
					point_next += offset_t.normalized * speed * 0.8f * speed_rate * Time.deltaTime;
				} else {
					point_next += offset_t.normalized * speed * 0.6f * speed_rate * Time.deltaTime;
				}
				break;
			case ActObj.A_DAXIANG:
				if (hide_place) {
					point_next += offset_t.normalized * speed * 0.4f * speed_rate * Time.deltaTime;
				} else {
					point_next += offset_t.normalized * speed * 0.2f * speed_rate * Time.deltaTime;
				}
				break;
			default:
				if (hide_place) {
					point_next += offset_t.normalized * speed * 1.0f * speed_rate * Time.deltaTime;
				} else {
					point_next += offset_t.normalized * speed * 0.8f * speed_rate * Time.deltaTime;
				}
				break;
			}
			// Same overshoot test as MoveTo_new. When it fails, at_point 3 forces the arrival
			// branch below on this same call.
			if (Vector3.Distance (target_pos, point_next) < Vector3.Distance (target_pos, scan_obj.transform.position) && Vector3.Distance (scan_obj.transform.position, point_next) < Vector3.Distance (target_pos, scan_obj.transform.position)) {
				scan_obj.transform.position = point_next;
			} else {
				at_point = 3;
			}
		}
		// Slows in stages as the object approaches, with radii set by the x scale. At scale 1,
		// within 0.5 the sound is quieted and speed_rate becomes 0.9; within 0.2 it becomes 0.8;
		// within 0.1 the object has arrived. at_point only moves forward from 0 to 1 to 2.
		if (Vector3.Distance (target_pos, scan_obj.transform.position) < scan_obj.transform.localScale.x * 0.5f) { // touch
			if (at_point == 0) {
				_quiet_obj_sound ();
				at_point = 1;
				speed_rate = 0.9f;
			}
		}
		if (Vector3.Distance (target_pos, scan_obj.transform.position) < scan_obj.transform.localScale.x * 0.2f) { // touch
			if (at_point == 1) {
				at_point = 2;
				speed_rate = 0.8f;
			}
		}
		if ((Vector3.Distance (target_pos, scan_obj.transform.position) < scan_obj.transform.localScale.x * 0.1f) || (at_point == 3)) { // touch

			foreach(GameObject x0 in ScanPlace.touch_ani){
				x0.SetActive(false);
			}
			isOver = true;
			// Snaps onto the target only when a show follows, so the show starts from the exact
			// spot.
			if (going_drink != 0) {
				scan_obj.transform.position = target_pos;
			}
			switch (going_drink) {
			// Code 0 means no show was asked for: idle_stat 200 is set and going_drink stays 0.
			case 0:
				if (Ganim != null) {
					Ganim.SetInteger ("idle_stat", 200);
				}
				break;
			case 1:
			case 11:
				// Codes 1 and 11 face water_center[0] or [1] when present, then start drinking as
				// in-progress code 2.
				if (going_drink == 1) {
					if (ar_objs [(int)act_obj_cur].water_center.Count > 0) {
						scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [0]);
					}
				}
				if (going_drink == 11) {
					if (ar_objs [(int)act_obj_cur].water_center.Count > 1) {
						scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [1]);
					}
				}
				going_drink = 2;
				IsShowing = true;
				ar_objs [(int)act_obj_cur].drink_water ();
				ani_in_place.set_drink(0,false);
				playing_time = 4.0f;
				break;
			// Eat requests turn to face a fixed water_center slot without a count check: slot 3
			// for codes 10 and 31, slot 2 for 21. The Animator is looked up again rather than
			// taken from the cache. If none is found the request is cancelled.
			case 10:
				scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [3]);
				Ganim = scan_obj.GetComponent<Animator>();
				if(Ganim == null)
				{
					Ganim = scan_obj.GetComponentInChildren<Animator>();
				}
				if (Ganim != null) {
					IsShowing = true;
					going_drink = 3;
					playing_time = 4.0f;
					Ganim.Play ("eat3");
					ani_in_place.set_eat(1,false);
					ani_out_place.set_eat(1,false);
					Ganim.SetInteger ("idle_stat", 13);
					if (tmp_ar_obj.audio_eat10 != null) {
						tmp_ar_obj.audio_eat10.Play ();
						tmp_ar_obj.audio_eat10.volume = 1.0f;
					}
				} else {
					IsShowing = false;
					going_drink = 0;
					playing_time = 0.0f;
				}
				break;
			case 21:
				scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [2]);
				Ganim = scan_obj.GetComponent<Animator>();
				if(Ganim == null)
				{
					Ganim = scan_obj.GetComponentInChildren<Animator>();
				}
				if (Ganim != null) {
					IsShowing = true;
					going_drink = 3;
					playing_time = 4.0f;
					Ganim.Play ("eat2");
					ani_in_place.set_eat(0,false);
					ani_out_place.set_eat(0,false);
					Ganim.SetInteger ("idle_stat", 13);
					if (tmp_ar_obj.audio_eat != null) {
						tmp_ar_obj.audio_eat.Play ();
						tmp_ar_obj.audio_eat.volume = 1.0f;
					}
				} else {
					IsShowing = false;
					going_drink = 0;
					playing_time = 0.0f;
				}
				break;
			case 31:
				scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [3]);
				Ganim = scan_obj.GetComponent<Animator>();
				if(Ganim == null)
				{
					Ganim = scan_obj.GetComponentInChildren<Animator>();
				}
				if (Ganim != null) {
					IsShowing = true;
					going_drink = 3;
					playing_time = 4.0f;
					Ganim.Play ("eat2");
					ani_in_place.set_eat(0,false);
					ani_out_place.set_eat(0,false);
					Ganim.SetInteger ("idle_stat", 13);
					if (tmp_ar_obj.audio_eat != null) {
						tmp_ar_obj.audio_eat.Play ();
						tmp_ar_obj.audio_eat.volume = 1.0f;
					}
				} else {
					IsShowing = false;
					going_drink = 0;
					playing_time = 0.0f;
				}
				break;
			// Codes 41, 51, 61, 71, 81 and 91 start play shows with in-progress codes 4 to 9 and
			// play indexes 3, 4, 0, 1, 2 and 3. Each faces water_center[0] or [1], and A_WUDJ uses
			// slot 1 for 61 and 91.
			case 41:
				scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [0]);
				IsShowing = true;
				going_drink = 4;
				ar_objs [(int)act_obj_cur].scan_try_play_start (3);
				ani_in_place.set_play(3,false);
				ani_out_place.set_play(3,false);
				playing_time = 4.0f;
				break;
			case 51:
				scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [1]);
				IsShowing = true;
				going_drink = 5;
				ar_objs [(int)act_obj_cur].scan_try_play_start (4);
				ani_in_place.set_play(4,false);
				ani_out_place.set_play(4,false);
				playing_time = 4.0f;
				break;
			case 61:
				if (act_obj_cur == ActObj.A_WUDJ) {
					scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [1]);
				} else {
					scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [0]);
				}
				IsShowing = true;
				going_drink = 6;
				ar_objs [(int)act_obj_cur].scan_try_play_start (0);
				ani_in_place.set_play(0,false);
				ani_out_place.set_play(0,false);
				playing_time = 4.0f;
				break;
			case 71:
				scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [1]);
				IsShowing = true;
				going_drink = 7;
				ar_objs [(int)act_obj_cur].scan_try_play_start (1);
				ani_in_place.set_play(1,false);
				ani_out_place.set_play(1,false);
				playing_time = 4.0f;
				break;
			case 81:
				scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [0]);
				IsShowing = true;
				going_drink = 8;
				ar_objs [(int)act_obj_cur].scan_try_play_start (2);
				ani_in_place.set_play(2,false);
				ani_out_place.set_play(2,false);
				playing_time = 4.0f;
				break;
			// Code 82 only applies to A_HOUZI. scan_obj is swapped for the two tree objects and
			// Ganim now points at monkey_tree's Animator, so the idle check in _stop_all_animator
			// reads that one. If monkey_tree has no Animator, going_drink stays 82.
			case 82:
				if (act_obj_cur == ActObj.A_HOUZI) {
					scan_obj.SetActive (false);
					if (monkey2.activeSelf == false) {
						monkey2.SetActive (true);
					}
					if (monkey_tree.activeSelf == false) {
						monkey_tree.SetActive (true);
					}
					Ganim = monkey_tree.GetComponent<Animator>();
					if (Ganim != null) {
						IsShowing = true;
						going_drink = 820;
						playing_time = 4.0f;
						Ganim.Play ("play3");
						ani_in_place.set_play(2,false);
						ani_out_place.set_play(2,false);
						Ganim.SetInteger ("idle_stat", 13);
						if (tmp_ar_obj.play_audios.Count > 2) {
							tmp_ar_obj.play_audios [2].Play ();
						}
					}
				} else {
					going_drink = 0;
				}
				break;
			case 91:
				if (act_obj_cur == ActObj.A_WUDJ) {
					scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [1]);
				} else {
					scan_obj.transform.LookAt (ar_objs [(int)act_obj_cur].water_center [0]);
				}
				IsShowing = true;
				going_drink = 9;
				ar_objs [(int)act_obj_cur].scan_try_play_start (3);
				ani_in_place.set_play(3,false);
				ani_out_place.set_play(3,false);
				playing_time = 4.0f;
				break;
			// An unknown code cancels the request and leaves the object idling.
			default:
				IsShowing = false;
				going_drink = 0;
				try_play_obj_idle();
				break;
			}
			// The move sound is turned off on every arrival, whatever show starts.
			ar_objs[(int)act_obj_cur].play_move_sound(false);
		}
	}
}
