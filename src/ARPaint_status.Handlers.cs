/*
 * Drives several timed behaviours of a partial MonoBehaviour: a scan-mode help tutorial, an
 * eye-time timer that pauses play and later resumes it, fading of the menu music, a pulsing play
 * button, the speak-button state, and Escape-key handling. The coroutines loop on yields and
 * re-read shared class state on each pass (cur_game_stat, the help_*_done flags, eye_sleeping,
 * game_stime and others), so code that changes that state elsewhere is what ends or redirects
 * them. _handle_eye_time asks _is_scan_busy whether it may enter the sleeping state, and
 * _resume_from_eye undoes everything that entry did.
 */
using UnityEngine;
using Vuforia;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public partial class ARPaint_status : MonoBehaviour {
    
	/// <summary>
	/// Help tutorial coroutine: it waits 10 s, loads the help clips if needed, then repeatedly
	/// cycles six topics while in IN_SCAN and any of the six done flags is still 0. For each
	/// pending topic it plays clip i and swaps the panel sprite once per second.
	/// </summary>
	IEnumerator _handle_helps() {
		
        helps_stat = 10;
		float scr_type;
		// Smaller screens get a larger scale factor so the help panel covers more of them. For
		// example, a height of 700 gives 0.8, 900 gives 0.6 and 1440 gives 0.5. At a height of 900
		// the panel's top inset and height are each 900*0.5*0.6 = 270.
		if(Screen.height < 720) {
			scr_type = 0.8f;
		}else if (Screen.height < 1080) {
			scr_type = 0.6f;
		} else {
			scr_type = 0.5f;
		}
		yield return new WaitForSeconds(10);
		_check_help_flag();
        // Clips are loaded only when the list is empty and at least one topic is still undone, so
        // when every flag is set nothing is loaded.
        if (help_clips.Count == 0) {
            if (help_move_done == 0 || help_touch_done == 0 || help_pinch_done == 0 || help_rotate_done == 0 || help_free_done == 0 || help_play_done == 0) {
                _load_help_clips();
            }
        }
        
        bool skip_play = false;
        // The loop exits as soon as the state leaves IN_SCAN or no flag is exactly 0. The
        // per-topic checks below use <= 0 instead.
        while (cur_game_stat == GameState.IN_SCAN && (help_move_done==0 || help_touch_done==0 || help_pinch_done==0 || help_rotate_done==0 || help_free_done==0 || help_play_done==0)) {
        	helps_plane.SetActive(false);
            skip_play = skip_help();
            // While skip_help reports true, nothing is shown; the coroutine just rechecks every 5
            // s.
            if (skip_play) {
                yield return new WaitForSeconds(5.0f);
            } else {
            
	            // Topic index i selects both the clip at help_clips[i] and the matching case
	            // below: 0 free, 1 touch, 2 pinch, 3 rotate, 4 move, 5 play.
	            for (int i = 0; i<6; i++) {
	            	//playing random time, and cancel as need
					int play_count = 0;
					//playing max time
					int max_count = 150;
					Debug.Log("torvemex: handle_helps "+ i);
					if (!helps_plane.activeSelf) {
						helps_plane.SetActive(true);
					}
					// Flags are re-read before each topic, so a topic completed during an earlier
					// clip is skipped in the same pass.
					_check_help_flag();
					switch(i) {
						case 0:
							if (help_free_done <= 0) {
			            		// This topic anchors to the right edge with a width taken from
			            		// screen width. The other topics take their width from screen
			            		// height.
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, Screen.width*0.4f*scr_type);
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, Screen.height*0.5f*scr_type, Screen.height*0.5f*scr_type);
			            		speak_audio.PlayOneShot(help_clips[i], 1.0f);
				                // Frames keep advancing while the clip plays (up to 150 one-second
				                // ticks) or until twice the sprite count has been shown, whichever
				                // lasts longer. With 4 sprites and a 3 s clip, the loop runs 8
				                // ticks, showing each sprite twice. Leaving IN_SCAN or skip_help
				                // ends it at once.
				                while (cur_game_stat == GameState.IN_SCAN && !skip_help() && (speak_audio.isPlaying && play_count < max_count || play_count < help_free_sprites.Count*2)) {
				                	// play_count modulo the sprite count cycles the animation
				                	// frames in order.
				                	helps_plane.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = help_free_sprites[play_count%help_free_sprites.Count];
				                    yield return new WaitForSeconds(1.0f);
				                    play_count++;
				                }
				                if (helps_plane.activeSelf) {
				                	helps_plane.SetActive(false);
				                }
				                // This 10 s gap before the next topic applies even when the topic
				                // was cut short.
				                yield return new WaitForSeconds(10f);
				            }
			            	break;
		            	case 1:
							if (help_touch_done <= 0) {
			            		// The touch panel sits 10 units in from the right edge, while the
			            		// other topics sit flush against it.
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 10, Screen.height*0.2f*scr_type);
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, Screen.height*0.4f*scr_type, Screen.height*0.2f*scr_type);
			            		speak_audio.PlayOneShot(help_clips[i], 1.0f);
				                while (cur_game_stat == GameState.IN_SCAN && !skip_help() && (speak_audio.isPlaying && play_count < max_count || play_count < help_touch_sprites.Count*2)) {
				                	helps_plane.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = help_touch_sprites[play_count%help_touch_sprites.Count];
				                    yield return new WaitForSeconds(1.0f);
				                    play_count++;
				                }
				                if (helps_plane.activeSelf) {
				                	helps_plane.SetActive(false);
				                }
				                yield return new WaitForSeconds(10f);
				            }
			            	break;
		            	case 2:
							if (help_pinch_done <= 0) {
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, Screen.height*0.3f*scr_type);
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, Screen.height*0.4f*scr_type, Screen.height*0.3f*scr_type);
			            		speak_audio.PlayOneShot(help_clips[i], 1.0f);
				                while (cur_game_stat == GameState.IN_SCAN && !skip_help() && (speak_audio.isPlaying && play_count < max_count || play_count < help_pinch_sprites.Count*2)) {
				                	helps_plane.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = help_pinch_sprites[play_count%help_pinch_sprites.Count];
				                    yield return new WaitForSeconds(1.0f);
				                    play_count++;
				                }
				                if (helps_plane.activeSelf) {
				                	helps_plane.SetActive(false);
				                }
				                yield return new WaitForSeconds(10f);
				            }
		            		break;
		            	case 3:
							if (help_rotate_done <= 0) {
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, Screen.height*0.8f*scr_type);
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, Screen.height*0.4f*scr_type, Screen.height*0.4f*scr_type);
			            		speak_audio.PlayOneShot(help_clips[i], 1.0f);
				                while (cur_game_stat == GameState.IN_SCAN && !skip_help() && (speak_audio.isPlaying && play_count < max_count || play_count < help_rotate_sprites.Count*2)) {
				                	helps_plane.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = help_rotate_sprites[play_count%help_rotate_sprites.Count];
				                    yield return new WaitForSeconds(1.0f);
				                    play_count++;
				                }
				                if (helps_plane.activeSelf) {
				                	helps_plane.SetActive(false);
				                }
				                yield return new WaitForSeconds(10f);
				            }
		            		break;
		            	case 4:
							if (help_move_done <= 0) {
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, Screen.height*0.4f*scr_type);
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, Screen.height*0.4f*scr_type, Screen.height*0.4f*scr_type);
			            		speak_audio.PlayOneShot(help_clips[i], 1.0f);
				                while (cur_game_stat == GameState.IN_SCAN && !skip_help() && (speak_audio.isPlaying && play_count < max_count || play_count < help_move_sprites.Count*2)) {
				                	helps_plane.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = help_move_sprites[play_count%help_move_sprites.Count];
				                    yield return new WaitForSeconds(1.0f);
				                    play_count++;
				                }
				                if (helps_plane.activeSelf) {
				                	helps_plane.SetActive(false);
				                }
				                yield return new WaitForSeconds(10f);
				            }
		            		break;
		            	case 5:
							if (help_play_done <= 0) {
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, Screen.height*0.4f*scr_type);
			            		helps_plane.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, Screen.height*0.4f*scr_type, Screen.height*0.4f*scr_type);
			            		speak_audio.PlayOneShot(help_clips[i], 1.0f);
				                while (cur_game_stat == GameState.IN_SCAN && !skip_help() && (speak_audio.isPlaying && play_count < max_count || play_count < help_play_sprites.Count*2)) {
				                	helps_plane.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = help_play_sprites[play_count%help_play_sprites.Count];
				                    yield return new WaitForSeconds(1.0f);
				                    play_count++;
				                }
				                if (helps_plane.activeSelf) {
				                	helps_plane.SetActive(false);
				                }
				                yield return new WaitForSeconds(10f);
				            }
		            		break;
	            	}
	            }
	        }
	        // After a full pass the panel is hidden and the flags re-read before the loop
	        // condition decides whether to cycle again.
	        if (helps_plane.activeSelf) {
	        	helps_plane.SetActive(false);
	        }
	        yield return new WaitForSeconds(10f);
	        _check_help_flag();
        	
        }
        // Runs once the tutorial loop ends: audio is stopped and the panel hidden. Clips are
        // unloaded only when all six flags are exactly 1, so they stay cached if the loop ended
        // just because the state left IN_SCAN.
        if (speak_audio.isPlaying) {
        	speak_audio.Stop();
        }
        if (helps_plane.activeSelf) {
        	helps_plane.SetActive(false);
        }
        if (help_clips.Count > 0 && help_move_done == 1 && help_touch_done == 1 && help_pinch_done == 1 && help_rotate_done == 1 && help_free_done == 1 && help_play_done == 1) {
        	_unload_help_clips();
        }
    }
    
    /// <summary>
    /// Reports true when any activity is in progress: recording, shooting, showing, not over, a
    /// nonzero hunting_stat or a nonzero diy_working. The eye timer uses it to avoid entering sleep
    /// in the middle of an activity.
    /// </summary>
    bool _is_scan_busy() {
    	if (isREC) {
    		return true;
    	}
    	if (is_shotting) {
    		return true;
    	}
    	if (IsShowing) {
    		return true;
    	}
    	if (!isOver) {
    		return true;
    	}
    	if (hunting_stat != 0) {
    		return true;
    	}
    	if (diy_working != 0) {
    		return true;
    	}
    	
    	return false;
    }
    
	/// <summary>
	/// Eye-time loop that never ends. When awake it accumulates game_stime and enters sleep once
	/// the limit is passed and nothing is busy. When asleep it measures wall-clock time from
	/// sleep_begin and resumes after 300 s.
	/// </summary>
	IEnumerator _handle_eye_time() {
		while(true) {
			// Busy scan time is counted in 2 s steps and other time in 1 s steps, so game_stime
			// tracks elapsed seconds in both cases; busy time simply gets checked less often.
			if(cur_game_stat == GameState.IN_SCAN && _is_scan_busy()) {
				yield return new WaitForSeconds(2);
				game_stime += 2;
			}else {
				yield return new WaitForSeconds(1);
				game_stime += 1;
			}
			if(!eye_sleeping) {
				// The busy check is repeated here because state may have changed during the wait
				// above.
				if (game_stime > game_eye_time && !_is_scan_busy()) {
					sleep_begin = new TimeSpan(DateTime.Now.Ticks);
					eye_sleeping = true;
					game_stime = 0;
					_stop_ar_camera();
					// The ending panel is loaded and the frame rate dropped to 5 only if that
					// panel is not already showing.
					if(ui_ending != null && !ui_ending.activeSelf) {
						for_parents_eye.reset();
	                    _ui_obj_load(ui_ending, "pics/for_eye");
	                    //not in sleeping, the game will reseume when user touch
	                    Application.targetFrameRate = 5;
					}
					if(UIAudio.eye_ch != null && !UIAudio.eye_ch.isPlaying) {
						UIAudio.eye_ch.Play();
						UIAudio.eye_ch.volume = 1;
					}
					// In scan mode, talking, animation sounds and placed sounds are silenced and
					// the scanned object is hidden. _resume_from_eye shows the object again and
					// restores the placed sounds.
					if (cur_game_stat == GameState.IN_SCAN) {
						_scan_stop_all_talking();
						if (tmp_ar_obj != null) {
							tmp_ar_obj.scan_stop_anims_sound();
							_try_freeze_all();
							tmp_ar_obj.scan_obj.SetActive(false);
							if(!hide_place) {
								_place_sounds(false);
							}
						}
					}
					// In works mode, the browser is closed and its cache cleared, and the scan
					// object is hidden if the works texture was loaded.
					if (cur_game_stat == GameState.IN_WORKS) {
						InAppBrowser.CloseBrowser();
						InAppBrowser.ClearCache();
						if(works_tex_loaded) {
							scan_obj.SetActive(false);
						}
					}
				}
			}else {
				TimeSpan now = new TimeSpan(DateTime.Now.Ticks);
				// Duration() makes the difference positive whatever the subtraction order, so diff
				// is simply the time spent asleep; 300 s is five minutes.
				TimeSpan diff = sleep_begin.Subtract(now).Duration();
				//eye time max for 5 minite, then reseume 
				if(diff.TotalSeconds > 300) {
					_resume_from_eye();
					// After resuming, eye_sleeping is false, so continue restarts the loop in
					// awake mode without touching the parents panel.
					continue;
				}
				//for time set page
				if(!for_parents_eye.home_panel.activeSelf) {
					for_parents_eye.begin_test();
					for_parents_eye.show_me();
				}
			}
		}
	}
	
	/// <summary>
	/// Restores the scan or works view and the frame rate for the current state (25 in scan, 20 in
	/// works). Unlike _resume_from_eye, it leaves the eye flags and the ending panel alone.
	/// </summary>
	void _resume_from_diy() {
		 
		if (cur_game_stat == GameState.IN_SCAN) {
			if (tmp_ar_obj != null) {
				tmp_ar_obj.scan_obj.SetActive(true);
				{
					if(!hide_place) {
						_place_sounds(true);
					}
				}
				// cam_front selects camera index 1, otherwise index 0.
				_start_ar_camera(cam_front?1:0);
				_stop_all_animator();
			}
		}
		
		if (cur_game_stat == GameState.IN_WORKS) {
			if(works_tex_loaded) {
				scan_obj.SetActive(true);
			}
		}
		if (cur_game_stat == GameState.IN_SCAN) {
			Application.targetFrameRate = 25;
		} else if (cur_game_stat == GameState.IN_WORKS) {
			Application.targetFrameRate = 20;
		}
	}
	/// <summary>
	/// Reverses the sleep entered by _handle_eye_time: it hides the ending panel, shows the scene
	/// objects again and restarts the camera. It resets eye_sleeping and game_stime so the timer
	/// counts again from zero.
	/// </summary>
	void _resume_from_eye() {
		 
			//resume and hide
		if(ui_ending.activeSelf) {
			_ui_obj_unload(ui_ending);
		}
		
		if (cur_game_stat == GameState.IN_SCAN) {
			if (tmp_ar_obj != null) {
				tmp_ar_obj.scan_obj.SetActive(true);
				{
					if(!hide_place) {
						_place_sounds(true);
					}
				}
				_start_ar_camera(cam_front?1:0);
				_stop_all_animator();
			}
		}
		
		if (cur_game_stat == GameState.IN_WORKS) {
			if(works_tex_loaded) {
				scan_obj.SetActive(true);
			}
		}
		{
			{
				eye_sleeping = false;
				game_stime = 0;
			}
		}
		// Releases the parents panel and unused assets that were loaded during sleep, then sets
		// the frame rate by state: 25 for scan or videos, 20 for works, 15 otherwise.
		for_parents_eye.unload();
		Resources.UnloadUnusedAssets();
		if (cur_game_stat == GameState.IN_SCAN || cur_game_stat == GameState.IN_VIDEOS) {
			Application.targetFrameRate = 25;
		}else if (cur_game_stat == GameState.IN_WORKS) {
			Application.targetFrameRate = 20;
		} else {
			Application.targetFrameRate = 15;
		}
	}
	
	/// <summary>
	/// Music loop that never ends. In the menu (once readed is set) it loads and starts the looped
	/// clip at 0.4 volume, then raises the volume by 0.03 per frame to 1.0, which takes about 20
	/// frames. Outside the menu it fades out and unloads the clip.
	/// </summary>
	IEnumerator _handle_background_music() {
		while (true) {
            if (cur_game_stat == GameState.IN_MENU && readed){
       			if(UIAudio.the_music.clip == null) {
               		UIAudio.the_music.clip = Resources.Load<AudioClip>("main_music");
       			}
                if (UIAudio.the_music.isPlaying) {
                	if(UIAudio.the_music.volume < 1.0f) {
	                    while (UIAudio.the_music.volume < 1.0f) {
	                        UIAudio.the_music.volume += 0.03f;
	                        yield return new WaitForEndOfFrame();
	                    }
	                }else {
	                	yield return new WaitForSeconds(1.0f);
	                }
                } else {
                    UIAudio.the_music.loop = true;
                    UIAudio.the_music.volume = 0.4f;
                    UIAudio.the_music.Play();
                	// This short wait lets playback start before the next check takes the fade-in
                	// branch.
                	yield return new WaitForSeconds(0.2f);
                }
            } else {
                if (UIAudio.the_music.isPlaying) {
	                // Volume drops by 0.1 per frame until it is at or below 0.03; from 1.0 that
	                // takes about 10 frames.
	                while (UIAudio.the_music.volume > 0.03f) {
	                    UIAudio.the_music.volume -= 0.1f;
	                    yield return new WaitForEndOfFrame();
	                }
	                UIAudio.the_music.loop = false;
	                UIAudio.the_music.Stop();
	                if(UIAudio.the_music.clip != null) {
	                	// The clip is unloaded and nulled, so the next menu visit reloads it from
	                	// Resources.
	                	Resources.UnloadAsset(UIAudio.the_music.clip);
		                UIAudio.the_music.clip = null;
		                Resources.UnloadUnusedAssets();
	                }
	            }else {
                    yield return new WaitForSeconds(1.0f);
                }
            }
		}
	}
	
	/// <summary>
	/// Pulses the play button up to 50 times, stopping early once the current place has no
	/// animations left. Each pulse shrinks the scale from 1.0 to 0.55 in 10 steps and grows it back
	/// from 0.55 to 1.0 in 10 steps, 0.02 s apart, for about 0.4 s per pulse.
	/// </summary>
	IEnumerator _handle_act_ico() {
		ready_play_time = 0;
		Debug.Log("torvemex: flash act ico ");
		for(int k = 0; k <50; k++) {
			if(hide_place) {
				if(ani_out_place.get_ani_num() == 0) {
					break;
				}
			}else {
				if(ani_in_place.get_ani_num() == 0) {
					break;
				}
			}
			
			ScanUI.img_hand.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			for(int i = 0; i<10; i++) {
				// Each step is skipped if the button is hidden or another activity (showing,
				// drinking, eating, hunting, not over) is under way. A blocked pulse then returns
				// without waiting, so the outer loop can run through its 50 passes without
				// yielding.
				if(!ScanUI.bu_play.activeSelf || IsShowing || !isOver || going_drink != 0 || is_eating || hunting_stat != 0) {
					break;
				}
				ScanUI.bu_play.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f)*(1-0.05f*i);
				yield return new WaitForSeconds(0.02f);
			}
			for(int i = 1; i<=10; i++) {
				if(!ScanUI.bu_play.activeSelf || IsShowing || !isOver || going_drink != 0 || is_eating || hunting_stat != 0) {
					break;
				}
				ScanUI.bu_play.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f)*(0.5f+0.05f*i);
				yield return new WaitForSeconds(0.02f);
			}
		}
		// Restores full scale after pulsing. ready_play_time is set to 1.01 only if animations
		// remain, and the hand image is hidden by scaling it to zero.
		ScanUI.bu_play.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		//resum ready_play_time if animations continue
		if(hide_place) {
			if(ani_out_place.get_ani_num() > 0) {
				ready_play_time = 1.01f;
			}
		}else {
			if(ani_in_place.get_ani_num() > 0) {
				ready_play_time = 1.01f;
			}
		}
		ScanUI.img_hand.transform.localScale = new Vector3(0, 0, 0);
	}
    
    /// <summary>
    /// Polls every 0.5 s while is_speaking is set. When there is no active object or the speech
    /// audio has stopped, it switches the speak button to its off material and clears the flag,
    /// which ends the loop.
    /// </summary>
    IEnumerator _handle_speaking() {
    	while(is_speaking) {
    		if(act_obj_cur == ActObj.NONE || !speak_audio.isPlaying) {
    			ScanUI.bu_scan_speak.GetComponent<Image>().material = UIMaterial.mat_speak_off;
    			is_speaking = false;
    		}
    		yield return new WaitForSeconds(0.5f);
    	}
    }
    
    /// <summary>
    /// With need_escape set, each press closes only the topmost open layer, checked in this order:
    /// DIY browser, exit note, notes, registration popup, home notes, parents panel, registration
    /// panel. Only when none of these is open does the key leave the current state. While the
    /// ending panel is up, the key does nothing.
    /// </summary>
    void _handle_esc_key() {
        if (need_escape) {
            // The DIY browser (diy_working 2) is closed and the scan frame rate restored before
            // any other layer is considered.
            if (cur_game_stat == GameState.IN_SCAN && diy_working == 2) {
                InAppBrowser.CloseBrowser();
                InAppBrowser.ClearCache();
                diy_working = 0;
                Application.targetFrameRate = 25;
                return;
            }
            //begin to check out
            if (uiSets.ui_esc.gameObject.activeSelf) {
                uiSets.ui_esc.gameObject.SetActive(false);
                return;
            }
            if (menu_bu.bu_notes.activeSelf) {
                _ui_obj_unload(menu_bu.bu_notes);
                return;
            }
            if (menu_bu.reg_group.activeSelf) {
                bu_hide_pop_up();
                return;
            }
            if (uiSets.Notes_in_home.activeSelf) {
                uiSets.show_notes(false);
                return;
            }
            if (for_parents.home_panel.activeSelf) {
            	for_parents.hide_me();
            	isSharing = false;
                return;
            }
            if (for_parents_reg.home_panel.activeSelf) {
            	for_parents_reg.hide_me();
                for_parents_reg.unload();
                return;
            }
            if(ui_ending.activeSelf) {
                return;
            }
            // The menu shows the exit-confirmation note; every other state calls its own exit
            // routine.
            switch (cur_game_stat) {
                case GameState.IN_MENU:
                    if (!uiSets.ui_esc.gameObject.activeSelf) {
                        // The note sprite is loaded only on first display; hide_ui_esc unloads it
                        // again.
                        if (uiSets.ui_esc.image.sprite == null) {
                            uiSets.ui_esc.image.sprite = Resources.Load<Sprite>("pics/esc_note");
                        }
                        uiSets.ui_esc.gameObject.SetActive(true);
                    }
                    break;
                case GameState.IN_DES:
                    exit_des_ui();
                    break;
                case GameState.IN_SCAN:
                    exit_scan_ui();
                    break;
                case GameState.IN_SETTING:
                    exit_about_ui();
                    break;
                case GameState.IN_VIDEOS:
                    exit_videos_ui();
                    break;
                case GameState.IN_WORKS:
                    exit_works_ui();
                    break;
            }
        } else if (cur_game_stat == GameState.IN_MENU && !ui_ending.activeSelf) {
            if (!uiSets.ui_esc.gameObject.activeSelf) {
                if (uiSets.ui_esc.image.sprite == null) {
                    uiSets.ui_esc.image.sprite = Resources.Load<Sprite>("pics/esc_note");
                }
                uiSets.ui_esc.gameObject.SetActive(true);
            }
        }
    }

    //new in v1.11
    public void hide_ui_esc() {
        // Hides the exit note and frees its sprite, so the next Escape in the menu loads it afresh
        // from Resources.
        if (uiSets.ui_esc.gameObject.activeSelf) {
            uiSets.ui_esc.gameObject.SetActive(false);
            if (uiSets.ui_esc.image.sprite != null) {
                Resources.UnloadAsset(uiSets.ui_esc.image.sprite);
                uiSets.ui_esc.image.sprite = null;
            }
        }
    }
    //end new in v1.11
}
