/*
 * Nested helper types of ARPaint_status that drive a scanned AR character and the scene around it.
 * AR_OBJ shows and hides food, fixed and UV parts, switches Animator states and their audio on
 * scan_obj, and re-parents scan_obj and obj_anch under obj_groud's parent. It scales scan_obj from
 * obj_anch's scale using place-dependent factors. Most AR_OBJ methods look up the Animator again
 * on scan_obj or its children and store it in the shared anim field before use, so they keep
 * working after load_animator or unload_animator swaps the controller. The serializable classes
 * hold inspector-assigned materials, audio and buttons; SCAN_UI toggles button groups, PARENTS_UI
 * runs a small multiplication check with digit sprites, and ENV_OBJS switches paired effect
 * objects and sounds together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class ARPaint_status : MonoBehaviour
{

		public partial class AR_OBJ
		{
				/// <summary>
				/// scan_use_default_uv activates both lists; only the s_uv_parts entries also get
				/// uv_default[0] as their material.
				/// </summary>
				public List<GameObject> s_uv_parts  = new List<GameObject> ();
				public List<GameObject> s_fix_parts = new List<GameObject> ();

				/// <summary>
				/// scan_foods are shown while eating starts; in this file scan_food2 is only ever
				/// hidden.
				/// </summary>
				public List<GameObject> scan_foods = new List<GameObject> ();
				public List<GameObject> scan_food2 = new List<GameObject> ();

				/// <summary>
				/// Only move_audios[0] is used, by play_move_sound and quiet_move_sound;
				/// play_audios is indexed by the same number that selects play1..play5 in
				/// scan_try_play_start.
				/// </summary>
				public List<AudioSource> move_audios = new List<AudioSource> ();
		  	public List<AudioSource> play_audios = new List<AudioSource> ();

				public List<Transform> hunt_tmp_p0 = new List<Transform> ();
				public List<Transform> hunt_tmp_p1 = new List<Transform> ();
				public List<Transform> anch_water  = new List<Transform> ();
				public List<Transform> water_center = new List<Transform>();
				/// <summary>
				/// scan_first_action uses obj_scal_rate as the uniform local scale of obj_anch, so
				/// 20 gives (20, 20, 20).
				/// </summary>
				public float obj_scal_rate = 20f;
				public float groud_scal_rate = 12f;

				/// <summary>
				/// These are multipliers on obj_anch.localScale. scan_hunt_begin chooses one of the
				/// four hunt values from its hide and freeze flags, and scan_first_action uses
				/// obj_base_out_place: with an anchor scale of 20, that gives scan_obj a scale of
				/// 44.
				/// </summary>
				public float obj_hunt_in_place = 0.8f;
				public float obj_hunt_out_place = 1.5f;
				public float obj_hunt_freeze_in_place = 0.8f;
				public float obj_hunt_freeze_out_place = 1.5f;
				public float obj_base_out_place = 2.2f;
				public float obj_base_in_place  = 0.9f;
			  public float obj_freeze_in_place = 0.9f;
				public float obj_freeze_out_place = 2.4f;

				/// <summary>
				/// Only the first material is read. If the list is empty, scan_use_default_uv
				/// leaves every part untouched.
				/// </summary>
				public List<Material>  uv_default = new List<Material> ();
				public float scale_min_in_place = 0.5f;
				public float scale_max_in_place = 2.0f;
				public float scale_min_out_place = 0.5f;
				public float scale_max_out_place = 2.2f;
				/// <summary>
				/// Deactivates only the entries that are currently active; null entries are
				/// skipped.
				/// </summary>
				public void hide_foods(){
						if(scan_foods.Count>0){
								foreach (GameObject food in scan_foods) {
									if (food != null) {
										if (food.activeSelf)
											food.SetActive (false);
									}
								}
						}
						if(scan_food2.Count>0){
								foreach (GameObject food in scan_food2) {
									if (food != null) {
										if (food.activeSelf)
											food.SetActive (false);
									}
								}
						}
				}
				/// <summary>
				/// Each non-null UV part is expected to carry a Renderer, because its material is
				/// assigned without a check.
				/// </summary>
				public void scan_use_default_uv(){
						if (uv_default.Count > 0) {
								Debug.Log ("use default uv pic");
				    		if (s_fix_parts.Count > 0) {
				    				foreach (GameObject fobj in s_fix_parts) {
				      					if (fobj != null) {
				        						fobj.SetActive (true);
				      					}
				    				}
				    		}
				    		if (s_uv_parts.Count > 0) {
				    				foreach (GameObject uvobj in s_uv_parts) {
				      					if (uvobj != null) {
				        							uvobj.GetComponent<Renderer>().material = uv_default [0];
				        						uvobj.SetActive (true);
				      					}
				    				}
				    		}
					 }
						// This re-parenting runs even when uv_default is empty and no parts were
						// changed.
						scan_obj.transform.SetParent (obj_groud.transform.parent);
				}
				/// <summary>
				/// The lookup used throughout checks scan_obj's own Animator first, then the first
				/// one found in its children. StopPlayback leaves playback mode before "idle"
				/// starts, and idle_stat is reset to 0.
				/// </summary>
				public void play_idle_in_scan(){
						anim = scan_obj.GetComponent <Animator> ();
						if (anim == null) {
								anim = scan_obj.GetComponentInChildren <Animator> ();
						}
						if (anim != null) {
								anim.StopPlayback ();
								anim.Play ("idle");
								anim.SetInteger ("idle_stat", 0);
						}
				}
				//Listen
				public void listen_mic(){
						anim = scan_obj.GetComponent <Animator> ();
						if (anim == null) {
								anim = scan_obj.GetComponentInChildren <Animator> ();
						}
						if (anim != null) {
								// Copying the anchor's rotation makes the character face the same
								// way as the anchor before it listens.
								scan_obj.transform.rotation = obj_anch.rotation;
								anim.Play ("listen");
						}
				}
				public void talk_mic(){
						anim = scan_obj.GetComponent <Animator> ();
						if (anim == null) {
								anim = scan_obj.GetComponentInChildren <Animator> ();
						}
						if (anim != null) {
								scan_obj.transform.rotation = obj_anch.rotation;
								anim.Play ("talk");
						}
				}
				/// <summary>
				/// Uses idle_stat 13, the same value scan_try_play_start sets. The drink sound
				/// plays even if no Animator is found.
				/// </summary>
				public void drink_water(){
						anim = scan_obj.GetComponent <Animator> ();
						if (anim == null) {
								anim = scan_obj.GetComponentInChildren <Animator> ();
						}
						if (anim != null) {
								anim.Play ("drink");
								anim.SetInteger ("idle_stat", 13);
								SoundStateMachineBehaviour ssm = anim.GetBehaviour<SoundStateMachineBehaviour> ();
								if (ssm != null) { 
			      				ssm.loud_it ();
								}
						}
						if (audio_drink != null) {
								audio_drink.Play ();
								audio_drink.volume = 1.0f;
						}
				}
				//     play1...play5
				public void scan_try_play_start(int ind){
						anim = scan_obj.GetComponent <Animator> ();
						if (anim == null) {
								anim = scan_obj.GetComponentInChildren <Animator> ();
						}
						if (anim != null) {
								anim.SetInteger ("idle_stat", 13);
								SoundStateMachineBehaviour ssm = anim.GetBehaviour<SoundStateMachineBehaviour> ();
								if (ssm != null) { 
			      				ssm.loud_it ();
								}
								switch(ind){
								case 0:
									anim.Play("play1");
									break;
								case 1:
									anim.Play("play2");
									break;
								case 2:
									anim.Play("play3");
									break;
								case 3:
									anim.Play("play4");
									break;
								case 4:
									anim.Play("play5");
									break;
								}

				    		// The Count check skips indexes past the list end; ind is expected to
				    		// be non-negative.
				    		if (play_audios.Count > ind && play_audios[ind] != null) {
				      			play_audios[ind].Play ();
				      			play_audios[ind].volume = 1.0f;
				    		}
						}
				}
				/// <summary>
				/// Stops only sources that are playing and hides scan_foods, leaving scan_food2 as
				/// it is.
				/// </summary>
				public void scan_try_play_stop(){
				    		if (play_audios.Count > 0) {
				    				foreach (AudioSource play_audio in play_audios) {
				      					if (play_audio != null && play_audio.isPlaying) {
				        						play_audio.Stop ();
				      					}
				    				}
				    		}
				    		if (scan_foods.Count > 0) {
				    				foreach (GameObject food in scan_foods) {
				      					if (food != null) {
				        							food.SetActive (false);
				      					}
				    				}
				    		}

				}
				/// <summary>
				/// Without prey, this picks a scale multiplier, shows scan_obj with default UVs,
				/// loads its controller and re-parents both objects. For example, not hidden but
				/// frozen gives 0.8, so an anchor scale of 20 gives 16. With prey, the character
				/// only switches to "move" with idle_stat 100.
				/// </summary>
				public void scan_hunt_begin(bool isHideE, bool isFreezed){
						float base_p = 1.0f;
						if (!has_prey) {
								if (isHideE) {
			      				if(isFreezed) {
			        						base_p = obj_hunt_freeze_out_place;
			      				} else {
			        						base_p = obj_hunt_out_place;
			      				}
								} else {
			      				if(isFreezed) {
			        						base_p = obj_hunt_freeze_in_place;
			      				} else {
			        						base_p = obj_hunt_in_place;
			      				}
								}
								scan_use_default_uv ();
								scan_obj.SetActive (true);
								load_animator ();
								scan_obj.transform.SetParent (obj_groud.transform.parent);
								obj_anch.transform.SetParent (obj_groud.transform.parent);
								// The scale is derived from the anchor, so obj_anch must already
								// be scaled, for example by scan_first_action.
								scan_obj.transform.localScale = obj_anch.localScale * base_p;
						} else {
								anim = scan_obj.GetComponent <Animator> ();
								if (anim == null) {
										anim = scan_obj.GetComponentInChildren <Animator> ();
								}
								if (anim != null) {
			      				anim.Play ("move");
			      				anim.SetInteger ("idle_stat", 100);
			      				SoundStateMachineBehaviour ssm = anim.GetBehaviour<SoundStateMachineBehaviour> ();
			      				if (ssm != null) { 
			        						ssm.loud_it ();
			      				}
								}
						}
				}
				/// <summary>
				/// Hides scan_obj only when there is no prey; the parent assigned is obj_groud's
				/// parent, as in scan_hunt_begin.
				/// </summary>
				public void scan_hunt_end(bool isHideE, bool isFreezed){
						if (!has_prey) {
								scan_obj.SetActive (false);
								scan_obj.transform.SetParent (obj_groud.transform.parent.transform);
						}
				}

				//Eat End
				public void scan_eat_food_end(){
			      		// If there is no food list, the method returns early, so eating sounds and
			      		// animation are left untouched.
			      		if (scan_foods.Count < 1)
			          				return;
			      		if (scan_foods.Count > 0) {
			        				foreach (GameObject scan_food in scan_foods) {
			          					if (scan_food != null) {
			            							scan_food.SetActive (false);
			          					}
			        				}
			      		}
			      		if (audio_eat != null)
			        				audio_eat.Stop ();
			      		if (audio_eat10 != null)
			        				audio_eat10.Stop ();

				    		anim = scan_obj.GetComponent <Animator> ();
				    		if (anim == null) {
				          				anim = scan_obj.GetComponentInChildren <Animator> ();
				    		}
				    		if (anim != null) {
				          				anim.Play ("idle");
				          				anim.SetInteger ("idle_stat", 0);
				      
				    		}

				}
				/// <summary>
				/// Asks both sound behaviours on the controller, if present, to stop; it does the
				/// same as scan_stop_anims.
				/// </summary>
				public void scan_stop_anims_sound(){
						anim = scan_obj.GetComponent <Animator> ();
						if (anim == null) {
								anim = scan_obj.GetComponentInChildren <Animator> ();
						}
						if (anim != null) {
			      				Sound100StateMachineBehaviour smb = anim.GetBehaviour<Sound100StateMachineBehaviour> ();
			      				if (smb != null) {
			        						smb.stop_it ();
			      				}
			      				SoundStateMachineBehaviour ssm = anim.GetBehaviour<SoundStateMachineBehaviour> ();
			      				if (ssm != null) { 
			        						ssm.stop_it ();
			      				}
						}       
				}       
				public void scan_stop_anims(){
						anim = scan_obj.GetComponent <Animator> ();
						if(anim==null) {
								anim = scan_obj.GetComponentInChildren <Animator>();
						}
						if (anim != null) {
			      				Sound100StateMachineBehaviour smb = anim.GetBehaviour<Sound100StateMachineBehaviour> ();
			      				if (smb != null) {
			        						smb.stop_it ();
			      				}
			      				SoundStateMachineBehaviour ssm = anim.GetBehaviour<SoundStateMachineBehaviour> ();
			      				if (ssm != null) { 
			        						ssm.stop_it ();
			      				}
						}       
				}
				//Eat begin
				public void scan_eat_food_start(int food){
						// food must be 1..10 and scan_foods must be non-empty. Food objects are
						// shown only for 1. A value of 1 plays "eat" with audio_eat, 10 plays
						// "eat10" with audio_eat10, and 2..9 play "eat10" with no sound.
						if (food < 1 || food>10 || scan_foods.Count < 1)
			          				return;
			      		if (scan_foods.Count > 0 && food < 2) {
			        				foreach (GameObject scan_food in scan_foods) {
			          					if (scan_food != null) {
			            							scan_food.SetActive (true);
			          					}
			        				}
			      		}
				    		anim = scan_obj.GetComponent <Animator> ();
				    		if (anim == null) {
				          				anim = scan_obj.GetComponentInChildren <Animator> ();
				    		}
				    		if (anim != null) {
				        				if (food == 1) {
				        						anim.Play ("eat");
				        				} else {
				        						anim.Play ("eat10");
				        				}
						          	anim.SetInteger ("idle_stat", 12);
			          				SoundStateMachineBehaviour ssm = anim.GetBehaviour<SoundStateMachineBehaviour> ();
			          				if (ssm != null) { 
			            							ssm.loud_it ();
			          				}
				    		}
				    		if (food == 1) {
				    				if (audio_eat != null) {
				        					audio_eat.Play ();
				        					audio_eat.volume = 1.0f;
				        				}
				    		} else if (food == 10) {
				    				if (audio_eat10 != null) {
				        					audio_eat10.Play ();
				        					audio_eat10.volume = 1.0f;
				        				}
				    		}

			     		Debug.Log ("in scan begin eating");
				}
				/// <summary>
				/// true starts move_audios[0] at full volume only if it isn't already playing.
				/// false drops it to 0.05 before stopping it. The controller's sound behaviour is
				/// set louder or muted in either case, even when no move audio exists.
				/// </summary>
				public void play_move_sound(bool to_play){
						if (move_audios.Count > 0 && move_audios [0] != null) {
								if (to_play) {
				      				if (!move_audios [0].isPlaying) {
				        						move_audios [0].Play ();
				        						move_audios [0].volume = 1.0f;
				      				}
								} else {
				      				if (move_audios [0].isPlaying) {
				        						move_audios [0].volume = 0.05f;
				        						move_audios [0].Stop ();
				      				}
								}
						}
				    		anim = scan_obj.GetComponent <Animator> ();
				    		if (anim == null) {
				          				anim = scan_obj.GetComponentInChildren <Animator> ();
				    		}
				    		if (anim != null) {
			      				SoundStateMachineBehaviour ssm = anim.GetBehaviour<SoundStateMachineBehaviour> ();
			      				if (ssm != null) { 
				        					if (to_play) {
				          						ssm.loud_it ();
				        					} else {
				          						ssm.mute_it ();
				        					}
			      				}
				    		}
				}
				/// <summary>
				/// Each call lowers move_audios[0] by 0.1 while its volume is above 0.1 and stops
				/// it otherwise, so repeated calls give a stepwise fade that ends in Stop.
				/// </summary>
				public void quiet_move_sound(){
				    		if (move_audios.Count > 0 && move_audios [0] != null && move_audios [0].isPlaying) {
				    				if (move_audios [0].volume > 0.1f) {
				      					move_audios [0].volume -= 0.1f;
				    				} else {
				      					move_audios [0].Stop ();
				    				}
				    		}
				    		anim = scan_obj.GetComponent <Animator> ();
				    		if (anim == null) {
				          				anim = scan_obj.GetComponentInChildren <Animator> ();
				    		}
				    		if (anim != null) {
			      				SoundStateMachineBehaviour ssm = anim.GetBehaviour<SoundStateMachineBehaviour> ();
			      				if (ssm != null) { 
			        					ssm.quiet_it ();
			      				}
				    		}
				}

				public void real_paint_position(){
						// Fixed world offsets from the anchor: an anchor at (0, 0, 0) puts
						// scan_obj at (-20, 8, 5).
						scan_obj.transform.position = new Vector3 (obj_anch.position.x - 20f, obj_anch.position.y + 8f, obj_anch.position.z + 5f);
						scan_obj.SetActive (true);			
				}
				/// <summary>
				/// Sets up the first placement. Both objects are re-parented, the anchor is scaled,
				/// scan_obj and obj_groud are moved onto the anchor, scan_obj is scaled, and both
				/// food lists are hidden.
				/// </summary>
				public void scan_first_action(){
						scan_obj.transform.SetParent (obj_groud.transform.parent);
						obj_anch.transform.SetParent (obj_groud.transform.parent);
						// Must run before the scan_obj scale below, which multiplies this value:
						// 20 × 2.2 gives 44.
						obj_anch.transform.localScale = new Vector3 (1f, 1f, 1f) * obj_scal_rate;
				    		//Keep position
						scan_obj.transform.position = obj_anch.position;
						obj_groud.transform.position = obj_anch.position;
						scan_obj.transform.localScale = obj_anch.localScale * obj_base_out_place;
						scan_obj.SetActive (true);
				    		foreach (GameObject scan_food in scan_foods) {
				      					if (scan_food != null) {
				        							scan_food.SetActive (false);
				      					}
				    		}
				    		foreach (GameObject scan_food in scan_food2) {
				      					if (scan_food != null) {
				        							scan_food.SetActive (false);
				      					}
				    		}
				}
				public void load_animator(){
						// An empty path or a failed Resources load returns early, leaving the
						// current controller in place.
						if (string.IsNullOrEmpty (ani_path)) {
								return;
						}

						RuntimeAnimatorController racctmp = Resources.Load<RuntimeAnimatorController> (ani_path);
						if (racctmp == null) {
								return;
						}

						anim = scan_obj.GetComponent <Animator> ();
						if (anim == null) {
								anim = scan_obj.GetComponentInChildren <Animator> ();
						}
						if (anim != null) {
								anim.runtimeAnimatorController = racctmp;
						}
				}           
				/// <summary>
				/// Releases the controller asset and clears it. load_animator must run again before
				/// named states can play.
				/// </summary>
				public void unload_animator(){
						anim = scan_obj.GetComponent<Animator> ();
						if (anim == null) {
				        anim = scan_obj.GetComponentInChildren <Animator> ();
				    }
						if (anim != null) {
								if (anim.runtimeAnimatorController != null) {
					  				Resources.UnloadAsset (anim.runtimeAnimatorController);
					  				anim.runtimeAnimatorController = null;
								}
						}
				}
				/// <summary>
				/// scan_plane_frame is optional, but scan_plane, shot_plane and shot_plane_ios are
				/// used without null checks.
				/// </summary>
				public void scan_obj_reset(){
						scan_obj.SetActive (false);
						scan_obj.transform.position = obj_anch.position; //Keep position
						obj_groud.SetActive (false);
						scan_plane.SetActive (false);//Hide Plane
						if (scan_plane_frame != null) {
								scan_plane_frame.SetActive (false);//Hide Plane
						}
						shot_plane.SetActive (false);//Hide shot Plane
						shot_plane_ios.SetActive (false);//Hide shot Plane					
				}

				public void go_zero_position(){
						scan_obj.transform.position = obj_anch.position;
				}
				/// <summary>
				/// Unlike hide_foods, this calls SetActive(false) on every non-null entry in both
				/// lists, whatever its state.
				/// </summary>
				private void handle_food_tex(){
						if(scan_foods.Count>0){
								foreach (GameObject food in scan_foods) {
									if (food != null) {
											food.SetActive (false);
									}
								}
						}
						if(scan_food2.Count>0){
								foreach (GameObject food in scan_food2) {
									if (food != null) {
											food.SetActive (false);
									}
								}
						}
				}
				/// <summary>
				/// Shows the fixed parts, then hides all food through handle_food_tex.
				/// </summary>
				public void handle_scan_fix_tex(){
				    	if (s_fix_parts.Count > 0) {
				      			foreach (GameObject fobj in s_fix_parts) {
				        					if (fobj != null) {
				          						fobj.SetActive (true);
				        					}
				      			}
				    	}
				    handle_food_tex();
				}
				/// <summary>
				/// Stops every AudioSource this object owns, but not the Animator sound behaviours;
				/// scan_stop_anims_sound handles those.
				/// </summary>
				public void stop_all_audio_in_scan(){
			      		foreach (AudioSource ado in move_audios) {
			        				if (ado != null) {
			          					ado.Stop ();
			        				}
			      		}
			      		foreach (AudioSource ado in play_audios) {
			        				if (ado != null) {
			          					ado.Stop ();
			        				}
			      		}
			      		if (audio_eat != null)
			        				audio_eat.Stop ();
			      		if (audio_drink != null)
			        				audio_drink.Stop ();
			      		if (audio_eat10 != null)
			        				audio_eat10.Stop ();
				}
		}

		// Add AR Anchor
		[Serializable]
		public class SCAN_ANCH
		{
				public Transform  anch_target = null;
		}
		[Serializable]
		public class UI_MATERIAL
		{
				public Material mat_env_on;
				public Material mat_env_off;
				public Material pic_ch;
				public Material pic_en;
				public Material pic_py;
				public Material pic_ch_p;
				public Material pic_en_p;
				public Material pic_py_p;
				public Material mat_ani_running;
				public Material mat_ani_stop;
				public Material mat_cam_front;
				public Material mat_cam_back;
				public Material mat_fx_on;
				public Material mat_fx_off;
				public Material mat_speak_off;
				public Material mat_speak_on;
				public Material mat_rec_on;
				public Material mat_rec_off;
				public Material mat_plane_bg;

		}

		[Serializable]
		public class SCAN_PLACE{
				/// <summary>
				/// disable_all deactivates each non-null entry in this list.
				/// </summary>
				public List<GameObject> touch_ani = new List<GameObject>();
				public void disable_all(){
						foreach (GameObject gobj in touch_ani) {
								if (gobj != null) {
								gobj.SetActive(false);
							}
						}
				}
		}

		[Serializable]
		public class UI_AUDIO
		{
				public AudioSource the_music;
				public AudioSource audio_scan_false;
				public AudioSource audio_scan_true;
				public AudioSource audio_switch;
				public AudioSource audio_lock;
				public AudioSource audio_unlock;
				public AudioSource audio_pop;
				public AudioSource audio_camera;
				public AudioSource audio_note;
				public AudioSource audio_busy;
		    		public AudioSource audio_rec_note;
		    		public AudioSource eye_ch;

				public AudioSource audio_works_note;
				public AudioSource audio_reg_note;
				public AudioSource audio_reg_done;
		}

		[Serializable]
		public class SCAN_UI
		{
				/// <summary>
				/// enable_buttons calls SetActive on these without null checks, so every button it
				/// touches must be assigned in the inspector.
				/// </summary>
				public GameObject bu_reset = null;
				public GameObject bu_env = null;
				public GameObject bu_rec_start = null;
				public GameObject bu_rec_deny = null;
				public GameObject bu_exit = null;
				public GameObject bu_shot = null;
				public GameObject bu_switch = null;
				public GameObject bu_collect = null;
				public GameObject bu_collect_bg = null;
				public GameObject bu_spread = null;
				public GameObject bu_play = null;
				public GameObject img_hand = null;
	
				public GameObject bu_scan_language = null;
				public GameObject bu_scan_language_en = null;
				public GameObject bu_scan_language_py = null;
				public GameObject bu_scan_speak = null;

				public GameObject bu_weixin = null;
				public GameObject bu_weixin_m = null;
				public GameObject bu_qq = null;
				public GameObject bu_qq_z = null;
				public GameObject bu_weibo = null;

		    		public GameObject v_bu_weixin = null;
		    		public GameObject v_bu_weixin_m = null;
		    		public GameObject v_bu_qq = null;
		    		public GameObject v_bu_qq_z = null;
		    		public GameObject v_bu_weibo = null;

				public Button bu_scan_diy = null;

				/// <summary>
				/// img_hand is hidden by a zero scale whatever toEnable is, so spreading the
				/// buttons does not bring it back.
				/// </summary>
				private void enable_buttons(Boolean toEnable){
						bu_env.SetActive (toEnable);
						bu_reset.SetActive (toEnable);
						bu_exit.SetActive (toEnable);
						bu_play.SetActive (toEnable);
						bu_shot.SetActive (toEnable);
						bu_rec_start.SetActive (toEnable);
						bu_switch.SetActive (toEnable);
						bu_scan_language.SetActive (toEnable);
						bu_scan_language_en.SetActive (toEnable);
						bu_scan_language_py.SetActive (toEnable);
						bu_scan_speak.SetActive (toEnable);
						//hide hand img
						img_hand.transform.localScale = new Vector3 (0f, 0f, 0f);
				}
				//Collect Buttons
				public void collect_all_buttons(){
						enable_buttons (false);
						bu_collect.SetActive (false);
						bu_collect_bg.SetActive (false);
						bu_spread.SetActive (true);
				}
				//Spread Buttons                 
				public void spread_all_buttons(){
						enable_buttons (true);
						bu_spread.SetActive (false);
						bu_collect.SetActive (true);
						bu_collect_bg.SetActive (true);
					     
				}
				/// <summary>
				/// Sets the main bar, the collect controls and the spread button all to the same
				/// state, so passing true shows both the collect and spread buttons.
				/// </summary>
				public void enable_all_buttons(Boolean isEn){
						enable_buttons (isEn);
						bu_collect.SetActive (isEn);
						bu_collect_bg.SetActive (isEn);
						bu_spread.SetActive (isEn);
				}
		}

		[Serializable]
		public class PARENTS_UI
		{
				public GameObject home_panel = null;
				public InputField Input_ans = null;
				public Button[] bu_array = null;

				/// <summary>
				/// Filled once by begin_test with ten sprites; each list index equals the digit it
				/// shows.
				/// </summary>
				List<Sprite> tex_list = new List<Sprite> ();
				String[] tex_path = new String[]{
						"pics/digit_0","pics/digit_1","pics/digit_2","pics/digit_3","pics/digit_4","pics/digit_5",
						"pics/digit_6","pics/digit_7","pics/digit_8","pics/digit_9"};

					/// <summary>
					/// Each row is {a, b, a×b}. The first two digits go on bu_array[0] and
					/// bu_array[1], and the third is the right answer.
					/// </summary>
					int[,] my_tests = new int[,]{{1,3,3},{1,4,4},{1,5,5},{1,6,6},{1,8,8},
						{3,3,9},{2,2,4},{2,3,6},{3,2,6},{2,4,8}
					};
				int right_ans = 0;



				public void begin_test(){


						// The integer Random.Range excludes its maximum, giving 0..9 to match the
						// ten rows; for example, 7 picks {2, 3, 6}.
						int which_test = UnityEngine.Random.Range (0, 10);

						if (home_panel.GetComponent<RawImage> ().texture == null) {
								home_panel.GetComponent<RawImage> ().texture = Resources.Load<Texture2D> ("pics/reg_bg");
						}
						if (tex_list.Count == 0) {
								for (int i = 0; i < tex_path.Length; i++) {
										tex_list.Add(Resources.Load<Sprite>(tex_path[i]));
								}
						}
						// The answer buttons bu_array[2..7] get digits 3, 4, 5, 6, 8 and 9, which
						// are exactly the products in my_tests. This happens only while
						// bu_array[2] has no sprite, and bu_array needs at least eight entries.
						if(bu_array[2].image.sprite == null) {
								bu_array[2].image.sprite = tex_list[3];
								bu_array[3].image.sprite = tex_list[4];
								bu_array[4].image.sprite = tex_list[5];
								bu_array[5].image.sprite = tex_list[6];
								bu_array[6].image.sprite = tex_list[8];
								bu_array[7].image.sprite = tex_list[9];
						}
						bu_array[0].image.sprite = tex_list[my_tests[which_test,0]];
						bu_array[1].image.sprite = tex_list[my_tests[which_test,1]];
						right_ans = my_tests[which_test, 2];
				}
				/// <summary>
				/// Before the first begin_test, right_ans is 0, so only an answer of 0 matches.
				/// </summary>
				public Boolean get_ans(int t_ans){
						if (right_ans == t_ans) {
								return true;
						} else {
								return false;
						}
				}
				//Show
				public void show_me(){
						home_panel.SetActive (true);
				}
				public void hide_me(){
						home_panel.SetActive (false);
				}
				public void reset(){
						home_panel.SetActive (false);
				}
				/// <summary>
				/// Clearing every button sprite and tex_list makes the next begin_test reload the
				/// background and digits and reassign the answer buttons.
				/// </summary>
				public void unload(){
						if (home_panel.GetComponent<RawImage> ().texture != null) {
								Resources.UnloadAsset (home_panel.GetComponent<RawImage> ().texture);
								home_panel.GetComponent<RawImage> ().texture=null;
						}
						for (int i = 0; i < tex_list.Count; i++) {
								if(tex_list[i]!=null) {
										Resources.UnloadAsset(tex_list[i]);
								}
						}
						tex_list.Clear ();
						for (int i = 0; i < bu_array.Length; i++) {
				        		bu_array[i].image.sprite=null;
						}
				}
		}
		[Serializable]
		public partial class ENV_OBJS
		{
		    		[SerializeField]
		    		private AudioSource rain_audio = null;
		    		[SerializeField]
		    		private GameObject  rain_fx = null;
		    		[SerializeField]
		    		private AudioSource snow_audio = null;
		    		[SerializeField]
		    		private GameObject  snow_fx = null;
		    		[SerializeField]
		    		private AudioSource cloud_audio = null;
		    		[SerializeField]
		    		private GameObject  cloud_fx = null;
		    		[SerializeField]
		    		private AudioSource thunder_audio = null;
		    		[SerializeField]
		    		private GameObject  thunder_fx = null;
		    		[SerializeField]
		    		private AudioSource bee_audio = null;
		    		[SerializeField]
		    		private GameObject  bee_fx = null;
		    		[SerializeField]
		    		private GameObject  fly_fx = null;
		    		[SerializeField]
		    		private AudioSource leaves_audio = null;
		    		[SerializeField]
		    		private GameObject  leaves_fx = null;
		    		[SerializeField]
		    		private AudioSource firworks_audio = null;
		    		[SerializeField]
		    		private GameObject  firworks_fx = null;
		    		[SerializeField]
		    		private Camera fx_cam = null;
		    		public int fx_num = 0;
		    		/// <summary>
		    		/// When opening, the audio object is activated and played only if it was
		    		/// inactive, so an active but stopped source is not restarted. When closing,
		    		/// the source is stopped and deactivated. In both cases fx follows the same
		    		/// state, and both arguments must be assigned.
		    		/// </summary>
		    		private void _play(AudioSource au,GameObject fx,bool _to_play){
		        			//   Open
		       			if(_to_play){
		          				if (!au.gameObject.activeSelf) {
						        			au.gameObject.SetActive (true);
						        			if (!au.isPlaying) {
						          				au.Play ();
						        			}
		          				}
		          				if(!fx.activeSelf)
		            					fx.SetActive(true);
		        			}
		        			//  Close
		        			else{
		          				if (au.isPlaying) {
						        			au.Stop ();
		          				}
		          				if (au.gameObject.activeSelf) {
						        			au.gameObject.SetActive (false);
		          				}
		          				if(fx.activeSelf)
		            					fx.SetActive(false);
		        			}
		    		}
		    		/// <summary>
		    		/// Each public toggle passes its own audio and effect pair to _play.
		    		/// </summary>
		    		public void snow(bool to_play){
		    				_play(snow_audio,snow_fx,to_play);
		    		}
		    		public void rain(bool to_play){
		    				_play(rain_audio,rain_fx,to_play);
		    		}
		    		public void cloud(bool to_play){
		    				_play(cloud_audio,cloud_fx,to_play);
		    		}
		    		public void thunder(bool to_play){
		    				_play(thunder_audio,thunder_fx,to_play);
		    		}
		    		public void bee(bool to_play){
		    				_play(bee_audio,bee_fx,to_play);
		    		}
		    		public void leaves(bool to_play){
		    				_play(leaves_audio,leaves_fx,to_play);
		    		}
		}
}
