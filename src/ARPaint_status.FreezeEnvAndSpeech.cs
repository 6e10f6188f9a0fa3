/*
 * Freezes the tracked AR object into a fixed view in front of freeze_cam, switches its surrounding
 * environment ground on and off, and plays per-object name and reading clips in the selected
 * language. Freezing stores the current object's ActObj value in freeze_stat and act_obj_freeze,
 * stops any running hunt, drink, eat or show action, and moves scan_obj to a set screen point.
 * Unfreezing lowers the camera and updates the scan state again. The environment toggle detaches
 * scan_obj and obj_anch from obj_groud, places and scales them for the tracked or frozen case,
 * then reparents them so the ground carries them. Clips are loaded lazily from Resources using the
 * object's two-digit number, and must be unloaded before another object's clips can load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Vuforia;

public partial class ARPaint_status : MonoBehaviour
{
    /// <summary>
    /// Runs when a new image target appears and waits 0.1 s before reading any flags. If an object
    /// is frozen, its scan flag is visible and it is painted, the freeze is dropped, running
    /// actions end while the environment is shown, and _scan_reborn_obj rebuilds the object. In
    /// every other case only the freeze and target_changing are cleared, and then the scan status
    /// is recomputed.
    /// </summary>
    private IEnumerator _async_handle_new_target()
    {
        yield return new WaitForSeconds(0.1f);

        // freeze_stat holds the frozen object's ActObj value (see _try_freeze_all), so it also
        // serves as an index into ar_objs and obj_paint_flags. INIT is tested first, so no index
        // is taken while nothing is frozen.
        if (freeze_stat != FreezeState.INIT && ar_objs[(int)freeze_stat].scan_flag.activeSelf && obj_paint_flags[(int)freeze_stat])
        {
            // _unfreee_all has set freeze_stat back to INIT by this point, so the scan_hunt_end
            // call below receives false as its second argument.
            _unfreee_all();
            if (!hide_place)
            {
                if (tmp_ar_obj.has_prey)
                {
                    // A hunt counts as running if tracing has left INIT, a pre-hunt is pending or
                    // hunting_stat is non-zero. All three are reset together, the prey is hidden
                    // and the play button gets its stopped material.
                    if (tracing != TraceState.INIT || pre_hunting || hunting_stat != 0)
                    {
                        if (tmp_prey != null)
                        {
                            tmp_prey.SetActive(false);
                        }
                        tmp_ar_obj.scan_hunt_end(hide_place, freeze_stat != FreezeState.INIT);
                        tracing = TraceState.INIT;
                        hunting_stat = 0;
                        pre_hunting = false;
                        ScanUI.bu_play.GetComponent<Image>().material = UIMaterial.mat_ani_stop;
                    }
                }
                // isOver false means an object action is still under way. It is marked over, the
                // touch hint animations are hidden, and the listed vehicle-like objects get their
                // stored obj_rotate back before going idle.
                if (!isOver)
                {
                    _stop_obj_sound();
                    isOver = true;
                    foreach (GameObject go_t in ScanPlace.touch_ani)
                    {
                        go_t.SetActive(false);
                    }
                    switch (act_obj_cur)
                    {
                        case ActObj.A_YISH:
                        case ActObj.A_NONGM:
                        case ActObj.A_WUDJ:
                        case ActObj.A_YINYJ:
                        case ActObj.A_KUAID:
                        case ActObj.A_JINGCH:
                        case ActObj.A_HUAJ:
                        case ActObj.A_BUS:
                        case ActObj.A_CAR:
                            scan_obj.transform.localRotation = obj_rotate;
                            break;
                    }
                    try_play_obj_idle();
                }

                // A non-zero going_drink means a drink action is active. It is stopped, the
                // rotation and the accumulated obj_rotate_sum are zeroed, and the show flag is
                // cleared.
                if (going_drink != 0)
                {
                    if (tmp_ar_obj.audio_drink != null)
                    {
                        tmp_ar_obj.audio_drink.Stop();
                    }
                    going_drink = 0;
                    ar_objs[(int)act_obj_cur].scan_try_play_stop();
                    _obj_play_idle();
                    scan_obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    obj_rotate_sum = 0.0f;
                    IsShowing = false;
                    ScanUI.bu_play.GetComponent<Image>().material = UIMaterial.mat_ani_stop;
                }

                if (IsShowing && is_eating)                //处理停止吃东西的动画
                {
                    ar_objs[(int)act_obj_cur].scan_eat_food_end();
                    is_eating = false;
                    IsShowing = false;
                    ScanUI.bu_play.GetComponent<Image>().material = UIMaterial.mat_ani_stop;
                }
            }
            // _scan_reborn_obj runs whenever this branch is taken, even while the environment is
            // hidden.
            _scan_reborn_obj();
        }
        else
        {
            target_changing = false;
            _unfreee_all();
            update_scan_game_status();
        }
    }

    /// <summary>
    /// Freezes only when nothing is frozen yet and the current object is painted with its scan flag
    /// active. tmp_int is a shared scratch field used here as the yes/no result. Casting
    /// act_obj_cur to FreezeState stores the object number itself, which later code uses as an
    /// index.
    /// </summary>
    private void _try_freeze_all()
    {
        tmp_int = 0;
        for (int i = 1; i < (int)ActObj.A_MAX; i++)
        {
            if(obj_paint_flags[(int)act_obj_cur] && ar_objs[(int)act_obj_cur].scan_flag.activeSelf)
            {
                tmp_int = 1;
            }
        }
        if (tmp_int == 1 && freeze_stat == FreezeState.INIT)
        {
            freeze_stat = (FreezeState)act_obj_cur;
            _freeze_all();
        }
    }

    /// <summary>
    /// The lock sound plays even when _try_freeze_all declines to freeze.
    /// </summary>
    private void freeze_it()
    {
        _try_freeze_all();
        UIAudio.audio_lock.Play();
    }

    /// <summary>
    /// Sets up the frozen view: freeze_cam is switched on, running actions are stopped, and
    /// scan_obj is moved to a fixed point in front of that camera. Callers set freeze_stat first.
    /// While freeze_stat is still INIT, only the camera, the button flag, the anchor reset and the
    /// help handling run.
    /// </summary>
    private void _freeze_all()
    {
        act_obj_freeze = act_obj_cur;
        freeze_cam.gameObject.SetActive(true);
        freeze_cam.depth = 3.0f;            // 激活中，顶层摄像机map to screen
        is_freeze_bu = true;
        objs_home.transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
        if (real_painting)
        {
            real_paint();
        }

        if (freeze_stat != FreezeState.INIT)
        {
            Vector3 cam_pos;
            if (!hide_place)
            {
                // Here a hunt is ended only in the scan game state, whereas the new-target path
                // ends it in any state.
                if (cur_game_stat == GameState.IN_SCAN && tmp_ar_obj.has_prey)
                {
                    if (tracing != TraceState.INIT || pre_hunting || hunting_stat != 0)
                    {
                        if (tmp_prey != null)
                        {
                            tmp_prey.SetActive(false);
                        }
                        tmp_ar_obj.scan_hunt_end(hide_place, freeze_stat != FreezeState.INIT);
                        tracing = TraceState.INIT;
                        hunting_stat = 0;
                        pre_hunting = false;
                        ScanUI.bu_play.GetComponent<Image>().material = UIMaterial.mat_ani_stop;
                    }
                }
        
                if (!isOver)
                {
                    _stop_obj_sound();
                    isOver = true;
                    foreach (GameObject go_t in ScanPlace.touch_ani)
                    {
                        go_t.SetActive(false);
                    }
                    switch (act_obj_cur)
                    {
                        case ActObj.A_YISH:
                        case ActObj.A_NONGM:
                        case ActObj.A_WUDJ:
                        case ActObj.A_YINYJ:
                        case ActObj.A_KUAID:
                        case ActObj.A_JINGCH:
                        case ActObj.A_HUAJ:
                        case ActObj.A_BUS:
                        case ActObj.A_CAR:
                            // In the works screen the object turns to its default obj_rotate_y and
                            // the drag rotation sum is cleared. Elsewhere the saved obj_rotate is
                            // restored.
                            if (cur_game_stat == GameState.IN_WORKS)
                            {
                                scan_obj.transform.localRotation = Quaternion.Euler(0, tmp_ar_obj.obj_rotate_y, 0);
                                obj_rotate_sum = 0.0f;
                            }
                            else
                            {
                                scan_obj.transform.localRotation = obj_rotate;
                            }
                            break;
                    }
                    try_play_obj_idle();
                }

                if (going_drink != 0)
                {
                    if (tmp_ar_obj.audio_drink != null)
                    {
                        tmp_ar_obj.audio_drink.Stop();
                    }
                    going_drink = 0;
                    ar_objs[(int)act_obj_cur].scan_try_play_stop();
                    scan_obj.transform.localRotation = Quaternion.Euler(0, 0, 0);        // 扫描对象转回正 表示
                    obj_rotate_sum = 0.0f;
                    IsShowing = false;
                    ScanUI.bu_play.GetComponent<Image>().material = UIMaterial.mat_ani_stop;
                    // If the second monkey model is showing when a drink stops, it is swapped back
                    // for scan_obj, which is then turned 20 degrees about y.
                    if (act_obj_cur == ActObj.A_HOUZI && monkey2.activeSelf) {
                        monkey2.SetActive(false);
                        scan_obj.SetActive(true);
                        scan_obj.transform.localRotation = Quaternion.Euler(0, 20, 0);
                    }

                }

                // A show that is not eating simply returns to idle.
                if (IsShowing)
                {
                    if (is_eating)                //处理停止吃东西的动画
                    {
                        ar_objs[(int)act_obj_cur].scan_eat_food_end();
                        is_eating = false;
                        IsShowing = false;
                        ScanUI.bu_play.GetComponent<Image>().material = UIMaterial.mat_ani_stop;
                    }
                    else
                    {
                        try_play_obj_idle();
                        IsShowing = false;
                        ScanUI.bu_play.GetComponent<Image>().material = UIMaterial.mat_ani_stop;
                    }
                }

                // This is the screen-centre point at the depth that world point (0,0,5) has for
                // freeze_cam. For example, a 1080x1920 screen gives x=540 and y=960, so
                // ScreenToWorldPoint puts the object on the camera's centre line at that depth.
                cam_pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, freeze_cam.WorldToScreenPoint(new Vector3(0.0f, 0.0f, 5f)).z);
                // scan_obj and obj_anch are lifted out from under obj_groud before the move, so
                // the ground can be placed at the object without dragging them along. They are
                // reparented afterwards so later ground moves carry both.
                scan_obj.transform.SetParent(tmp_ar_obj.obj_groud.transform.parent);
                tmp_ar_obj.obj_anch.SetParent(tmp_ar_obj.obj_groud.transform.parent);
                scan_obj.transform.position = freeze_cam.ScreenToWorldPoint(cam_pos);
                tmp_ar_obj.obj_groud.transform.position = scan_obj.transform.position;
                // The frozen size is the anchor's scale times obj_freeze_in_place.
                // _obj_position_special then applies per-vehicle offsets relative to the ground.
                scan_obj.transform.localScale = tmp_ar_obj.obj_anch.localScale * tmp_ar_obj.obj_freeze_in_place;
                clear_steps();
                scan_obj.transform.SetParent(tmp_ar_obj.obj_groud.transform);
                tmp_ar_obj.obj_anch.SetParent(tmp_ar_obj.obj_groud.transform);
                _obj_position_special();
            }
            else
            {
                // With the environment hidden the object sits lower, at 35% of screen height (672
                // px on a 1920 px screen). Its y is then snapped to place_none_land's height so it
                // stands on that plane.
                cam_pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.35f, freeze_cam.WorldToScreenPoint(new Vector3(0.0f, 0.0f, 1.0f)).z);     //地平线的深度1.0
                scan_obj.transform.position = freeze_cam.ScreenToWorldPoint(cam_pos);
                scan_obj.transform.position = new Vector3(scan_obj.transform.position.x, place_none_land.transform.position.y, scan_obj.transform.position.z);
                clear_steps();
            }
        }
        // The anchor returns to world origin in every case, frozen or not.
        tmp_ar_obj.obj_anch.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
        Debug.Log("torvemex: freeze_all");

        // On the first freeze only, FREE=1 is saved in PlayerPrefs, the help is marked done, its
        // sprites are released and the helps are stopped.
        if (help_free_done == 0) {
            PlayerPrefs.SetInt("FREE", 1);
            help_free_done = 1;
            _unload_help_sprite(help_free_sprites);
            _stop_helps();
        }

    }

    /// <summary>
    /// Only lowers freeze_cam to depth -3, behind the other cameras. The camera object stays active
    /// and act_obj_freeze keeps its value.
    /// </summary>
    private void _unfreee_all()
    {
        freeze_stat = FreezeState.INIT;
        freeze_cam.depth = -3.0f;           // 未激活，底层摄像机，待激活
        is_freeze_bu = false;
    }

    /// <summary>
    /// Public unfreeze action that does nothing while tracking must pause or when nothing is
    /// frozen. If the frozen object differs from the current one, it returns early when tmp_ar_obj
    /// exists, which skips the status update; otherwise it calls game_init before
    /// update_scan_game_status.
    /// </summary>
    public void unfreeze_it()
    {
        if (_need_pause_track()) {
            return;
        }
        if (freeze_stat == FreezeState.INIT)
        {
            return;
        }
        UIAudio.audio_unlock.Play();
        _unfreee_all();
        if (act_obj_freeze != ActObj.NONE && act_obj_cur != act_obj_freeze)
        {
            if (tmp_ar_obj != null && !_need_pause_track())
            {
                return;
            }
            game_init();
        }
        update_scan_game_status();
    }

    /// <summary>
    /// Reset button. With no current object (NONE or A_MAX) it plays the scan help the first time
    /// and the note sound after that. Otherwise it calls game_init only when the object is painted
    /// and scan_obj is active.
    /// </summary>
    public void bu_scan_reset()
    {
        if (!_can_play()) {
            return;
        }
        if (act_obj_cur == ActObj.NONE || act_obj_cur == ActObj.A_MAX)
        {
            if (help_scan_done == 0) {
                StartCoroutine(_handle_helps_scan_once());
            } else {
                if (UIAudio.audio_note != null && !UIAudio.audio_note.isPlaying)
                {
                    UIAudio.audio_note.Play();
                }
            }
            return;
        }
        if (!obj_paint_flags[(int)act_obj_cur] || !scan_obj.activeSelf)
        {
            return;
        }
        game_init();
    }

    /// <summary>
    /// Environment toggle button. It is refused with the busy sound while any action runs: isOver
    /// false, drinking, eating, showing, hunting or shooting.
    /// </summary>
    public void bu_scan_show_env()
    {
        if (!_can_play()) {
            return;
        }

        if (!isOver || going_drink != 0 || is_eating || IsShowing || hunting_stat != 0 || is_shotting)
        {
            if (UIAudio.audio_busy != null && !UIAudio.audio_busy.isPlaying)
            {
                UIAudio.audio_busy.Play();
            }
            return;
        }

        if (act_obj_cur == ActObj.NONE || act_obj_cur == ActObj.A_MAX)
        {
            if (help_scan_done == 0) {
                StartCoroutine(_handle_helps_scan_once());
            } else {
                if (UIAudio.audio_note != null && !UIAudio.audio_note.isPlaying) {
                    UIAudio.audio_note.Play();
                }
            }
            return;
        }

        // tmp_int becomes 1 when the current object is painted with its scan flag active, or when
        // act_obj_freeze records a frozen object. Only then can the environment be shown;
        // otherwise the branch below always hides it.
        tmp_int = 0;
        for (int i = 1; i < (int)ActObj.A_MAX; i++)
        {
            if(obj_paint_flags[(int)act_obj_cur] && ar_objs[(int)act_obj_cur].scan_flag.activeSelf)
            {
                tmp_int = 1;
            }
        }
        if (act_obj_freeze != ActObj.NONE)
        {
            tmp_int = 1;
        }
        // env_changing stays true until _hide_env_all or the placement step in _async_show_place
        // clears it.
        env_changing = true;
        objs_home.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // hide_place false means the environment is shown, so the toggle hides it. Showing runs as
        // a coroutine because it can wait one second for the particle effect.
        if (tmp_int > 0) //freezing or tracking
        {
            if (!hide_place)
            {
                UIAudio.audio_unlock.Play();
                _hide_env_all();
            }
            else
            {
                UIAudio.audio_lock.Play();
                StartCoroutine(_async_show_place());
            }
        } else {
            _hide_env_all();
        }
    }

    /// <summary>
    /// Applies fixed local offsets and yaw angles to vehicle objects. It relies on scan_obj already
    /// being a child of obj_groud, so the positions are relative to the ground. Objects not listed
    /// keep their current transform.
    /// </summary>
    private void _obj_position_special()
    {
        switch (act_obj_cur)
        {
            case ActObj.A_BALLOON:
                scan_obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                scan_obj.transform.localRotation = Quaternion.Euler(0, 90f, 0);
                break;
            case ActObj.A_BICYCLE:
                scan_obj.transform.localPosition = new Vector3(2.0f, 0.0f, 1f);
                scan_obj.transform.localRotation = Quaternion.Euler(0, 0f, 0);
                break;
            case ActObj.A_BUS:
                scan_obj.transform.localPosition = new Vector3(0.0f, 0.0f, -0.5f);
                scan_obj.transform.localRotation = Quaternion.Euler(0, -40f, 0);
                break;
            case ActObj.A_CAR:
                scan_obj.transform.localPosition = new Vector3(-2.0f, 0.0f, -1f);
                scan_obj.transform.localRotation = Quaternion.Euler(0, 140f, 0);
                break;
            case ActObj.A_EXCAVATOR:
                scan_obj.transform.localPosition = new Vector3(1.32f, 0.0f, 0.0f);
                scan_obj.transform.localRotation = Quaternion.Euler(0, 0f, 0);
                break;
            case ActObj.A_HELICOPTER:
                scan_obj.transform.localPosition = new Vector3(0.5f, 0.0f, 0.0f);
                scan_obj.transform.localRotation = Quaternion.Euler(0, 90f, 0);
                break;
            case ActObj.A_PLANE:
                scan_obj.transform.localPosition = new Vector3(0.6f, 0.0f, -1f);
                scan_obj.transform.localRotation = Quaternion.Euler(0, 65f, 0);
                break;
            case ActObj.A_SHIP:
                scan_obj.transform.localPosition = new Vector3(-2.0f, 0.0f, 0f);
                scan_obj.transform.localRotation = Quaternion.Euler(0, 15f, 0);
                break;
            case ActObj.A_TRAIN:
                scan_obj.transform.localPosition = new Vector3(2.5f, 0.0f, 0.78f);
                scan_obj.transform.localRotation = Quaternion.Euler(0, 168f, 0);
                break;
            case ActObj.A_TRUCK:
                scan_obj.transform.localPosition = new Vector3(-2.0f, 0.0f, -1f);
                scan_obj.transform.localRotation = Quaternion.Euler(0, 150f, 0);
                break;
        }
    }

    /// <summary>
    /// Loads the current object's ground texture into the shared mat_di, assigns it to that
    /// object's ground renderer, and then loads its scenery materials. obj_di and place_objs are
    /// indexed one below the ActObj value, so value 1 uses element 0.
    /// </summary>
    private void _load_di()
    {
        if (act_obj_cur == ActObj.NONE)
        {
            return;
        }
        mat_di.mainTexture = Resources.Load<Texture2D>(obj_groud_path[(int)act_obj_cur]);
        obj_di[(int)act_obj_cur - 1].GetComponent<Renderer>().material = mat_di;

        place_objs[(int)act_obj_cur - 1].load(mat_tree, mat_flower, mat_texture);
    }

    /// <summary>
    /// An empty mat_di texture is taken to mean nothing is loaded, and then the scenery unload is
    /// skipped too. Otherwise every place_objs entry is unloaded, not only the current one, before
    /// unused assets are purged.
    /// </summary>
    private void _unload_di()
    {
        if (mat_di.mainTexture == null)
        {
            return;
        }
        Resources.UnloadAsset(mat_di.mainTexture);
        mat_di.mainTexture = null;

        for (int i = 1; i < (int)ActObj.A_MAX; i++)
        {
            place_objs[i - 1].unload();
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Shows the environment. It can first play one pooled particle burst at the object and wait 1
    /// s, then hides the plain landing plane. If the ground is not active yet, it places and scales
    /// object and ground, loads the ground texture and sounds, and starts the environment effects.
    /// </summary>
    private IEnumerator _async_show_place()
    {
        can_realtime = false;
        ScanUI.bu_env.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_env_on;
        if (fx_on != 0) {
            // ani_num is post-incremented and reset to 0 once its old value exceeds 99. The modulo
            // picks a pooled effect; for example, with 4 effects, ani_num 6 uses index 2.
            if (ani_num++ > 99)  {ani_num = 0;}
            place_ani[ani_num% place_ani.Count].transform.position = scan_obj.transform.position;
            place_ani[ani_num % place_ani.Count].SetActive(true);
            place_ani[ani_num % place_ani.Count].GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(1.0f);
            // After the wait, all pooled effects are stopped and hidden, not only the one that was
            // started.
            foreach (GameObject go in place_ani) {
                go.GetComponent<ParticleSystem>().Stop();
                go.SetActive(false);
            }
        }
        if (place_none_land.activeSelf)
        {
            place_none_land.SetActive(false);
        }
        // Placement and the updates to env_changing, hide_place and ready_play_time happen only
        // when tmp_ar_obj exists and its ground is inactive.
        if (tmp_ar_obj != null && !tmp_ar_obj.obj_groud.activeSelf)
        {
            tmp_ar_obj.obj_groud.transform.localRotation = Quaternion.Euler(0, 0, 0);
            tmp_ar_obj.scan_obj.transform.localRotation = Quaternion.Euler(0, tmp_ar_obj.obj_rotate_y, 0);
            // Tracked case: the anchor and ground are scaled by their rates and placed at the
            // image target, and scan_obj is sized by obj_base_in_place.
            if (freeze_stat == FreezeState.INIT)
            {
                scan_obj.transform.SetParent(tmp_ar_obj.obj_groud.transform.parent);
                tmp_ar_obj.obj_anch.SetParent(tmp_ar_obj.obj_groud.transform.parent);
                tmp_ar_obj.obj_anch.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * tmp_ar_obj.obj_scal_rate;
                tmp_ar_obj.obj_groud.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * tmp_ar_obj.groud_scal_rate;
                scan_obj.transform.position = tmp_ar_obj.image_target.transform.position;
                scan_obj.transform.localScale = tmp_ar_obj.obj_anch.localScale * tmp_ar_obj.obj_base_in_place;
                tmp_ar_obj.obj_groud.transform.position = tmp_ar_obj.image_target.transform.position;
            }
            else
            {
                // Frozen case: z is forced to 5.6 for A_JINGCH and to 5.0 for everything else. The
                // point is then re-projected to the centre of freeze_cam's view at the depth that
                // point has for the camera.
                scan_obj.transform.localScale = tmp_ar_obj.obj_anch.localScale * tmp_ar_obj.obj_freeze_in_place;
                tmp_ar_obj.obj_groud.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * tmp_ar_obj.groud_scal_rate;
                if (act_obj_cur == ActObj.A_JINGCH)
                {
                    scan_obj.transform.position = new Vector3(scan_obj.transform.position.x, scan_obj.transform.position.y, 5.6f);     //深度5.6
                } else {
                    scan_obj.transform.position = new Vector3(scan_obj.transform.position.x, scan_obj.transform.position.y, 5.0f);     //默认深度5.0
                }
                Vector3 cam_pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, freeze_cam.WorldToScreenPoint(scan_obj.transform.position).z);
                scan_obj.transform.position = freeze_cam.ScreenToWorldPoint(cam_pos);
                tmp_ar_obj.obj_groud.transform.position = scan_obj.transform.position;
                if (act_obj_cur == ActObj.A_TRUCK)
                {
                    tmp_ar_obj.obj_groud.transform.localRotation = Quaternion.Euler(0, 120, 0);
                }
            }
            // Reparenting under obj_groud after positioning lets the ground carry the object and
            // its anchor, and lets _obj_position_special use local offsets.
            scan_obj.transform.SetParent(tmp_ar_obj.obj_groud.transform);
            tmp_ar_obj.obj_anch.SetParent(tmp_ar_obj.obj_groud.transform);
            tmp_ar_obj.obj_anch.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
            _load_di();
            tmp_ar_obj.obj_groud.SetActive(true);
            _place_sounds(true);
            _obj_position_special();
            ScanUI.bu_env.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_env_on;
            hide_place = false;
            can_realtime = false;
            clear_steps();
            env_changing = false;
            ready_play_time = 1.01f;
            if (fx_on != 0) {
                envs.start();
                // The effect coroutine is kept in env_runtime so that stop_all_env_fx can stop it
                // when the environment is hidden.
                Coroutine add_env_run = StartCoroutine(_play_env_fx(act_obj_cur));
                env_runtime.Add(add_env_run);
            }
        }
    }

    /// <summary>
    /// Stops every recorded environment effect coroutine, skipping null handles, then empties the
    /// list and silences envs.
    /// </summary>
    private void stop_all_env_fx() {
        foreach (Coroutine run in env_runtime)
        {
            if (run != null)
            {
                StopCoroutine(run);
            }
        }
        env_runtime.Clear();
        envs.quiet();
    }

    /// <summary>
    /// Hides the environment. The button material and hide_place change at once; with no
    /// tmp_ar_obj, the only other change is clearing env_changing. Otherwise scan_obj and obj_anch
    /// leave the ground, the ground is hidden, the plain plane is shown, place sounds and effects
    /// stop, and the object is resized for the tracked or frozen view.
    /// </summary>
    private void _hide_env_all()
    {
        ScanUI.bu_env.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_env_off;
        hide_place = true;
        if (tmp_ar_obj == null)
        {
            env_changing = false;
            return;
        }
        scan_obj.transform.SetParent(tmp_ar_obj.obj_groud.transform.parent);
        tmp_ar_obj.obj_anch.transform.SetParent(tmp_ar_obj.obj_groud.transform.parent);
        tmp_ar_obj.obj_anch.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
        clear_steps();
        tmp_ar_obj.obj_anch.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * tmp_ar_obj.obj_scal_rate;
        if (!place_none_land.activeSelf)
        {
            place_none_land.SetActive(true);
        }
        if (tmp_ar_obj.obj_groud.activeSelf)
        {
            tmp_ar_obj.obj_groud.SetActive(false);
        }
        _place_sounds(false);
        // Tracked: the object uses obj_base_out_place and sits on the anchor, which was just moved
        // to the origin.
        if (freeze_stat == FreezeState.INIT)
        {
            scan_obj.transform.localScale = tmp_ar_obj.obj_anch.localScale * tmp_ar_obj.obj_base_out_place;
            scan_obj.transform.position = tmp_ar_obj.obj_anch.position;
        }
        else
        {
            // Frozen: the object uses obj_freeze_out_place and is set to z=5. It is projected to
            // mid-width at 35% of screen height, and its y is snapped to place_none_land, matching
            // the hidden-environment placement in _freeze_all.
            scan_obj.transform.localScale = tmp_ar_obj.obj_anch.localScale * tmp_ar_obj.obj_freeze_out_place;
            scan_obj.transform.position = new Vector3(tmp_ar_obj.obj_anch.position.x, tmp_ar_obj.obj_anch.position.y, 5.0f);        
            Vector3 cam_pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.35f, freeze_cam.WorldToScreenPoint(scan_obj.transform.position).z);
            scan_obj.transform.position = freeze_cam.ScreenToWorldPoint(cam_pos);
            scan_obj.transform.position = new Vector3(scan_obj.transform.position.x, place_none_land.transform.position.y, scan_obj.transform.position.z);
        }
        tmp_ar_obj.scan_obj.transform.localRotation = Quaternion.Euler(0, tmp_ar_obj.obj_rotate_y, 0);
        env_changing = false;
        ready_play_time = 1.01f;
        stop_all_env_fx();
    }
    /// <summary>
    /// Loads the current object's name clips from Resources using its ActObj value as two digits;
    /// for example, value 7 gives aus/name_ch_07. A field that already holds a clip is kept, so
    /// _name_clip_unload must run before switching objects, or the previous object's clip stays.
    /// </summary>
    private void _name_clip_load() {
        if (act_obj_cur == ActObj.NONE) {return;}
        if (name_ch_clip == null)
        {
            name_ch_clip = Resources.Load<AudioClip>("aus/name_ch_" + ((int)act_obj_cur).ToString("D2"));
        }
        if (name_en_clip == null)
        {
            name_en_clip = Resources.Load<AudioClip>("aus/name_en_" + ((int)act_obj_cur).ToString("D2"));
        }
        if (name_py_clip == null) {
            name_py_clip = Resources.Load<AudioClip>("aus/name_py_" + ((int)act_obj_cur).ToString("D2"));
        }
    }

    /// <summary>
    /// Releases each loaded name clip and sets the field to null, so the next _name_clip_load loads
    /// it again.
    /// </summary>
    private void _name_clip_unload()
    {
        if (name_ch_clip != null)
        {
            Resources.UnloadAsset(name_ch_clip);
            name_ch_clip = null;
        }
        if (name_en_clip != null)
        {
            Resources.UnloadAsset(name_en_clip);
            name_en_clip = null;
        }
        if (name_py_clip != null)
        {
            Resources.UnloadAsset(name_py_clip);
            name_py_clip = null;
        }
    }

    /// <summary>
    /// Loads the reading clips the same lazy way, for example aus/ch_read_07 and aus/en_read_07.
    /// Only ch and en reading clips are loaded here.
    /// </summary>
    private void _read_clip_load()
    {
        if (act_obj_cur == ActObj.NONE) { return; }
        if (read_ch_clip == null)
        {
            read_ch_clip = Resources.Load<AudioClip>("aus/ch_read_" + ((int)act_obj_cur).ToString("D2"));
        }
        if (read_en_clip == null)
        {
            read_en_clip = Resources.Load<AudioClip>("aus/en_read_" + ((int)act_obj_cur).ToString("D2"));
        }
    }

    /// <summary>
    /// Unloads the ch and en reading clips and sets them to null so they can be loaded fresh.
    /// </summary>
    private void _read_clip_unload()
    {
        if (read_ch_clip != null)
        {
            Resources.UnloadAsset(read_ch_clip);
            read_ch_clip = null;
        }
        if (read_en_clip != null)
        {
            Resources.UnloadAsset(read_en_clip);
            read_en_clip = null;
        }
    }

    /// <summary>
    /// Plays the reading for speech_type 0 (ch) or 1 (en). Type 2 has no reading clip and plays the
    /// py name clip instead, and any other type plays nothing. The clips must be loaded first by
    /// _read_clip_load and _name_clip_load.
    /// </summary>
    private void _play_speak_sound() {
        if (act_obj_cur == ActObj.NONE || act_obj_cur == ActObj.A_MAX) {return;}
        switch (speech_type) {
            case 0:
                speak_audio.PlayOneShot(read_ch_clip, 1.0f);
                break;
            case 1:
                speak_audio.PlayOneShot(read_en_clip, 1.0f);
                break;
            case 2:
                speak_audio.PlayOneShot(name_py_clip, 1.0f);
                break;
       }
    }

    /// <summary>
    /// Stops only speak_audio; name playback runs separately on name_audio.
    /// </summary>
    private void _stop_speak_sound()
    {
        if (speak_audio.isPlaying)
        {
            speak_audio.Stop();
        }
    }

    /// <summary>
    /// Plays the current object's name on name_audio for speech_type 0, 1 or 2, using the clips
    /// from _name_clip_load.
    /// </summary>
    private void play_names_sound() {
        if (act_obj_cur == ActObj.NONE || act_obj_cur == ActObj.A_MAX) {return;}
        switch (speech_type) {
            case 0:
                name_audio.PlayOneShot(name_ch_clip, 1.0f);
                break;
            case 1:
                name_audio.PlayOneShot(name_en_clip, 1.0f);
                break;
            case 2:
                name_audio.PlayOneShot(name_py_clip, 1.0f);
                break;
        }
    }

    /// <summary>
    /// Language button handler for lan 0 (ch), 1 (en) or 2 (py). overUI is set before the _can_play
    /// check, so it changes even when the press is refused. An unpainted object gets the help or
    /// note sound instead.
    /// </summary>
    public void bu_scan_change_language_new(int lan) {
        overUI = 1;
        if (!_can_play()) {
            return;
        }
        if (!obj_paint_flags[(int)act_obj_cur])
        {
            if (help_scan_done == 0) {
                StartCoroutine(_handle_helps_scan_once());
            } else {
                if (UIAudio.audio_note != null && !UIAudio.audio_note.isPlaying)
                {
                    UIAudio.audio_note.Play();
                }
            }
            return;
        }
        // Any speech in progress is stopped and its button shown as off before switching, so the
        // old and new playback do not overlap.
        if (is_speaking) {
            _stop_speak_sound();
            ScanUI.bu_scan_speak.GetComponent<Image>().material = UIMaterial.mat_speak_off;
            is_speaking = false;
        }
        if (name_audio.isPlaying) {
            name_audio.Stop();
        }

        // The chosen language's scan button and works-menu button get the _p material, while the
        // other two get the plain one. A lan outside 0 to 2 leaves speech_type and the buttons
        // unchanged.
        switch (lan) {
            case 1:
                speech_type = lan;
                ScanUI.bu_scan_language.GetComponent<Image>().material = UIMaterial.pic_ch;
                ScanUI.bu_scan_language_en.GetComponent<Image>().material = UIMaterial.pic_en_p;
                ScanUI.bu_scan_language_py.GetComponent<Image>().material = UIMaterial.pic_py;
                menu_bu.bu_works_language.GetComponent<Image>().material = UIMaterial.pic_ch;
                menu_bu.bu_works_language_en.GetComponent<Image>().material = UIMaterial.pic_en_p;
                menu_bu.bu_works_language_py.GetComponent<Image>().material = UIMaterial.pic_py;
                break;
            case 0:
                speech_type = lan;
                ScanUI.bu_scan_language.GetComponent<Image>().material = UIMaterial.pic_ch_p;
                ScanUI.bu_scan_language_en.GetComponent<Image>().material = UIMaterial.pic_en;
                ScanUI.bu_scan_language_py.GetComponent<Image>().material = UIMaterial.pic_py;
                menu_bu.bu_works_language.GetComponent<Image>().material = UIMaterial.pic_ch_p;
                menu_bu.bu_works_language_en.GetComponent<Image>().material = UIMaterial.pic_en;
                menu_bu.bu_works_language_py.GetComponent<Image>().material = UIMaterial.pic_py;
                break;
            case 2:
                speech_type = lan;
                ScanUI.bu_scan_language.GetComponent<Image>().material = UIMaterial.pic_ch;
                ScanUI.bu_scan_language_en.GetComponent<Image>().material = UIMaterial.pic_en;
                ScanUI.bu_scan_language_py.GetComponent<Image>().material = UIMaterial.pic_py_p;
                menu_bu.bu_works_language.GetComponent<Image>().material = UIMaterial.pic_ch;
                menu_bu.bu_works_language_en.GetComponent<Image>().material = UIMaterial.pic_en;
                menu_bu.bu_works_language_py.GetComponent<Image>().material = UIMaterial.pic_py_p;
                break;
        }
        // The name is replayed right away in the language now set.
        play_names_sound();
    }
}
