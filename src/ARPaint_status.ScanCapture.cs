/*
 * Runs the scan-to-capture step of the AR painting flow. A per-call check decides whether the
 * tracked drawing sits inside the scan area and shows the matching success or wrong-plane overlay
 * and sound. After a half-second success delay it grabs the screen and passes it to the object's
 * paint materials, together with four world-space corners of the shot plane and the camera's
 * view-projection matrix. Class fields carry the state between calls: wait_for_shot gates and
 * times out a pending capture, HasRe marks that the success path has started, is_scaning guards
 * the scan-frame coroutine, and obj_paint_flags records which objects are painted. Other helpers
 * activate and lay out objects, start the first-show animation or sound, load piano clips, save
 * textures and log ShareSDK callbacks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using cn.sharesdk.unity3d;

public partial class ARPaint_status : MonoBehaviour {

    /// <summary>
    /// Steps through its gates in order and returns at the first one that blocks capture. Only a
    /// call in IN_SCAN, with a usable current object, no pending capture and no leftover shot
    /// state, reaches the area test at the bottom.
    /// </summary>
    void _scan_area_check()
    {
        // On the first pass only, stores the SCAN flag in PlayerPrefs and sets help_scan_done so
        // this block never runs again. It then stops the one-time scan help and frees its sprites.
        if (help_scan_done == 0)
        {
            PlayerPrefs.SetInt("SCAN", 1);
            help_scan_done = 1;
            StopCoroutine("_handle_helps_scan_once");
            _unload_help_sprite(help_scan_sprites);//release first scan helps help png, because helps are not group as a class, so release must match for help.
            _stop_helps();
        }
        // A paused track or active effects end the check here, before any UI is changed.
        if (_need_pause_track())
        {
            return;
        }
        if (_is_fx_on()) return;
        // Hides the DIY scan button on every call that gets past the pause and effect checks.
        ScanUI.bu_scan_diy.gameObject.SetActive(false);
        // Registration is checked again on every call until it succeeds; once RegDone is true this
        // block is skipped for good. Without registration and without demo mode, the input group
        // is shown once and the scan goes no further.
        if (!RegDone)//not reg last time run
        {
            RegDone = _is_reg_done();
            if(!RegDone && !can_demo)
            {
                if (!menu_bu.reg_input_group.activeSelf)
                {
                    bu_reg_show_input();
                    bu_collect_all_buttons();//hide futrues button, maybe when start show buttons 
                }
                return;
            }
            else
            {
                if (menu_bu.reg_input_group.activeSelf)
                {
                    bu_reg_hide_input();
                }
            }
        }
        if (cur_game_stat != GameState.IN_SCAN)//not scanning stat...
        {
            return;
        }
        // Neither NONE nor A_MAX is used as an index into obj_paint_flags or ar_objs further down;
        // the game is reset instead.
        if (act_obj_cur == ActObj.NONE || act_obj_cur == ActObj.A_MAX)//pauing but no tracking obj;act_obj
        {
            game_init();
            return;
        }
        // An object that is already painted needs no capture outside real painting. The game is
        // reset only when scan_obj is gone or hidden; otherwise the call simply ends.
        if (obj_paint_flags[(int)act_obj_cur] && !real_painting)//painted obj, but scan out of board
        {
 
            if (scan_obj == null || !scan_obj.activeSelf)
            {
                game_init();
                return;
            }
            return;
        }
/******   clean all stat which is not in scan   *********/
        if (is_shotted && !obj_paint_flags[(int)act_obj_cur] && freeze_stat != FreezeState.INIT)//after shottedb must frezze, and must after init
        {
            game_init();
            return;
        }
        // _SuccessUI raises wait_for_shot to 1 to mark a pending capture, and while the value is
        // positive every call counts it up and no new capture starts. Because of the
        // post-increment, the reset fires on the call that reads 91, about 91 calls after the
        // coroutine began, unless _shoted_to_painted sets it back to 0 first.
        if (wait_for_shot > 0)
        {
 
            if (wait_for_shot++ > 90)
            {
 
                game_init();
                return;
            }
            return;
        }
 
        // Before the area test, effects and placement sounds are turned off and _mesh_obj hides
        // the model, so it stays out of view while the drawing is scanned.
        _hide_fx();
        _place_sounds(false);
        _mesh_obj();
        if (_is_scan_in_area())
        {

            WrongPlane_Image.SetActive(false);
            if (cur_scan_plane != null) cur_scan_plane.SetActive(false);
            if (cur_scan_plane_frame != null) cur_scan_plane_frame.SetActive(false);
            // Outside real painting, capture waits for the success animation. HasRe makes sure
            // _SuccessUI starts only once per stay in the area, because the out-of-area branch
            // clears it.
            if (!real_painting)
            {
                if (!HasRe)
                {
                    HasRe = true;
                    if (wait_for_shot == 0)
                        StartCoroutine("_SuccessUI");
                }
            }
            else
            {//only can shot for 3D UV when clean

                // During real painting the capture is taken at once, with no success delay or
                // sound.
                is_scaning = 0;
                cur_scan_plane.SetActive(false);
                if (cur_scan_plane_frame != null) cur_scan_plane_frame.SetActive(false);
                _shot_for_uv();
            }
        }
        else
        {
            if (SuccessPlane_Image.activeSelf)
            {
                SuccessPlane_Image.SetActive(false);
            }

            // Clearing HasRe lets the next in-area call start _SuccessUI again. It also makes a
            // running _SuccessUI skip its capture after the half-second wait.
            HasRe = false;
            ScanUI.spread_all_buttons();
            StartCoroutine(_spread_buttongs_ani());
            if (!real_painting)
            {
                if (!WrongPlane_Image.activeSelf)
                {
                    WrongPlane_Image.SetActive(true);
                }
                if (cur_scan_plane != null)
                {
                    cur_scan_plane.GetComponent<Renderer>().material = UVMaterials.Tran_Mate;
                    cur_scan_plane.GetComponent<Renderer>().enabled = true;
                    cur_scan_plane.SetActive(true);
                }
                // is_scaning keeps a single _handle_scan_frame coroutine running; it goes back to
                // 0 when the target is found or captured.
                if (is_scaning == 0)
                {
                    is_scaning = 1;
                    StartCoroutine(_handle_scan_frame());
                }
            }
            // The success sound is only turned down, not stopped. The wrong-plane sound starts at
            // full volume unless it is already playing.
            if (UIAudio.audio_scan_true.isPlaying)
            {
                UIAudio.audio_scan_true.volume = 0.1f;
            }
            if (!UIAudio.audio_scan_false.isPlaying)
            {
                UIAudio.audio_scan_false.Play();
                UIAudio.audio_scan_false.volume = 1.0f;
            }
        }
    }

    /// <summary>
    /// Shows the success overlay and sound, waits half a second, then captures only if the target
    /// stayed in the area the whole time. Raising wait_for_shot first stops _scan_area_check from
    /// starting a second capture and starts its timeout count. If the state check at the top fails,
    /// nothing else happens here and wait_for_shot stays raised for that timeout.
    /// </summary>
    IEnumerator _SuccessUI()
    {
        wait_for_shot += 1;
        if (UIAudio.audio_scan_false.isPlaying)
        {
            UIAudio.audio_scan_false.Stop();
        }
        if (!real_painting && cur_game_stat == GameState.IN_SCAN)
        {
            SuccessPlane_Image.SetActive(true);
            if (!UIAudio.audio_scan_true.isPlaying)
            {
                UIAudio.audio_scan_true.Play();
                UIAudio.audio_scan_true.volume = 1.0f;
            }
            is_scaning = 0;
            yield return new WaitForSeconds(0.5f);
            cur_scan_plane.SetActive(false);
            cur_scan_plane_frame.SetActive(false);
            if (bu_msg.gameObject.activeSelf)
            {
                bu_msg.gameObject.SetActive(false);
            }
            // _scan_area_check clears HasRe whenever the target leaves the area, so a true value
            // here means the target was not lost during the wait.
            if (HasRe && cur_game_stat == GameState.IN_SCAN)
            {
                is_shotting = true;
                WrongPlane_Image.SetActive(false);
                SuccessPlane_Image.SetActive(false);
                if (cur_scan_plane != null) cur_scan_plane.SetActive(false);
                if (cur_scan_plane_frame != null) cur_scan_plane_frame.SetActive(false);
                // The overlays were just hidden. Waiting for the end of the frame lets that frame
                // render without them before the area is tested again and _shot_for_uv reads the
                // screen.
                yield return new WaitForEndOfFrame();
                if (_is_scan_in_area())
                {
                    if (act_obj_cur == ActObj.NONE)
                    {
                        game_init();
                    }
                    else
                    {
                        // Only unpainted objects are captured. A painted object, a lost target or
                        // a NONE object all fall back to game_init.
                        if (!obj_paint_flags[(int)act_obj_cur])
                        {
                            _shot_for_uv();
                        }
                        else
                        {//hander by anim auto, so tap to enable
                            game_init();
                        }
                    }
                }
                else
                {
                    game_init();
                }
            }
            else
            {
                game_init();
            }
        }
    }

     /// <summary>
     /// Returns scan feedback to neutral: clears HasRe so the success path can run again, hides the
     /// overlays and scan planes, and stops both scan sounds.
     /// </summary>
     void _scan_check_reset()
    {
        HasRe = false;
        WrongPlane_Image.SetActive(false);
        if (cur_scan_plane != null) cur_scan_plane.SetActive(false);
        if (cur_scan_plane_frame != null) cur_scan_plane_frame.SetActive(false);
        SuccessPlane_Image.SetActive(false);
        if (UIAudio.audio_scan_true.isPlaying)
        {
            UIAudio.audio_scan_true.Stop();
        }
        if (UIAudio.audio_scan_false.isPlaying)
        {
            UIAudio.audio_scan_false.Stop();
        }
    }
    /// <summary>
    /// Hides every piece of the current object while scanning: the fixed parts, both food lists and
    /// its scan_obj, and gives each uv part the only_mesh material. Null entries are skipped, and
    /// nothing happens for NONE or A_MAX.
    /// </summary>
    void _mesh_obj()
    {
        if (act_obj_cur != ActObj.NONE && act_obj_cur != ActObj.A_MAX)
        {
            if (ar_objs[(int)act_obj_cur].s_fix_parts.Count > 0)
            {
                foreach (GameObject part_obj in ar_objs[(int)act_obj_cur].s_fix_parts)
                {
                    if (part_obj != null)
                        part_obj.SetActive(false);
                }
            }
            if (ar_objs[(int)act_obj_cur].scan_foods.Count > 0)
            {
                foreach (GameObject scan_food in ar_objs[(int)act_obj_cur].scan_foods)
                {
                    if (scan_food != null)
                    {

                        scan_food.SetActive(false);
                    }
                }
            }
            if (ar_objs[(int)act_obj_cur].scan_food2.Count > 0)
            {
                foreach (GameObject scan_food in ar_objs[(int)act_obj_cur].scan_food2)
                {
                    if (scan_food != null)
                    {
                        scan_food.SetActive(false);
                    }
                }
            }
            if (ar_objs[(int)act_obj_cur].s_uv_parts.Count > 0)//no UV part obj means no color part
            {
                foreach (GameObject uv_part in ar_objs[(int)act_obj_cur].s_uv_parts)
                {
                    if (uv_part != null && uv_part.GetComponent<Renderer>() != null)
                    {
                        uv_part.GetComponent<Renderer>().material = UVMaterials.only_mesh;
                    }
                }
            }
            ar_objs[(int)act_obj_cur].scan_obj.SetActive(false);
        }
    }
    /// <summary>
    /// Moves either scan_obj or the object's ground to the image target's position, depending on
    /// hide_place. tmp_ar_obj must already be set, as _active_obj does.
    /// </summary>
    void _scan_reborn_obj()
    {
        if (hide_place)
        {
            scan_obj.transform.position = tmp_ar_obj.image_target.transform.position;
        }
        else
        {

            tmp_ar_obj.obj_groud.transform.position = tmp_ar_obj.image_target.transform.position;
        }
    }
    /// <summary>
    /// Unloads the animator of each non-null object. It then frees the monkey tree's controller
    /// asset and clears the reference so the unloaded asset is not used again.
    /// </summary>
    void _deactive_all_obj()
    {
        foreach (AR_OBJ ar_obj in ar_objs)
        {
            if (ar_obj != null)
                ar_obj.unload_animator();
        }
        if (monkey_tree.GetComponent<Animator>() != null && monkey_tree.GetComponent<Animator>().runtimeAnimatorController != null)
        {
            Resources.UnloadAsset(monkey_tree.GetComponent<Animator>().runtimeAnimatorController);
            monkey_tree.GetComponent<Animator>().runtimeAnimatorController = null;

        }
    }
    /// <summary>
    /// Shows the current object for painting and lays out its transforms. objs_home goes back to
    /// the origin with rotate_orig and unit scale, scan_obj and the anchor move under the ground's
    /// parent, and scales are built from the object's rates. Example: obj_scal_rate 2 and
    /// obj_base_out_place 0.5 give the anchor scale (2,2,2) and scan_obj a local scale of (1,1,1).
    /// Food objects are hidden; uv and fixed parts are turned on.
    /// </summary>
    void _active_obj()
    {

        if (act_obj_cur != ActObj.NONE && act_obj_cur != ActObj.A_MAX)
        {
            tmp_ar_obj = ar_objs[(int)act_obj_cur];
            tmp_ar_obj.scan_obj.SetActive(true);
            if (tmp_ar_obj.s_uv_parts.Count > 0)
            {
                foreach (GameObject uv_part in tmp_ar_obj.s_uv_parts)
                {
                    uv_part.SetActive(true);
                }
            }
            if (tmp_ar_obj.s_fix_parts.Count > 0)
            {
                foreach (GameObject part_obj in tmp_ar_obj.s_fix_parts)
                {
                    part_obj.SetActive(true);
                }
            }
            if (tmp_ar_obj.scan_foods.Count > 0)
            {
                foreach (GameObject scan_food in tmp_ar_obj.scan_foods)
                {
                    scan_food.SetActive(false);
                }
            }
            if (tmp_ar_obj.scan_food2.Count > 0)
            {
                foreach (GameObject scan_food in tmp_ar_obj.scan_food2)
                {
                    scan_food.SetActive(false);
                }
            }
            objs_home.transform.position = new Vector3(0, 0, 0);
            objs_home.transform.localRotation = rotate_orig;
            objs_home.transform.localScale = new Vector3(1, 1, 1);
            // Reparenting comes before the scales and positions are set, so the localScale values
            // below are relative to the ground's parent.
            scan_obj.transform.SetParent(tmp_ar_obj.obj_groud.transform.parent);
            tmp_ar_obj.obj_anch.transform.SetParent(tmp_ar_obj.obj_groud.transform.parent);
            tmp_ar_obj.obj_anch.transform.localScale = new Vector3(1, 1, 1) * tmp_ar_obj.obj_scal_rate;
            tmp_ar_obj.obj_groud.transform.localScale = new Vector3(1, 1, 1) * tmp_ar_obj.groud_scal_rate;
tmp_ar_obj.obj_anch.position = new Vector3(0, 0, 0);
            tmp_ar_obj.scan_obj.transform.localScale = tmp_ar_obj.obj_anch.localScale * tmp_ar_obj.obj_base_out_place;
            tmp_ar_obj.scan_obj.transform.localRotation = Quaternion.Euler(0, tmp_ar_obj.obj_rotate_y, 0);
            tmp_ar_obj.scan_obj.transform.position = tmp_ar_obj.obj_anch.position;
            tmp_ar_obj.load_animator();
            // The controller comes from scan_obj's own Animator or, failing that, the first one
            // found in its children. If neither exists, the tree keeps its current controller.
            if (act_obj_cur == ActObj.A_HOUZI)
            {
                Animator monkey_ani = monkey_tree.GetComponent<Animator>();
                ////set tree's active property
                ////tree's anim is combined in monkey anim raw,
                ////so set active false make tree not play
                ////we must set monkey tree anim to here ,at runtime obj
                ////or is will lost animation settings
                if (monkey_ani != null)
                {
                    Animator cur_ani = scan_obj.GetComponent<Animator>();
                    if (cur_ani == null)
                    {
                        cur_ani = scan_obj.GetComponentInChildren<Animator>();
                    }
                    if (cur_ani != null)
                    {
                        monkey_ani.runtimeAnimatorController = cur_ani.runtimeAnimatorController;
                    }
                }
            }
            _obj_play_idle();
        }
    }

    /// <summary>
    /// Loads each clip path, in order, into piano_clip_list. A non-empty list counts as loaded, so
    /// repeat calls do nothing until _piano_unload clears it.
    /// </summary>
    void _piano_load()
    {
        if (piano_clip_list.Count > 0) return;
        for (int i = 0; i < piano_clip_path.Length; i++)
        {
            piano_clip_list.Add(Resources.Load<AudioClip>(piano_clip_path[i]));
        }
    }
    /// <summary>
    /// Unloads every loaded clip and empties the list so the next _piano_load loads them again. An
    /// empty list means there is nothing to do.
    /// </summary>
    void _piano_unload()
    {
        if (piano_clip_list.Count == 0) return;
        foreach (AudioClip clip in piano_clip_list)
        {
            Resources.UnloadAsset(clip);
        }
        piano_clip_list.Clear();
    }
    /// <summary>
    /// Starts the current object's first show: loads the name and reading clips, sets up animation
    /// control, starts a per-object intro animation or sound, and picks the ani_random index. Three
    /// switches run one after another, and an object may fall in several or none. For example,
    /// A_LION starts clip 0 in the first switch and ends with ani_random 1 from the third.
    /// </summary>
    void _obj_first_show()
    {
        Animator cur_ani = scan_obj.GetComponent<Animator>();
        if (cur_ani == null)
        {
            cur_ani = scan_obj.GetComponentInChildren<Animator>();
        }
        _name_clip_load();
        _read_clip_load();
        _init_ani_ctl();

        switch (act_obj_cur)//anim is show when scan
        {
            case ActObj.A_BANMA:
            case ActObj.A_CHANGJINLU:
            case ActObj.A_DAXIANG:
            case ActObj.A_HEMA:
            case ActObj.A_LANG:
            case ActObj.A_LAOHU:
            case ActObj.A_XIONG:
            case ActObj.A_TEACHER:
            case ActObj.A_SOLDIER:
            case ActObj.A_CHUSHI:
                // The same clip index goes to the object and to both place animators. playing_time
                // 2 and the running button material mark the show as playing.
                ar_objs[(int)act_obj_cur].scan_try_play_start(0);
                ani_in_place.set_play(0, false);
                ani_out_place.set_play(0, false);
                IsShowing = true;
                playing_time = 2f;
                ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
                break;
            case ActObj.A_LION://anim clip
                ar_objs[(int)act_obj_cur].scan_try_play_start(0);
                ani_in_place.set_play(0, false);
                ani_out_place.set_play(0, false);
                IsShowing = true;
                lion_eated = false;
                playing_time = 2f;
                ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
                break;
            case ActObj.A_WUDJ://use external shader, use rotate to show anim
                ar_objs[(int)act_obj_cur].scan_try_play_start(3);
                ani_in_place.set_play(3, false);
                ani_out_place.set_play(3, false);
                IsShowing = true;
                playing_time = 2f;
                obj_rotate = Quaternion.Euler(0, 90, 0);
                ani_in_place.set_play(3, false);
                ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
                break;
            case ActObj.A_JINGCH://anims switch
                ar_objs[(int)act_obj_cur].scan_try_play_start(2);
                ani_in_place.set_play(2, false);
                ani_out_place.set_play(2, false);
                IsShowing = true;
                playing_time = 2f;
                obj_rotate = Quaternion.Euler(0, 0, 0);
                ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
                break;
            case ActObj.A_YINYJ://have visual anim , random
                {
                    ar_objs[(int)act_obj_cur].scan_obj.transform.localRotation = Quaternion.Euler(0, -100, 0);
                    // With int bounds Range excludes the maximum, so random is 0, 1 or 2. The clip
                    // index wraps with %; for example, with two loaded clips, random 2 uses clip
                    // 0.
                    int random = UnityEngine.Random.Range(0, 3);
                    _set_piano_tempo(random);
                    _piano_load();
                    tmp_ar_obj.play_audios[random].clip = piano_clip_list[random % (piano_clip_list.Count)];
                    ar_objs[(int)act_obj_cur].scan_try_play_start(random);
                    ani_in_place.set_play(random, false);
                    ani_out_place.set_play(random, false);
                    ani_random = random;
                    IsShowing = true;
                    playing_time = 2f;
                    obj_rotate = Quaternion.Euler(0, 0, 0);
                    ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
                    break;
                }
            // Monkey and ostrich start their eat group rather than a single clip, and is_eating
            // records that state.
            case ActObj.A_HOUZI://eat anim group
            case ActObj.A_TUONIAO:
                ar_objs[(int)act_obj_cur].scan_eat_food_start(1);
                ani_in_place.set_eat(0, false);
                ani_out_place.set_eat(0, false);
                is_eating = true;
                IsShowing = true;
                playing_time = 2f;
                ScanUI.bu_play.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_ani_running;
                break;
            case ActObj.A_YISH:
            case ActObj.A_NONGM:
            case ActObj.A_KUAID:
            case ActObj.A_HUAJ:
            case ActObj.A_BALLOON:
            case ActObj.A_HELICOPTER:
            case ActObj.A_PLANE:
            // These objects get no intro animation here, only their name sound.
            play_names_sound();
                break;
        }

        // Vehicles also play a one-shot sound from show_AuClips, chosen by a fixed index per
        // vehicle; objects not listed here play nothing.
        switch (act_obj_cur)//checked two side, by first_do_once
        {
            case ActObj.A_BICYCLE:
                show_audio.PlayOneShot(show_AuClips[1]);
                break;
            case ActObj.A_BUS:
                show_audio.PlayOneShot(show_AuClips[2]);
                break;
            case ActObj.A_CAR:
                show_audio.PlayOneShot(show_AuClips[3]);
                break;
            case ActObj.A_EXCAVATOR:
                show_audio.PlayOneShot(show_AuClips[4]);
                break;
            case ActObj.A_SHIP:
                show_audio.PlayOneShot(show_AuClips[7]);
                break;
            case ActObj.A_TRAIN:
                show_audio.PlayOneShot(show_AuClips[8]);
                break;
            case ActObj.A_TRUCK:
                show_audio.PlayOneShot(show_AuClips[9]);
                break;
        }

        // ani_random is overwritten for the listed objects. A_YINYJ is not listed, so it keeps the
        // random index chosen above.
        switch (act_obj_cur)
        {
            case ActObj.A_HOUZI:
            case ActObj.A_TUONIAO:
            case ActObj.A_TEACHER:
            case ActObj.A_SOLDIER:
            case ActObj.A_CHUSHI:
                ani_random = 0;
                break;
            case ActObj.A_BANMA:
            case ActObj.A_CHANGJINLU:
            case ActObj.A_DAXIANG:
            case ActObj.A_LAOHU:
            case ActObj.A_HEMA:
            case ActObj.A_LANG:
            case ActObj.A_XIONG:
            case ActObj.A_LION:
                ani_random = 1;
                break;
            case ActObj.A_JINGCH:
                ani_random = 2;
                break;
            case ActObj.A_WUDJ:
                ani_random = 3;
                break;
        }
        first_show_done = true;
        ready_play_time = 1.01f;
        if (helps_stat != 10)//10 is gif help
        {
            StartCoroutine(_handle_helps());
        }
    }
    /// <summary>
    /// Finishes a capture: shows the object, marks it painted and clears both wait counters, which
    /// ends the capture timeout in _scan_area_check. Outside PC debug, the object's enum value is
    /// saved in PlayerPrefs under video_title_sav. Scan planes are disabled and deactivated, and
    /// is_shotting gives way to is_shotted. The DIY texture loads only when the object has one,
    /// registration is done and ssdk_ready is set.
    /// </summary>
    void _shoted_to_painted()
    {
        _active_obj();
        // _active_obj has set tmp_ar_obj, which later steps rely on; for NONE or A_MAX it leaves
        // tmp_ar_obj unchanged.
        obj_paint_flags[(int)act_obj_cur] = true;
        wait_for_shot = 0;
        wait_for_paint = 0;
        if (!Debug_on_pc)
        {
            PlayerPrefs.SetInt(video_title_sav, (int)act_obj_cur);
        }
        if (UIAudio.audio_scan_true.isPlaying)
        {
            UIAudio.audio_scan_true.volume = 0.1f;
        }
        _init_scan_objs_stat();//default to A_cai
        place_none_land.SetActive(true);
        tmp_ar_obj.scan_plane.SetActive(false);
        tmp_ar_obj.scan_plane_frame.SetActive(false);
        is_shotting = false;
        is_shotted = true;
        cur_scan_plane.GetComponent<Renderer>().enabled = false;
        cur_scan_plane.SetActive(false);
        cur_scan_plane_frame.GetComponent<Renderer>().enabled = false;
        cur_scan_plane_frame.SetActive(false);
        is_scaning = 0;
        if (obj_has_diy[(int)act_obj_cur]>0 && RegDone && ssdk_ready)
        {
            _load_diy_tex();
        }
        ScanUI.spread_all_buttons();
        StartCoroutine(_spread_buttongs_ani());
        _paint_right_person();
        Messenger.Broadcast(ARPaintEvent.MIC_VOC_CAN);
        
    }
     /// <summary>
     /// Captures the current screen as the paint source for the object's colour parts. It clears
     /// is_shotting and leaves outside IN_SCAN, and resets if scan_obj is gone. Otherwise it hides
     /// effects and the model so they are not in the pixels read below, works out the shot-plane
     /// corners, reads the screen, hands everything to the materials and starts _fresh_uv.
     /// </summary>
     void _shot_for_uv()
    {
        if (cur_game_stat != GameState.IN_SCAN)
        {
            is_shotting = false;
            return;
        }//sometime quit shot is bad for all
        if (scan_obj == null)
        {
            game_init();
            return;
        }
        _hide_fx();
        scan_obj.SetActive(false);//must hide meshes first ```at reset
 
        // Half extents come from the mesh bounds in x and z, scaled by the image target's x scale
        // times the shot plane's x scale; the same factor is used for both axes. Example: bounds
        // 10 by 6 with target scale 0.2 and plane scale 1 give PlaneWH (1, 0.6), so the corners
        // lie 1 left or right and 0.6 forward or back of the plane's parent. Corners are offset
        // along world x and z only, with no rotation applied.
        obj_scale_x = cur_image_target.transform.localScale.x * cur_shot_plane.transform.localScale.x;
        PlaneWH = new Vector2(cur_shot_plane.GetComponent<MeshFilter>().mesh.bounds.size.x, cur_shot_plane.GetComponent<MeshFilter>().mesh.bounds.size.z) * obj_scale_x * 0.5f;
        TopLeft_Pl_W = cur_shot_plane.transform.parent.position + new Vector3(-PlaneWH.x, 0, PlaneWH.y);
        BottomLeft_Pl_W = cur_shot_plane.transform.parent.position + new Vector3(-PlaneWH.x, 0, -PlaneWH.y);
        TopRight_Pl_W = cur_shot_plane.transform.parent.position + new Vector3(PlaneWH.x, 0, PlaneWH.y);
        BottomRight_Pl_W = cur_shot_plane.transform.parent.position + new Vector3(PlaneWH.x, 0, -PlaneWH.y);

        // Projection times world-to-camera gives the AR camera's view-projection matrix at capture
        // time. GetGPUProjectionMatrix adjusts the projection to the graphics API's conventions,
        // and false means it is not set up for rendering into a texture.
        Matrix4x4 V = GL.GetGPUProjectionMatrix(ARCam.projectionMatrix, false) * ARCam.worldToCameraMatrix; //V matrix
 
        //capture screen out, for reuse for UV material
        if (TextureShot == null)
        {
            // The texture is created once at screen size and reused for later shots.
            TextureShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        }
        // ReadPixels copies the active render target into the texture, and Apply uploads it so the
        // materials sample the captured frame.
        TextureShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        TextureShot.Apply();

        if (ar_objs[(int)act_obj_cur].s_uv_parts.Count > 0)//no UV part obj means no color part
        {
            foreach (GameObject uv_part in ar_objs[(int)act_obj_cur].s_uv_parts)//true also is for eating anim
            {
                // Reading renderer.material gives this renderer its own material instance, so the
                // corners, matrix and texture set here affect only this part.
                Renderer renderer = uv_part.GetComponent<Renderer>();
                renderer.material.SetVector("_Uvpoint1",
                    new Vector4(TopLeft_Pl_W.x, TopLeft_Pl_W.y, TopLeft_Pl_W.z, 1));
                renderer.material.SetVector("_Uvpoint2",
                    new Vector4(BottomLeft_Pl_W.x, BottomLeft_Pl_W.y, BottomLeft_Pl_W.z, 1));
                renderer.material.SetVector("_Uvpoint3",
                    new Vector4(TopRight_Pl_W.x, TopRight_Pl_W.y, TopRight_Pl_W.z, 1));
                renderer.material.SetVector("_Uvpoint4",
                    new Vector4(BottomRight_Pl_W.x, BottomRight_Pl_W.y, BottomRight_Pl_W.z, 1));
                renderer.material.SetMatrix("_VP", V);
                renderer.material.mainTexture = TextureShot;
            }
        }
        if (uv_plane != null)
        {
            uv_plane.SetActive(true);
            uv_plane.transform.localScale = new Vector3(1, 1, 1);
            uv_plane.GetComponent<Renderer>().material.SetVector("_Uvpoint1",
                    new Vector4(TopLeft_Pl_W.x, TopLeft_Pl_W.y, TopLeft_Pl_W.z, 1));
            uv_plane.GetComponent<Renderer>().material.SetVector("_Uvpoint2",
                new Vector4(BottomLeft_Pl_W.x, BottomLeft_Pl_W.y, BottomLeft_Pl_W.z, 1));
            uv_plane.GetComponent<Renderer>().material.SetVector("_Uvpoint3",
                new Vector4(TopRight_Pl_W.x, TopRight_Pl_W.y, TopRight_Pl_W.z, 1));
            uv_plane.GetComponent<Renderer>().material.SetVector("_Uvpoint4",
                new Vector4(BottomRight_Pl_W.x, BottomRight_Pl_W.y, BottomRight_Pl_W.z, 1));
            uv_plane.GetComponent<Renderer>().material.SetMatrix("_VP", V);
            uv_plane.GetComponent<Renderer>().material.mainTexture = TextureShot;
            // uv_stat makes the uv-camera layout run once. cal_location_in_uv_cam overwrites
            // PlaneWH and the four corner fields, which is why it runs only after both material
            // blocks have read them.
            if (uv_stat == 0)
            {
                cal_location_in_uv_cam();
                uv_stat = 1;
            }
        }
        SkinnedMeshRenderer[] meshrenders = scan_obj.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        foreach (SkinnedMeshRenderer rend in meshrenders)
        {
            rend.quality = SkinQuality.Bone4;//because render has setting to low, force to bone4
        }
        _handle_fix_renders();
        tmp_ar_obj.shot_plane.SetActive(false);
        // _fresh_uv starts last, after every material holds the capture.
        StartCoroutine(_fresh_uv());
    }
     void _handle_fix_renders()
    {
        ar_objs[(int)act_obj_cur].handle_scan_fix_tex();
    }

    private void OnGUI()
    {
    }
    /// <summary>
    /// Finds where uv_plane appears on uv_camera's screen. Its corners are projected, width and
    /// height are the absolute pixel spans, and the zero point takes the smaller x and the smaller
    /// y. Example: screen corners TL (100,300), TR (400,300), BL (100,50) and BR (400,50) give
    /// width 300, height 250 and zero (100,50). The int casts drop fractions.
    /// </summary>
    void cal_location_in_uv_cam()
    {
        // Scale is forced to 1 first, so obj_scale_x and obj_scale_y read back as 1 and the
        // extents are simply the mesh bounds halved.
        uv_plane.transform.localScale = new Vector3(1, 1, 1);
        obj_scale_x = uv_plane.transform.localScale.x;
        obj_scale_y = uv_plane.transform.localScale.z;
        PlaneWH = new Vector2(uv_plane.GetComponent<MeshFilter>().mesh.bounds.size.x * obj_scale_x, uv_plane.GetComponent<MeshFilter>().mesh.bounds.size.z * obj_scale_y) * 0.5f;
        TopLeft_Pl_W = uv_plane.transform.position + new Vector3(-PlaneWH.x, 0, PlaneWH.y);
        BottomLeft_Pl_W = uv_plane.transform.position + new Vector3(-PlaneWH.x, 0, -PlaneWH.y);
        TopRight_Pl_W = uv_plane.transform.position + new Vector3(PlaneWH.x, 0, PlaneWH.y);
        BottomRight_Pl_W = uv_plane.transform.position + new Vector3(PlaneWH.x, 0, -PlaneWH.y);
        TopLeft_Pl_Sc = uv_camera.WorldToScreenPoint(TopLeft_Pl_W);
        BottomLeft_Pl_Sc = uv_camera.WorldToScreenPoint(BottomLeft_Pl_W);
        TopRight_Pl_Sc = uv_camera.WorldToScreenPoint(TopRight_Pl_W);
        BottomRight_Pl_Sc = uv_camera.WorldToScreenPoint(BottomRight_Pl_W);
        plane_w_in_uv_cam = (int)(TopRight_Pl_Sc.x - TopLeft_Pl_Sc.x);
        plane_h_in_uv_cam = (int)(TopLeft_Pl_Sc.y - BottomLeft_Pl_Sc.y);
        plane_w_in_uv_cam = plane_w_in_uv_cam < 0 ? plane_w_in_uv_cam * -1 : plane_w_in_uv_cam;
        plane_h_in_uv_cam = plane_h_in_uv_cam < 0 ? plane_h_in_uv_cam * -1 : plane_h_in_uv_cam;
        zero_x_in_uv_cam = BottomLeft_Pl_Sc.x < BottomRight_Pl_Sc.x ? (int)BottomLeft_Pl_Sc.x : (int)BottomRight_Pl_Sc.x;
        zero_y_in_uv_cam = BottomLeft_Pl_Sc.y < TopLeft_Pl_Sc.y ? (int)BottomLeft_Pl_Sc.y : (int)TopLeft_Pl_Sc.y;

    }
    /// <summary>
    /// Writes the texture as a JPG to save_path, removing any existing file first. EncodeToJPG
    /// needs a readable texture.
    /// </summary>
    void _save_tex_file(Texture2D tex, string save_path)
    {
        byte[] bytes = tex.EncodeToJPG();
        if (File.Exists(save_path))
        {

            File.Delete(save_path);
        }
        File.WriteAllBytes(save_path, bytes);
    }
    /// <summary>
    /// ShareSDK user-info callback: logs the JSON-encoded result on success, the error code and
    /// message on failure, or a cancel note. Nothing is stored.
    /// </summary>
    void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            Debug.Log("artrace: get user info result :" + MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            Debug.Log("artrace: fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.Log("artrace: cancel !");
        }
    }
    /// <summary>
    /// Authorisation callback: on success it asks ShareSDK for the Sina Weibo user info. Failure
    /// and cancel are only logged.
    /// </summary>
    void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            Debug.Log("artrace: authorize success !");
            ssdk.GetUserInfo(PlatformType.SinaWeibo);
        }
        else if (state == ResponseState.Fail)
        {
            Debug.Log("artrace:fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            Debug.Log("artrace:cancel !");
        }
    }
    public void ssdk_auth_wechat()
    {
    }
}
