/*
 * Picks and starts one animation for the scanned AR object each time a play is requested. It first
 * refuses while another action is still running and plays a busy sound. Otherwise it finds the
 * object's Animator, steps the counter ani_random, and for hidden scenes (hide_place) may turn
 * some objects to a fixed heading. A per-object switch then takes the pending request from
 * ani_out_place (hidden) or ani_in_place (shown), or, if that holds none, picks by ani_random
 * modulo a per-object count. In-place actions go to scan_eat_food_start or scan_try_play_start on
 * the ar_objs entry, walks go to _goto_drink and hunts to _dw_pre_tracing, and the choice is
 * written back to both queues before idle_stat becomes 11.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class ARPaint_status : MonoBehaviour {

	/// <summary>
	/// Entry point for one animation request; every refusal returns before any animation state is
	/// touched.
	/// </summary>
	private void _try_play_anis() {
		// With nothing scanned, or while env_changing is set, the request is dropped after the log
		// and no busy sound is played.
		if (scan_obj == null || env_changing) {
			Debug.Log ("torvemex: gameObj is none!!");
			return;
		}
		// Any running action blocks a new one: an in-place show, a pending walk (going_drink above
		// zero), eating, a hunt (hunting_stat non-zero) or isOver still false. The busy clip is
		// started only when it is not already playing, so repeated taps do not restart it.
		if (IsShowing || going_drink > 0 || is_eating || hunting_stat != 0 || !isOver) {
			Debug.Log ("torvemex: _try_play_ani fail: may IsShowing, going_drink,is_eating,hunting,running");
			Debug.Log ("torvemex: " + IsShowing + " " + going_drink + " " + is_eating + " " + hunting_stat + " " + isOver);
			if (UIAudio.audio_busy != null && !UIAudio.audio_busy.isPlaying)
			UIAudio.audio_busy.Play ();
			return;
		}
		// IsShowing is claimed before the Animator lookup so that the guard above rejects a second
		// request made meanwhile. It is cleared again where no in-place animation is left running,
		// such as the missing-Animator return just below.
		IsShowing = true;
		// The object's own sound is silenced first so it does not overlap the audio of the newly
		// chosen animation.
		_stop_obj_sound ();
		// The Animator may sit on the model root or on one of its children, so the child search is
		// only the fallback.
		Ganim = scan_obj.GetComponent<Animator> ();
		if (Ganim == null) {
			Ganim = scan_obj.GetComponentInChildren<Animator> ();
		}
		if (Ganim == null) {
			IsShowing = false;
			Debug.Log ("bug: null anim of ar_obj_" + (int)act_obj_cur);
			return;
		}
		// Stores the heading before any of the hide_place turns below change it.
		obj_rotate = scan_obj.transform.localRotation;
		// ani_random is the only source of variety in this method. It runs 1, 2 … 100 and then
		// wraps to 1, because 101 fails the check below, so it is always 1 to 100 when used. For
		// example, the value 37 gives 37 % 8 = 5 for the monkey and 37 % 4 = 1 for the ostrich.
		// Because 100 is not a multiple of 3, 7 or 8, remainders are slightly uneven over a full
		// cycle.
		ani_random++;
		// The ready_play_time count starts again from zero for this request.
		ready_play_time = 0;
		if (ani_random > 100) {
			ani_random = 1;
		}
		// The piano object gets a clip and tempo chosen by ani_random. With four entries in
		// piano_clip_path and ani_random 6, tempo variant 6 % 4 = 2 is set and clip 2 goes into
		// play_audios[6 % 3 = 0]. piano_clip_list must be at least as long as piano_clip_path, and
		// play_audios must hold three sources.
		if(act_obj_cur == ActObj.A_YINYJ) {
			// Clips are reloaded only in the IN_WORKS state; in other states the clip list is used
			// as it stands.
			if(cur_game_stat == GameState.IN_WORKS) {
				_piano_load();
			}
			_set_piano_tempo(ani_random % piano_clip_path.Length);
			tmp_ar_obj.play_audios[ani_random % 3].clip = piano_clip_list[ani_random % piano_clip_path.Length];
		}
		//----------- hide place: change the init rotate 
		if (hide_place) {
			// These turns apply only while hide_place is set. Each turn writes the same Y angle
			// into obj_rotate_sum, so the stored heading sum matches the new rotation. The soldier
			// turns on remainder 1 of 5 (ani_random 1, 6, 11 …), the same remainder that picks its
			// variant 4 further down.
			switch (act_obj_cur) {
			case ActObj.A_SOLDIER:
				if (ani_random % 5 == 1) {
					scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,100,0));
					obj_rotate_sum = 100;
				}
				break;
			// The JINGCH object turns to 100° on remainder 0 and back to 0° on remainder 1; on
			// remainder 2 it keeps its current heading.
			case ActObj.A_JINGCH:
			if (ani_random % 3 == 0) {
				scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,100,0));
				obj_rotate_sum = 100;
			}
			else if(ani_random % 3 == 1) {
				scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,0,0));
				obj_rotate_sum = 0;
			}
				break;
			// The WUDJ object turns to face 180° only on remainder 2 of 4, for example at
			// ani_random 2, 6 or 10.
			case ActObj.A_WUDJ:
				if (ani_random % 4 == 2) {
					scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,180,0));
					obj_rotate_sum = 180;
				}
				break;
			// These objects always start a hidden-scene action facing -100°, whatever ani_random
			// is.
			case ActObj.A_YISH:
			case ActObj.A_YINYJ:
			case ActObj.A_KUAID:
				scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0, -100, 0));
				obj_rotate_sum = -100;
				break;
			// A_HUAJ gets the same -100° start as the group above.
			case ActObj.A_HUAJ:
				scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0, -100, 0));
				obj_rotate_sum = -100;
				break;
			}
		}
		//---------- play anis both in/out
		switch (act_obj_cur) {
		// The monkey checks the current place's request first and otherwise falls back to an
		// eight-way random pick. An eat variant 1 passes 10 to scan_eat_food_start and variant 0
		// passes 1. Play variants 0 and 1 run in place, and play variant 2 hands off to
		// _goto_drink with 82.
		case ActObj.A_HOUZI:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			// The play button is given the running material for the chosen action.
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if ((hide_place && ani_out_place.get_ani_num() > 0) || (hide_place == false && ani_in_place.get_ani_num() > 0)) {
				if (hide_place) {
					// In the hidden scene, eating comes before play. An eat value above 0 passes
					// 10 and a value of 0 passes 1. The variant used is written to both queues
					// with set_eat(…, false), so in-place and out-of-place state agree.
					if (ani_out_place.get_eat() >= 0) {
						if (ani_out_place.get_eat() > 0) {
							is_eating = true;
							IsShowing = true;
							ar_objs [(int)act_obj_cur].scan_eat_food_start (10);
							ani_in_place.set_eat (1,false);
							ani_out_place.set_eat (1,false);
						} else {
							is_eating = true;
							IsShowing = true;
							ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
							ani_in_place.set_eat (0,false);
							ani_out_place.set_eat (0,false);
						}
					} else if(ani_out_place.get_play() ==0) {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (1);
						ani_in_place.set_play (1,false);
						ani_out_place.set_play (1,false);
					}
				} else {
					// is_ready_ani
					if (ani_in_place.get_drink () >= 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else if(ani_in_place.get_eat () > 0) {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (10);
						ani_in_place.set_eat (1,false);
						ani_out_place.set_eat (1,false);
					} else {
						switch(ani_in_place.get_play()) {
						case 0:
							IsShowing = true;
							ar_objs [(int)act_obj_cur].scan_try_play_start (0);
							ani_in_place.set_play (0,false);
							ani_out_place.set_play (0,false);
							break;
						case 1:
							IsShowing = true;
							ar_objs [(int)act_obj_cur].scan_try_play_start (1);
							ani_in_place.set_play (1,false);
							ani_out_place.set_play (1,false);
							break;
						// Play variant 2 leaves the monkey's spot through _goto_drink(82) and
						// records play 2 in ani_in_place only.
						case 2:
							IsShowing = false;
							Debug.Log("torvemex:monkey try to climb tree");
							_goto_drink (82);
							ani_in_place.set_play (2,false);
							break;
						}
					}
				}
				// Every queued monkey action ends with playing_time set to 2.
				playing_time = 2;
			} else {
				// Random monkey pick over ani_random % 8: 0 and 4 pass 1 to eating, 2 and 6 pass
				// 10, 5 plays variant 0 and 7 plays variant 1. Remainders 1 and 3 leave the spot
				// only in a shown scene whose object has water anchors; otherwise they play
				// variants 0 and 1. For example, ani_random 11 gives 3, so a shown monkey with
				// anch_water goes to 82.
				switch (ani_random % 8) {
				case 0:
				case 4:
					is_eating = true;
					IsShowing = true;
					playing_time = 2;
					ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
					ani_in_place.set_eat (0,false);
					ani_out_place.set_eat (0,false);
					break;
				case 1:
					// is_ready_ani
					if (hide_place == false && ar_objs[(int)act_obj_cur].anch_water.Count > 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
					playing_time = 2;
					break;
				case 2:
				case 6:
					is_eating = true;
					IsShowing = true;
					playing_time = 2;
					ar_objs [(int)act_obj_cur].scan_eat_food_start (10);
					ani_in_place.set_eat (1,false);
					ani_out_place.set_eat (1,false);
					break;
				case 3:
					// is_ready_ani
					if (hide_place == false && ar_objs[(int)act_obj_cur].anch_water.Count > 0) {
						IsShowing = false;
						Debug.Log("torvemex:monkey try to climb tree");
						_goto_drink (82);
						ani_in_place.set_play (2,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (1);
						ani_in_place.set_play (1,false);
						ani_out_place.set_play (1,false);
					}
					playing_time = 2;
					break;
				case 5:
					IsShowing = true;
					playing_time = 2;
					ar_objs [(int)act_obj_cur].scan_try_play_start (0);
					ani_in_place.set_play (0,false);
					ani_out_place.set_play (0,false);
					break;
				case 7:
					IsShowing = true;
					ar_objs [(int)act_obj_cur].scan_try_play_start (1);
					ani_in_place.set_play (1,false);
					ani_out_place.set_play (1,false);
					playing_time = 2;
					break;
				}
			}
			// idle_stat 11 is set after every monkey choice, including the hand-offs to
			// _goto_drink.
			Ganim.SetInteger ("idle_stat", 11);
			break;

		// The ostrich has one play variant and one eat variant. Eating, and play in the shown
		// scene, turn it to 120° on Y without changing obj_rotate_sum.
		case ActObj.A_TUONIAO:
			// play anis...
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if ((hide_place && ani_out_place.get_ani_num() > 0) || (hide_place == false && ani_in_place.get_ani_num() > 0)) {
				if (hide_place) {
					// In the hidden scene, any eat request eats with 1; otherwise play variant 0
					// runs.
					if (ani_out_place.get_eat () >= 0) {
						is_eating = true;
						IsShowing = true;
						scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,120,0));
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
				} else {
					// In the shown scene the first match wins, in the order drink, eat, play.
					if (ani_in_place.get_drink () >= 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else if(ani_in_place.get_eat () >= 0) {
						is_eating = true;
						IsShowing = true;
						scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,120,0));
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					} else {
						IsShowing = true;
						scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,120,0));
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
				}
				playing_time = 2;
			} else {
				// Random ostrich pick over four: 0 eats, 1 and 3 play, and 2 goes to water when
				// the scene is shown and anch_water is not empty, otherwise it eats. For example,
				// ani_random 10 gives 2.
				switch (ani_random % 4) {
				case 0:
					is_eating = true;
					IsShowing = true;
					playing_time = 2;
					scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,120,0));
					ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
					ani_in_place.set_eat (0,false);
					ani_out_place.set_eat (0,false);
					break;
				case 1:
				case 3:
					IsShowing = true;
					playing_time = 2;
					scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,120,0));
					ar_objs [(int)act_obj_cur].scan_try_play_start (0);
					ani_in_place.set_play (0,false);
					ani_out_place.set_play (0,false);
					break;
				case 2:
					if (hide_place == false && ar_objs[(int)act_obj_cur].anch_water.Count > 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else {
						is_eating = true;
						IsShowing = true;
						scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,120,0));
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					}
					playing_time = 2;
					break;
				}
			}
			Ganim.SetInteger ("idle_stat", 11);
			break;

		// The wolf is the first object that can hunt. In the shown scene a pending hunt wins and
		// hands off to _dw_pre_tracing with IsShowing cleared. This method does not write a hunt
		// value back to either queue.
		case ActObj.A_LANG:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if ((hide_place && ani_out_place.get_ani_num() > 0) || (hide_place == false && ani_in_place.get_ani_num() > 0)) {
				if (hide_place) {
					// check if out-eating
					if (ani_out_place.get_eat () >= 0) {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					} else if(ani_out_place.get_play () == 0){
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (1);
						ani_in_place.set_play (1,false);
						ani_out_place.set_play (1,false);
					}
				} else {
					// The shown wolf checks hunt, drink, eat, then play. The final play choice
					// reads ani_out_place's play value even though the scene is shown.
					if (ani_in_place.get_hunt () >= 0) {
						// hunting stat
						IsShowing = false;
						_dw_pre_tracing ();
					} else if (ani_in_place.get_drink () >= 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else if (ani_in_place.get_eat () >=0) {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					} else if (ani_out_place.get_play() == 0) {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (1);
						ani_in_place.set_play (1,false);
						ani_out_place.set_play (1,false);
					}
				}
				playing_time = 2;
			}else {
				// Random wolf pick over four: 0 eats facing -80° on Y, and 1 plays variant 0. 2
				// hunts when the scene is shown and has_prey is set, otherwise it eats. 3 goes to
				// water when shown with anch_water, otherwise it plays variant 1. For example,
				// ani_random 14 gives 2; the hunt path leaves playing_time unchanged.
				switch (ani_random % 4) {
				case 0:
					is_eating = true;
					IsShowing = true;
					scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,-80,0));
					ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
					ani_in_place.set_eat (0,false);
					ani_out_place.set_eat (0,false);
					playing_time = 2;
					break;
				case 1:
					IsShowing = true;
					ar_objs [(int)act_obj_cur].scan_try_play_start (0);
					ani_in_place.set_play (0,false);
					ani_out_place.set_play (0,false);
					playing_time = 2;
					break;
				case 2:
					// has_prey gates the hunt, so without prey in a shown scene the wolf eats
					// instead.
					if (hide_place == false && ar_objs[(int)act_obj_cur].has_prey) {
						IsShowing = false;
						_dw_pre_tracing ();
					} else {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
						playing_time = 2;
					}
					break;
				case 3:
					if (hide_place == false && ar_objs[(int)act_obj_cur].anch_water.Count > 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (1);
						ani_in_place.set_play (1,false);
						ani_out_place.set_play (1,false);
					}
					playing_time = 2;
					break;
				default:
					break;
				}
			}
			Ganim.SetInteger ("idle_stat", 11);
			break;

		// The tiger follows the wolf's pattern, but its hidden branch has only play variant 0, and
		// remainder 3 without water also plays variant 0.
		case ActObj.A_LAOHU:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if ((hide_place && ani_out_place.get_ani_num() > 0) || (hide_place == false && ani_in_place.get_ani_num() > 0)) {
				if (hide_place) {
					if (ani_out_place.get_eat () >= 0) {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
					playing_time = 2;
				} else {
					// A pending hunt in the shown scene skips the other requests and leaves
					// playing_time unchanged.
					if (ani_in_place.get_hunt () >= 0) {
						// hunting stat
						IsShowing = false;
						_dw_pre_tracing ();
					} else {
						if (ani_in_place.get_drink () >= 0) {
							IsShowing = false;
							_goto_drink (0);
							ani_in_place.set_drink (0,false);
						} else if (ani_in_place.get_eat () >= 0) {
							is_eating = true;
							IsShowing = true;
							playing_time = 2;
							ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
							ani_in_place.set_eat (0,false);
							ani_out_place.set_eat (0,false);
						} else {
							IsShowing = true;
							ar_objs [(int)act_obj_cur].scan_try_play_start (0);
							ani_in_place.set_play (0,false);
							ani_out_place.set_play (0,false);
						}
						// playing_time is set for every non-hunting choice in the shown branch, so
						// the eat branch sets it twice.
						playing_time = 2;
					}
				}
			}else {
				// The random tiger pick uses the same mapping as the wolf, except that remainder 3
				// falls back to play variant 0.
				switch (ani_random % 4) {
				case 0:
					is_eating = true;
					IsShowing = true;
					scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,-80,0));
					ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
					ani_in_place.set_eat (0,false);
					ani_out_place.set_eat (0,false);
					playing_time = 2;
					break;
				case 1:
					IsShowing = true;
					ar_objs [(int)act_obj_cur].scan_try_play_start (0);
					ani_in_place.set_play (0,false);
					ani_out_place.set_play (0,false);
					playing_time = 2;
					break;
				case 2:
					if (hide_place == false && ar_objs[(int)act_obj_cur].has_prey) {
						IsShowing = false;
						_dw_pre_tracing ();
					} else {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
						playing_time = 2;
					}
					break;
				case 3:
					if (hide_place == false && ar_objs[(int)act_obj_cur].anch_water.Count > 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
					playing_time = 2;
					break;
				default:
					break;
				}
			}
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// xiong
		case ActObj.A_XIONG:
			// For the bear, eating in the shown scene is a walk through _goto_drink(3) instead of
			// in-place eating.
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if ((hide_place && ani_out_place.get_ani_num() > 0) || (hide_place == false && ani_in_place.get_ani_num() > 0)) {
				if (hide_place) {
					if (ani_out_place.get_eat () >= 0) {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
				} else {
					// The shown bear checks in the order hunt, drink, eat, play.
					if (ani_in_place.get_hunt () >= 0) {
						// hunting stat
						IsShowing = false;
						_dw_pre_tracing ();
					} else if (ani_in_place.get_drink () >= 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink (0,false);
					} else if (ani_in_place.get_eat () >= 0) {
						// is_eating is set after the hand-off even though IsShowing is cleared, so
						// the top guard keeps rejecting requests until is_eating turns false
						// again.
						IsShowing = false;
						// carry the food to the river.
						_goto_drink (3);
						is_eating = true;
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
				}
				playing_time = 2;
			} else {
				// Random bear pick over four: 0 hands off to _goto_drink(3) when shown and eats
				// with 1 when hidden. 1 plays variant 0. 2 hunts in any shown scene, with no
				// has_prey test, and otherwise eats. 3 goes to water when anch_water is not empty.
				// In case 0 both queues record eat 0 whichever path ran.
				switch (ani_random % 4) {
				case 0:
					if (hide_place == false) {
						IsShowing = false;
						_goto_drink (3);
					} else {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
					}
					ani_in_place.set_eat (0,false);
					ani_out_place.set_eat (0,false);
					playing_time = 2;
					break;
				case 1:
					IsShowing = true;
					ar_objs [(int)act_obj_cur].scan_try_play_start (0);
					ani_in_place.set_play (0,false);
					ani_out_place.set_play (0,false);
					playing_time = 2;
					break;
				case 2:
					// The shown path hunts without checking has_prey and does not set
					// playing_time.
					if (hide_place == false) {
						IsShowing = false;
						_dw_pre_tracing ();
					} else {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
						playing_time = 2;
					}
					break;
				case 3:
					if (hide_place == false && ar_objs[(int)act_obj_cur].anch_water.Count > 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
					playing_time = 2;
					break;
				default:
					break;
				}
			}
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// lion
		case ActObj.A_LION:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if ((hide_place && ani_out_place.get_ani_num() > 0) || (hide_place == false && ani_in_place.get_ani_num() > 0)) {
				// A hidden queued request sets lion_eated to match what ran: true after eating,
				// false after playing.
				if (hide_place) {
					if (ani_out_place.get_eat () >= 0) {
						is_eating = true;
						IsShowing = true;
						playing_time = 2;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
						lion_eated = true;
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
						lion_eated = false;
					}
					playing_time = 2;
				} else {
					// The shown lion queue uses exact hunt values. A value of 0 hunts before
					// anything else, 1 hunts only when no drink is pending, and 2 hunts only when
					// no eat is pending. Every hunt clears lion_eated.
					Debug.Log("torvemex: get_hunt =" + ani_in_place.get_hunt().ToString());
					if (ani_in_place.get_hunt () == 0) {
						// hunting stat
						IsShowing = false;
						_dw_pre_tracing ();
						lion_eated = false;
					}else {
						// is_ready_ani
						if (ani_in_place.get_drink () >= 0) {
							IsShowing = false;
							_goto_drink (0);
							ani_in_place.set_drink(0,false);
							lion_eated = false;
						} else if (ani_in_place.get_hunt () == 1) {
							IsShowing = false;
							_dw_pre_tracing ();
							lion_eated = false;
						} else if (ani_in_place.get_eat () >= 0) {
							is_eating = true;
							IsShowing = true;
							playing_time = 2;
							ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
							ani_in_place.set_eat (0,false);
							ani_out_place.set_eat (0,false);
							lion_eated = true;
						} else if(ani_in_place.get_hunt() ==2){
							IsShowing = false;
							_dw_pre_tracing ();
							lion_eated = false;
						}else {
							IsShowing = true;
							ar_objs [(int)act_obj_cur].scan_try_play_start (0);
							ani_in_place.set_play (0,false);
							ani_out_place.set_play (0,false);
							lion_eated = false;
						}
						playing_time = 2;
					}
				}
			} else if (hide_place == false) {
				// Random shown lion pick over seven: 0, 3 and 5 hunt (three chances in seven) and
				// 2 goes to water without an anch_water check. 1, 4 and 6 take the eat-or-play
				// alternation. For example, ani_random 9 gives 2. The hunt cases leave
				// playing_time unchanged.
				switch (ani_random % 7) {
				case 0:
				case 3:
				case 5:
					IsShowing = false;
					_dw_pre_tracing ();
					break;
				case 1:
				case 6:
					if (lion_eated == false) {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
						playing_time = 2;
						lion_eated = true;
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
						playing_time = 2;
						lion_eated = false;
					}
					break;
				case 2:
					IsShowing = false;
					_goto_drink (0);
					playing_time = 2;
					break;
				case 4:
					if (lion_eated == false) {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
						playing_time = 2;
						lion_eated = true;
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
						playing_time = 2;
						lion_eated = false;
					}
					break;
				}
			} else {
				// With hide_place set and no queued request, there is no random pick; the lion
				// simply alternates between eating and play variant 0.
				if (lion_eated == false) {
					is_eating = true;
					IsShowing = true;
					ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
					ani_in_place.set_eat (0,false);
					ani_out_place.set_eat (0,false);
					playing_time = 2;
					lion_eated = true;
				} else {
					IsShowing = true;
					ar_objs [(int)act_obj_cur].scan_try_play_start (0);
					ani_in_place.set_play (0,false);
					ani_out_place.set_play (0,false);
					playing_time = 2;
					lion_eated = false;
				}
			}
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// elephant
		case ActObj.A_DAXIANG:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if ((hide_place && ani_out_place.get_ani_num() > 0) || (hide_place == false && ani_in_place.get_ani_num() > 0)) {
				if (hide_place) {
					// In the hidden scene, eating comes first, with 10 for a value above 0 and 1
					// for a value of 0. Otherwise a play value above 0 plays variant 1 and
					// anything else plays variant 0.
					if (ani_out_place.get_eat () >= 0) {
						if (ani_out_place.get_eat () > 0) {
							is_eating = true;
							IsShowing = true;
							ar_objs [(int)act_obj_cur].scan_eat_food_start (10);
							ani_in_place.set_eat (1,false);
							ani_out_place.set_eat (1,false);
						} else {
							is_eating = true;
							IsShowing = true;
							ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
							ani_in_place.set_eat (0,false);
							ani_out_place.set_eat (0,false);
						}
					} else if(ani_out_place.get_play () > 0) {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (1);
						ani_in_place.set_play (1,false);
						ani_out_place.set_play (1,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
				} else {
					// is_ready_ani
					if (ani_in_place.get_drink () >= 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else if(ani_in_place.get_eat () >=0) {
						if (ani_in_place.get_eat () > 0) {
							IsShowing = false;
							_goto_drink (10);
							playing_time = 2;
							ani_in_place.set_eat (1,false);
							ani_out_place.set_eat (1,false);
						} else {
							IsShowing = false;
							_goto_drink (3);
							playing_time = 2;
							ani_in_place.set_eat (0,false);
							ani_out_place.set_eat (0,false);
						}
					} else if (ani_out_place.get_play() > 0) {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (1);
						ani_in_place.set_play (1,false);
						ani_out_place.set_play (1,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
				}
				playing_time = 2;
			} else {
				// Random elephant pick over eight: 0 and 2 eat big (10), 5 eats small, and 1 walks
				// small when shown but plays when hidden. 3 and 6 go to water when shown with
				// anch_water, otherwise they eat small and big. 4 plays variant 0 and 7 plays
				// variant 1. For example, ani_random 13 gives 5.
				switch (ani_random % 8) {
				case 0:
				case 2:
					if (hide_place) {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (10);
					} else {
						IsShowing = false;
						_goto_drink (10);
					}
					ani_in_place.set_eat(1,false);
					ani_out_place.set_eat (1,false);
					playing_time = 2;
					break;
				case 1:
					if (hide_place) {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					} else {
						IsShowing = false;
						_goto_drink (3);
						ani_in_place.set_eat(0,false);
						ani_out_place.set_eat (0,false);
					}
					playing_time = 2;
					break;
				case 3:
					// is_ready_ani
					if (hide_place == false && ar_objs[(int)act_obj_cur].anch_water.Count > 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					}
					playing_time = 2;
					break;
				case 4:
					IsShowing = true;
					ar_objs [(int)act_obj_cur].scan_try_play_start (0);
					ani_in_place.set_play (0,false);
					ani_out_place.set_play (0,false);
					playing_time = 2;
					break;
				case 5:
					if (hide_place) {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
					} else {
						IsShowing = false;
						_goto_drink (3);
					}
					ani_in_place.set_eat (0,false);
					ani_out_place.set_eat (0,false);
					playing_time = 2;
					break;
				case 6:
					// is_ready_ani
					if (hide_place == false && ar_objs[(int)act_obj_cur].anch_water.Count > 0) {
						IsShowing = false;
						_goto_drink (0);
					} else {
						is_eating = true;
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_eat_food_start (10);
						ani_in_place.set_eat (1,false);
						ani_out_place.set_eat (1,false);
					}
					playing_time = 2;
					break;
				case 7:
					IsShowing = true;
					ar_objs [(int)act_obj_cur].scan_try_play_start (1);
					ani_in_place.set_play (1,false);
					ani_out_place.set_play (1,false);
					playing_time = 2;
					break;
				default:
					break;
				}
			}
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// The zebra, giraffe and hippo share one pattern. Only the giraffe turns to 100° when
		// eating in place, and that turn does update obj_rotate_sum.
		case ActObj.A_BANMA:
		case ActObj.A_CHANGJINLU:
		case ActObj.A_HEMA:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if ((hide_place && ani_out_place.get_ani_num() > 0) || (hide_place == false && ani_in_place.get_ani_num() > 0)) {
				if (hide_place) {
					if (ani_out_place.get_eat () >= 0) {
						is_eating = true;
						IsShowing = true;
						if (act_obj_cur == ActObj.A_CHANGJINLU) {
							scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,100,0));
							obj_rotate_sum = 100;
						}
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
				} else {
					// Shown queue: drink goes to water and eat hands off to _goto_drink(3); only
					// play stays in place.
					if (ani_in_place.get_drink () >= 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					}else if(ani_in_place.get_eat() >= 0) {
						IsShowing = false;
						_goto_drink (3);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					} else {
						IsShowing = true;
						ar_objs [(int)act_obj_cur].scan_try_play_start (0);
						ani_in_place.set_play (0,false);
						ani_out_place.set_play (0,false);
					}
				}
				playing_time = 2;
			} else {
				// Random pick over four: 0 eats (in place when hidden, _goto_drink(3) when shown),
				// 1 and 3 play variant 0, and 2 goes to water when shown with anch_water,
				// otherwise it eats in place.
				switch (ani_random % 4) {
				case 0:
					if (hide_place) {
						is_eating = true;
						IsShowing = true;
						if (act_obj_cur == ActObj.A_CHANGJINLU) {
							scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,100,0));
							obj_rotate_sum = 100;
						}
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
					} else {
						IsShowing = false;
						_goto_drink (3);
					}
					ani_in_place.set_eat (0,false);
					ani_out_place.set_eat (0,false);
					playing_time = 2;
					break;
				case 1:
				case 3:
					IsShowing = true;
					ar_objs [(int)act_obj_cur].scan_try_play_start (0);
					ani_in_place.set_play (0,false);
					ani_out_place.set_play (0,false);
					playing_time = 2;
					break;
				case 2:
					// is_ready_ani
					if (hide_place == false && ar_objs[(int)act_obj_cur].anch_water.Count > 0) {
						IsShowing = false;
						_goto_drink (0);
						ani_in_place.set_drink(0,false);
					} else {
						is_eating = true;
						IsShowing = true;
						if (act_obj_cur == ActObj.A_CHANGJINLU) {
							scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,100,0));
							obj_rotate_sum = 100;
						}
						ar_objs [(int)act_obj_cur].scan_eat_food_start (1);
						ani_in_place.set_eat (0,false);
						ani_out_place.set_eat (0,false);
					}
					playing_time = 2;
					break;
				}
			}
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// For the bicycle, excavator and truck, no queue is read. Hidden scenes play variant 0 in
		// place, shown scenes hand off to _goto_drink(6), and both record play 0.
		case ActObj.A_BICYCLE:
		case ActObj.A_EXCAVATOR:
		case ActObj.A_TRUCK:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if (hide_place) {
				IsShowing = true;
				ar_objs [(int)act_obj_cur].scan_try_play_start (0);
			} else {
				IsShowing = false;
				_goto_drink (6);
			}
			ani_in_place.set_play(0,false);
			ani_out_place.set_play (0,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// The chef ignores hide_place and plays one of four variants by ani_random % 4; ani_random
		// 7 gives variant 3.
		case ActObj.A_CHUSHI:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			IsShowing = true;
			ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random%4);
			ani_in_place.set_play(ani_random%4,false);
			ani_out_place.set_play (ani_random%4,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// The ship and train always play variant 0, in either scene.
		case ActObj.A_SHIP:
		case ActObj.A_TRAIN:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			IsShowing = true;
			ar_objs [(int)act_obj_cur].scan_try_play_start (0);
			ani_in_place.set_play(0,false);
			ani_out_place.set_play (0,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// Hidden scenes play variant 1 and set the running material; shown scenes hand off to
		// _goto_drink(6) with the button left as it was. Both queues record play 0 whichever
		// variant ran.
		case ActObj.A_BUS:
		case ActObj.A_CAR:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if (hide_place) {
				IsShowing = true;
				ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
				ar_objs [(int)act_obj_cur].scan_try_play_start (1);
			} else {
				IsShowing = false;
				_goto_drink (6);
			}
			ani_in_place.set_play(0,false);
			ani_out_place.set_play (0,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// The plane plays variant 0 when shown and variant 1 when hidden, while both queues record
		// 0.
		case ActObj.A_PLANE:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			IsShowing = true;
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if(hide_place == false) {
				ar_objs [(int)act_obj_cur].scan_try_play_start (0);
			} else {
				ar_objs [(int)act_obj_cur].scan_try_play_start (1);
			}
			ani_in_place.set_play(0,false);
			ani_out_place.set_play (0,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// Hidden variants are shifted up by one. ani_random 7 gives 7 % 2 = 1, so a shown scene
		// plays variant 1 and a hidden one plays variant 2, and the queues record 1 either way.
		case ActObj.A_HELICOPTER:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			IsShowing = true;
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			if (hide_place == false) {
				ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random%2);
			} else {
				ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random%2 + 1);
			}
			ani_in_place.set_play(ani_random%2,false);
			ani_out_place.set_play (ani_random%2,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// The teacher picks one of three play variants by ani_random % 3, in either scene.
		case ActObj.A_TEACHER:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			IsShowing = true;
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random%3);
			ani_in_place.set_play(ani_random%3,false);
			ani_out_place.set_play (ani_random%3,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// The remainder of 5 is remapped: 0, 2 and 3 play themselves, 1 plays variant 4 and 4
		// plays variant 1. The queues record the raw remainder. For example, ani_random 16 gives
		// 1, so the soldier plays variant 4 and, when hidden, was turned to 100° above.
		case ActObj.A_SOLDIER:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			IsShowing = true;
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			switch (ani_random%5) {
			case 1:
				ar_objs [(int)act_obj_cur].scan_try_play_start (4);
				break;
			case 0:
			case 2:
			case 3:
				ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random%5);
				break;
			case 4:
				ar_objs [(int)act_obj_cur].scan_try_play_start (1);
				break;
			}
			ani_in_place.set_play(ani_random%5,false);
			ani_out_place.set_play (ani_random%5,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		case ActObj.A_BALLOON:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			IsShowing = true;
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random%2);
			ani_in_place.set_play(ani_random%2,false);
			ani_out_place.set_play (ani_random%2,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// Hidden scenes play variant ani_random % 2 in place, and shown scenes pass 4 or 5 to
		// _goto_drink. For example, ani_random 9 gives remainder 1 and hands off with 5.
		case ActObj.A_YISH:
		case ActObj.A_NONGM:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
			if (hide_place) {
				IsShowing = true;
				ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random%2);
				Ganim.SetInteger ("idle_stat", 11);
			} else {
				IsShowing = false;
				_goto_drink (ani_random%2 + 4);
			}
			ani_in_place.set_play(ani_random%2,false);
			ani_out_place.set_play (ani_random%2,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// Hidden scenes play one of four variants. Shown scenes pass 6 to 9 to _goto_drink, for
		// example 6 + 10 % 4 = 8 when ani_random is 10.
		case ActObj.A_WUDJ:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if (hide_place) {
				IsShowing = true;
				ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
				ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random%4);
			} else {
				IsShowing = false;
				_goto_drink (ani_random%4+6);
			}
			ani_in_place.set_play(ani_random%4,false);
			ani_out_place.set_play (ani_random%4,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// The same scheme with three variants: hidden plays 0 to 2, shown passes 6 to 8.
		case ActObj.A_KUAID:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			// hide_place and ani_out_place vs not hide_place and ani_in_place
			// acctually different ani_in_place and ani_out_place
			if (hide_place) {
				IsShowing = true;
				ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
				ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random%3);
			} else {
				IsShowing = false;
				_goto_drink (ani_random%3+6);
			}
			ani_in_place.set_play(ani_random%3,false);
			ani_out_place.set_play (ani_random%3,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// Same three-way scheme as above. For A_YINYJ the piano clip and tempo were already set at
		// the top, whichever path is taken here.
		case ActObj.A_YINYJ:
		case ActObj.A_HUAJ:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			if (hide_place) {
				IsShowing = true;
				ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
				ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random%3);
			} else {
				IsShowing = false;
				_goto_drink (ani_random%3+6);
			}
			ani_in_place.set_play(ani_random%3,false);
			ani_out_place.set_play (ani_random%3,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		// Remainders 0 and 2 play in place in either scene, so only remainder 1 depends on
		// hide_place: hidden plays variant 1 and shown hands off to _goto_drink(7).
		case ActObj.A_JINGCH:
			Ganim = ar_objs [(int)act_obj_cur].scan_obj.GetComponent<Animator> ();
			if (Ganim == null) {
				Ganim = scan_obj.GetComponentInChildren<Animator> ();
			}
			if (Ganim == null) {
				IsShowing = false;
				Ganim.SetInteger ("idle_stat", 0);
				return;
			}
			switch (ani_random % 3){
			case 0:
			case 2:
				IsShowing = true;
				ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
				// Remainder 0 turns to 100° here in both scenes without changing obj_rotate_sum;
				// with hide_place the earlier block already set both.
				if(act_obj_cur == ActObj.A_JINGCH && ani_random%3 == 0) {
					scan_obj.transform.localRotation = UnityEngine.Quaternion.Euler (new Vector3(0,100,0));
				}
				ar_objs [(int)act_obj_cur].scan_try_play_start (ani_random % 3);
				break;
			case 1:
				// hide_place and ani_out_place vs not hide_place and ani_in_place
				// acctually different ani_in_place and ani_out_place
				if (hide_place) {
					IsShowing = true;
					ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
					ar_objs [(int)act_obj_cur].scan_try_play_start (1);
				} else {
					IsShowing = false;
					_goto_drink (7);
				}
				break;
			}
			// Both queues record the raw remainder, including when remainder 1 took the walk.
			ani_in_place.set_play(ani_random%3,false);
			ani_out_place.set_play (ani_random%3,false);
			playing_time = 2;
			Ganim.SetInteger ("idle_stat", 11);
			break;
		}
	}

}
