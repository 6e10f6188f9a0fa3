/*
 * Runs the menu-side panels: the videos, description, settings (about) and works screens, the
 * settings toggles stored in PlayerPrefs, and the works gallery with its saved pictures and DIY
 * thumbnails. Each enter_ method does nothing until readed is set or while the notes, escape or
 * ending panel is visible; otherwise it hides home, raises music to 0.4 and sets cur_game_stat.
 * The matching exit_ method shows home, drops music to 0.1, releases assets and returns to
 * IN_MENU. Most settings writes are skipped when Debug_on_pc is set. DIY thumbnails are built into
 * diy_tex_list by _load_diy_tex, cycled by show_diy_box and destroyed by _unload_diy_tex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public partial class ARPaint_status : MonoBehaviour {

  public void exit_videos_ui()
  {
    uiSets.home_show();
    uiSets.ui_videos.SetActive(false);
    // Drops the panel's material reference before UnloadUnusedAssets runs; enter_videos_ui assigns
    // mat_plane_bg again.
    uiSets.ui_videos.GetComponent<CanvasRenderer>().GetComponent<Image>().material = null;
    UIAudio.the_music.Play();
    UIAudio.the_music.volume = 0.1f;

    // UnloadUnusedAssets frees only what nothing references, so it comes after the panel is hidden
    // and its material cleared.
    Resources.UnloadUnusedAssets();
    cur_game_stat = GameState.IN_MENU;
  }

  public void enter_videos_ui()
  {
    // Ignores the button until readed is true; every enter_ method starts with this same check.
    if (!readed)
      return;

    // Refuses to open while a notes, escape or ending overlay is showing, so two panels never
    // stack.
    if (menu_bu.bu_notes.activeSelf || uiSets.ui_esc.gameObject.activeSelf || ui_ending.activeSelf)
      return;

    uiSets.home_hide();

    uiSets.ui_videos.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_plane_bg;
    uiSets.ui_videos.SetActive(true);

    UIAudio.the_music.volume = 0.4f;

    cur_game_stat = GameState.IN_VIDEOS;
  }

  public void exit_pop_up()
  {
    if (!Debug_on_pc)
    {
      // The flag is stored only on device runs; the AR camera starts with argument 0 in both
      // cases.
      PlayerPrefs.SetInt("ONE_TIME_FLAG", 1);
    }
    _start_ar_camera(0);
  }

  /*
  =======================
  exit_des_ui
  =======================
  */
  public void exit_des_ui()
  {
    uiSets.home_show();
    uiSets.ui_des.SetActive(false);

    // Each description page is cleaned and its button hidden, matching what enter_des_ui set up.
    ui_des0.clean();
    _ui_img_unload(img_sheep);

    uiSets.ui_des_bu1.SetActive(false);
    ui_des1.clean();

    uiSets.ui_des_bu2.SetActive(false);
    ui_des2.clean();

    uiSets.ui_des_bu3.SetActive(false);
    ui_des3.clean();

    // Speech stops before the music resumes and the clips are unloaded, so no clip is released
    // while it plays.
    _des_stop_all_speaking();

    UIAudio.the_music.Play();
    UIAudio.the_music.volume = 0.1f;

    _unload_des_clips();

    Resources.UnloadUnusedAssets();
    cur_game_stat = GameState.IN_MENU;
  }

  public void enter_des_ui()
  {
    if (!readed)
      return;

    if (menu_bu.bu_notes.activeSelf || uiSets.ui_esc.gameObject.activeSelf || ui_ending.activeSelf)
      return;

    uiSets.home_hide();

    uiSets.ui_des.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_plane_bg;
    uiSets.ui_des.SetActive(true);
    ui_des0.load( );

    uiSets.ui_des_bu1.SetActive(false);
    uiSets.ui_des_bu1.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_plane_bg;
    ui_des1.clean();

    uiSets.ui_des_bu2.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_plane_bg;
    uiSets.ui_des_bu2.SetActive(false);
    ui_des2.clean();

    uiSets.ui_des_bu3.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_plane_bg;
    uiSets.ui_des_bu3.SetActive(false);
    ui_des3.clean();

    UIAudio.the_music.volume = 0.4f;

    // Pages count from 1 while clips count from 0: page 1 plays clip 0.
    des_index = 1;
    _des_stat_update();
    _des_showing();
    _des_speaking(des_index - 1);

    cur_game_stat = GameState.IN_DES;
  }

  /*
  =======================
  exit_Settings_ui , and unload the background texture and model
  =======================
  */
  public void exit_about_ui()
  {
		// Restores the home background that enter_about_ui unloaded.
		_load_home_bg_texture();
    uiSets.home_show();
    uiSets.ui_about.SetActive(false);
    uiSets.set_ui_unload();

    // The texture that enter_about_ui loaded from Resources is released here; the null check
    // covers a material with no texture set.
    if (uiSets.ui_about.GetComponent<CanvasRenderer>().GetComponent<Image>().material.mainTexture != null)
    {
      Resources.UnloadAsset(uiSets.ui_about.GetComponent<CanvasRenderer>().GetComponent<Image>().material.mainTexture);
      uiSets.ui_about.GetComponent<CanvasRenderer>().GetComponent<Image>().material.mainTexture = null;
    }

    UIAudio.the_music.Play();
    UIAudio.the_music.volume = 0.1f;

    Resources.UnloadUnusedAssets();
    cur_game_stat = GameState.IN_MENU;
  }

  /*
  =======================
  enter_Settings_ui , and load the background texture and model of setting
  =======================
  */
  public void enter_about_ui()
  {
    if (!readed)
      return;

    if (menu_bu.bu_notes.activeSelf || uiSets.ui_esc.gameObject.activeSelf || ui_ending.activeSelf)
      return;

		// When ssdk_ready is false, a server ping starts as a coroutine and the panel opens
		// without waiting for it.
		if(!ssdk_ready)	{
			StartCoroutine(acc_ping_server());
		}

    uiSets.home_hide();

		// The home background is freed while the settings background is in use; exit_about_ui
		// loads it back.
		_unload_home_bg_texture();

    uiSets.set_ui_load();

    // Resources.Load returns null for a missing path, which leaves the panel without a background
    // texture.
    uiSets.ui_about.GetComponent<CanvasRenderer>().GetComponent<Image>().material.mainTexture = Resources.Load<Texture2D>("pics/setting_bg");
    uiSets.ui_about.SetActive(true);
    UIAudio.the_music.volume = 0.4f;

    uiSets.main_note.GetComponent<Text>().text = string.Empty;

    cur_game_stat = GameState.IN_SETTING;
  }

  /*
	exit_app, to _to_exit_all()
	*/
	public void exit_app()
  {
    UIAudio.the_music.volume = 0.4f;
    // The volume changes even when _to_exit_all then declines to quit.
    StartCoroutine(_to_exit_all());
  }

  private IEnumerator _to_exit_all()
  {
    // A visible notes panel cancels the quit; otherwise the app quits after 0.1 s.
    if (menu_bu.bu_notes.activeSelf)
      yield break;
    yield return new WaitForSeconds(0.1f);
    Application.Quit();
  }

  private void _save_real_uv_cfg()
  {
    // PlayerPrefs stores ints, so the bool is kept as 1 or 0.
    if (cfg_real_uv_on)
      cfg_real_uv_save = 1;
    else
      cfg_real_uv_save = 0;
    if (!Debug_on_pc)
    {
      PlayerPrefs.SetInt("CFG_REAL_UV", cfg_real_uv_save);
    }
  }

  private void _fresh_real_uv_on()
  {
  }

  private void _fresh_logo_setting()
  {
    // logo_on 0 shows the button that turns the logo on, any other value the one that turns it
    // off, so exactly one is visible.
    if (logo_on == 0)
    {
      bu_logo_off2on.SetActive(true);
      bu_logo_on2off.SetActive(false);
    }
    else
    {
      bu_logo_off2on.SetActive(false);
      bu_logo_on2off.SetActive(true);
    }
  }

  public void bu_logo_bg()
  {
    // Toggles: 1 becomes 0 and any other value becomes 1.
    if (logo_on == 1)
    {
      logo_on = 0;
    }
    else
    {
      logo_on = 1;
    }
    _fresh_logo_setting();
    if (!Debug_on_pc)
      PlayerPrefs.SetInt("LOGO_ENABLE", logo_on);
  }

  private void _fresh_fx_setting()
  {
    if (fx_on == 0)
    {
      bu_fx_off2on.SetActive(true);
      bu_fx_on2off.SetActive(false);
    }
    else
    {
      bu_fx_off2on.SetActive(false);
      bu_fx_on2off.SetActive(true);
    }
  }

  public void bu_fx_bg()
  {
    // Same toggle rule as bu_logo_bg: 1 becomes 0, anything else 1.
    if (fx_on == 1)
    {
      fx_on = 0;
    }
    else
    {
      fx_on = 1;
    }
    PlayerPrefs.SetInt("FX_ENABLE", fx_on);
    _fresh_fx_setting();
  }

  /// <summary>
  /// Sets the fx state from a bool instead of flipping it, then stores it and refreshes the
  /// buttons.
  /// </summary>
  public void bu_fx_func( bool beOn )
  {
    if ( !beOn ) {
      fx_on = 0;
    } else {
      fx_on = 1;
    }
    if (!Debug_on_pc)
      PlayerPrefs.SetInt("FX_ENABLE", fx_on);
    _fresh_fx_setting();
  }

  public void bu_real_uv_on2off ()
  {
    overUI = 1;
    cfg_real_uv_on = false;
    _fresh_real_uv_on();
    _save_real_uv_cfg();
  }

  public void bu_real_uv_off2on()
  {
    overUI = 1;
    cfg_real_uv_on = true;
    _fresh_real_uv_on();
    _save_real_uv_cfg();
  }

  private void _save_eye_time_cfg(int tmp_index )
  {
    if (!Debug_on_pc)
      PlayerPrefs.SetInt("EYETimeIndex", tmp_index );
  }

  private void _save_rec_time_cfg(int tmp_index)
  {
    if (!Debug_on_pc)
      PlayerPrefs.SetInt("RECTimeIndex", tmp_index);
  }

  public void bu_rec_time_add()
  {
    // The index stays within 0 to Length-1: with four entries, index 3 is not raised. The index is
    // saved, not the time value.
    if ( rec_time_index < (rec_time_cfg.Length -1) ){
      ++rec_time_index;
      _fresh_rec_time_value();
      // In PC debug the display still refreshes but nothing is saved.
      if (Debug_on_pc)
      {
        return;
      }
      _save_rec_time_cfg(rec_time_index);
    }
  }

  public void bu_rec_time_reduce()
  {
    if ( rec_time_index > 0 ){
      --rec_time_index;
      _fresh_rec_time_value();
      if (Debug_on_pc)
      {
        return;
      }
      _save_rec_time_cfg(rec_time_index);
    }
  }

  public void bu_eye_time_add()
  {
    // Same clamping as the record time, against eye_time_value.
    if ( eye_time_index < (eye_time_value.Length -1) ){
      ++eye_time_index;
      _fresh_eye_time_value();
      if (Debug_on_pc)
      {
        return;
      }
      _save_eye_time_cfg(eye_time_index);
    }
  }

  public void bu_eye_time_reduce()
  {
    if ( eye_time_index > 0 ){
      --eye_time_index;
      _fresh_eye_time_value();
      if ( Debug_on_pc ){
        return;
      }
      _save_eye_time_cfg(eye_time_index);
    }
  }

//<<<<<<<<<<<<<<<<<<<<< setting over

  //>>>>>>>>>>>>>>>>>>> for Works
  private void _works_display_words(bool has_audio ) {
    // With no object selected the gallery title goes in the plain title text. Otherwise
    // speech_type picks the name: 0 and 1 use the plain text, while 2 uses the separate pinyin
    // text. Any other value leaves the title as it was.
    if (act_obj_cur == ActObj.NONE)
    {
      tmp_title_py.gameObject.SetActive(false);
      tmp_title.gameObject.SetActive(true);
      tmp_title.text = "作品集";
    }
    else
    {
      if (has_audio)
        play_names_sound();

      //switch according speech_type
      switch (speech_type)
      {
        case 0: // Chinese
          tmp_title_py.gameObject.SetActive(false);
          tmp_title.gameObject.SetActive(true);
          tmp_title.text = ar_objs[(int)act_obj_cur].name_ch;
          break;

        case 1: // English
          tmp_title_py.gameObject.SetActive(false);
          tmp_title.gameObject.SetActive(true);
          tmp_title.text = ar_objs[(int)act_obj_cur].name_en;
          break;

        case 2: // Pinyin
          tmp_title.gameObject.SetActive(false);
          tmp_title_py.gameObject.SetActive(true);
          tmp_title_py.text = ar_objs[(int)act_obj_cur].name_py;
          break;
      }
    }
  }

  private void _works_try_play_obj_sound()
  {
    // tmp_int is 1 only in PC debug, so the move sound plays only on device. act_obj_cur must
    // index a valid ar_objs entry.
    tmp_int = 0;
    if (Debug_on_pc)
      tmp_int++;

    if (tmp_int != 0)
      return;

    ar_objs[(int)act_obj_cur].play_move_sound(true);
  }

  /*
  =======================
  works related
  =======================
  */
  private void _works_disable_all_objs()
  {
    // Hides every scan object and every touch animation; null entries are skipped.
    foreach (AR_OBJ ar_acts in ar_objs)
    {
      if (ar_acts != null)
      {
        if (ar_acts.scan_obj != null)
        {
          ar_acts.scan_obj.SetActive(false);
        }
      }
    }

    foreach (GameObject tmpObj in (ScanPlace.touch_ani))
    {
      if (tmpObj != null )
        tmpObj.SetActive(false);
    }
  }

	/// <summary>
	/// A non-zero diy_working blocks the works buttons while DIY work is in progress.
	/// </summary>
	public void bu_works_play()
	{	if (diy_working != 0)
			return;

		_try_play_anis();
	}

	public void bu_works_video_func()
	{	if (diy_working != 0)
			return;
		// Plays only once both the link flag and the file are set; enter_works_ui resets both.
		if( vod_link_got
			&& works_video_file != null )
		{	Handheld.PlayFullScreenMovie(works_video_file);
		}
	}

  public void exit_works_ui()
  {
		if (diy_working != 0)
			return;

		// Loading NONE clears the selected work before the panel is hidden.
		_works_load_saved_pic(ActObj.NONE);

    uiSets.home_show();
    uiSets.ui_works.SetActive(false);
    works_uis.ui_unload();
    foreach (WORKS_BUTTON btn in works_item)
    {
      btn.ui_unload();
    }

		// Closes the in-app browser and clears its cache and the shader cache to free memory on
		// exit.
		InAppBrowser.CloseBrowser();
    InAppBrowser.ClearCache();
    Handheld.ClearShaderCache();

    UIAudio.the_music.Play();
    UIAudio.the_music.volume = 0.1f;

    _reset_team_state();

    Resources.UnloadUnusedAssets();
    cur_game_stat = GameState.IN_MENU;

    // The showing camera goes back behind other cameras and is switched off; enter_works_ui sets
    // depth 2 so it renders on top.
    ShowingCam.depth = -2.0f;
    ShowingCam.gameObject.SetActive(false);
    objs_home.SetActive(false);
    works_tex_loaded = false;
    // The menu runs at 15 fps; the works screen uses 20.
    Application.targetFrameRate = 15;
  }

  public void enter_works_ui()
  {
    if (!readed)
      return;

    if (menu_bu.bu_notes.activeSelf || uiSets.ui_esc.gameObject.activeSelf || ui_ending.activeSelf)
      return;

		// Both the ping and the DIY list request start as coroutines when ssdk_ready is false.
		if( !ssdk_ready )	{
			StartCoroutine(acc_ping_server());
			StartCoroutine(acc_diy_list_server());
		}

    uiSets.home_hide();

    uiSets.ui_works.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_plane_bg;
    uiSets.ui_works.SetActive(true);

    works_uis.ui_init();
    foreach (WORKS_BUTTON btn in works_item)
    {
      btn.ico_init();
    }

    UIAudio.the_music.volume = 0.4f;

    cur_game_stat = GameState.IN_WORKS;

    ShowingCam.gameObject.SetActive(true);
    ShowingCam.depth = 2.0f;

    _reset_team_state();
    tmp_title_py.gameObject.SetActive(false);
    tmp_title.gameObject.SetActive(true);
    tmp_title.text = "作品集";
    uiSets.main_note.GetComponent<Text>().text = string.Empty;

    objs_home.SetActive(true);
    // Starts with no picture loaded and no video link, so the delete and video buttons stay
    // inactive until a work is picked.
    works_tex_loaded = false;
    vod_link_got = false;
    works_video_file = null;
		_works_load_saved_pic( ActObj.NONE );

    // Clears the eating, hunting, touching, drinking, showing and speaking states so no
    // interaction from another screen carries over.
    is_eating = false;
    hunting_stat = 0;
    obj_touching = 0;

    going_drink = 0;
    IsShowing = false;
    is_speaking = false;

    place_none_land.SetActive(false);

    Application.targetFrameRate = 20;
  }

  public void bu_works_change_language(int lan)
  {
		if (diy_working != 0)
			return;

		_common_stop_all_talking();

		// Only 0, 1 and 2 change speech_type. The chosen language shows its pressed (_p) image in
		// both the scan bar and the works bar. Other values keep the previous state but still
		// refresh the title.
		switch (lan)
    {
      case 1: // English
        speech_type = lan;
        ScanUI.bu_scan_language.GetComponent<Image>().material = UIMaterial.pic_ch;
        ScanUI.bu_scan_language_en.GetComponent<Image>().material = UIMaterial.pic_en_p;
        ScanUI.bu_scan_language_py.GetComponent<Image>().material = UIMaterial.pic_py;

        menu_bu.bu_works_language.GetComponent<Image>().material = UIMaterial.pic_ch;
        menu_bu.bu_works_language_en.GetComponent<Image>().material = UIMaterial.pic_en_p;
        menu_bu.bu_works_language_py.GetComponent<Image>().material = UIMaterial.pic_py;
        break ;

      case 0: // Chinese
        speech_type = lan;
        ScanUI.bu_scan_language.GetComponent<Image>().material = UIMaterial.pic_ch_p;
        ScanUI.bu_scan_language_en.GetComponent<Image>().material = UIMaterial.pic_en;
        ScanUI.bu_scan_language_py.GetComponent<Image>().material = UIMaterial.pic_py;

        menu_bu.bu_works_language.GetComponent<Image>().material = UIMaterial.pic_ch_p;
        menu_bu.bu_works_language_en.GetComponent<Image>().material = UIMaterial.pic_en;
        menu_bu.bu_works_language_py.GetComponent<Image>().material = UIMaterial.pic_py;
        break ;

      case 2: // Pinyin
        speech_type = lan;
        ScanUI.bu_scan_language.GetComponent<Image>().material = UIMaterial.pic_ch;
        ScanUI.bu_scan_language_en.GetComponent<Image>().material = UIMaterial.pic_en;
        ScanUI.bu_scan_language_py.GetComponent<Image>().material = UIMaterial.pic_py_p;

        menu_bu.bu_works_language.GetComponent<Image>().material = UIMaterial.pic_ch;
        menu_bu.bu_works_language_en.GetComponent<Image>().material = UIMaterial.pic_en;
        menu_bu.bu_works_language_py.GetComponent<Image>().material = UIMaterial.pic_py_p;
        break ;
    }
    // Passing true replays the name sound in the new language.
    _works_display_words(true);
  }

  public void bu_works_show_del_win()
  {
		// The delete window opens only when a saved texture is loaded, and the object is hidden
		// while the window is up.
		if( !works_tex_loaded )
			return;
    works_del_select_win.SetActive(true);
    if (this.scan_obj != null && works_tex_loaded)
    {
      scan_obj.SetActive(false);
    }
  }

  public void bu_works_hide_del_win()
  {
    works_del_select_win.SetActive(false);
    // The object is shown again only if its texture is still loaded, which bu_works_del_saved_pic
    // clears.
    if (this.scan_obj != null && works_tex_loaded )
    {
      scan_obj.SetActive(true);
    }
  }

  public void bu_works_del_saved_pic()
  {
		if (diy_working != 0)
			return;

    string tmp_name = obj_names[(int)act_obj_cur];
    works_del_select_win.SetActive(false);

    if (act_obj_cur == ActObj.NONE)
    {
      return;
    }

    // The saved texture is the file "TEX_" plus the object's obj_names entry under
    // persistentDataPath.
    works_pic_path = Application.persistentDataPath + "/TEX_" + tmp_name;
    if (File.Exists (works_pic_path))
    {
      File.Delete (works_pic_path);
    }

    // Clearing both flags marks the object as unsaved, so the delete window will not open again
    // for it.
    scan_obj.SetActive(false);
    works_tex_loaded = false;
    obj_save_flag[(int)act_obj_cur] = false;
  }

  public void bu_works_open_web()
  {
		if (diy_working != 0)
			return;

    // NONE and A_MAX are not real objects and have no URL entry to open.
    if (act_obj_cur == ActObj.NONE || act_obj_cur == ActObj.A_MAX)
      return;

    InAppBrowser.DisplayOptions options;
    options = new InAppBrowser.DisplayOptions();
    options.displayURLAsPageTitle = false;
    options.pageTitle = "趣味识字";
    // An active test_server_flag selects the test URL prefix.
    if (!test_server_flag.activeSelf)
      InAppBrowser.OpenURL( word_url_pre + obj_urls[(int)act_obj_cur], options );
    else
      InAppBrowser.OpenURL( test_word_url_pre + obj_urls[(int)act_obj_cur], options );
  }

  public void bu_open_marker_web()
  {
    // Opens in the system browser, not in InAppBrowser.
    Application.OpenURL("http://www.hanzi-cards.example/experience1.html");
  }

  public void bu_works_item(int ind)
	{	if (diy_working != 0)
			return;

		// Accepts 1 through A_MAX-1; 0 and any value at or past A_MAX are ignored.
		if (ind < 1 || ind >= (int)ActObj.A_MAX )
			return;

		_works_load_saved_pic((ActObj)ind);
  }
  /*
	* asyn reset of the works
	*/
  private IEnumerator _asyn_works_reset(ActObj obj_index){
    // For each active scan object, up to 10 passes shrink it to 0.01 and force "idle", waiting 0.1
    // s each, so at most about 1 s per object. The Animator is looked up on the object first, then
    // on its children. A pass stops at idle or when no Animator is found, and the synchronous
    // reset runs after every object is done.
    foreach(AR_OBJ tmp_aob in (ar_objs)){
      if (tmp_aob != null ){
        if (tmp_aob.scan_obj.activeSelf )
        {
          int i = 0;
          while (i < 10){
            Animator ani = tmp_aob.scan_obj.GetComponent<Animator>();
            if (ani == null ){
              ani = tmp_aob.scan_obj.GetComponentInChildren<Animator>();
            }

            if (ani != null )    {
              AnimatorStateInfo GanimInfo = ani.GetCurrentAnimatorStateInfo(0);
              if (GanimInfo.IsName("idle"))
              {
                break;
              }
              else {
                tmp_aob.scan_obj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                ani.Play("idle");
                yield return new WaitForSeconds(0.1f);
              }
            } else  {
              break;
            }
            ++i;
          }
        }
       }
    }
    _sync_works_reset(obj_index);
  }

  private IEnumerator show_diy_box()
  {
    // After 2 s, this runs three rounds that show entries 1 to Count-1 for 0.8 s each. With Count
    // 3 that is 6 swaps over about 4.8 s. It stops early once both DIY buttons are hidden, then
    // puts entry 0 back.
    yield return new WaitForSeconds(2);
    for (int i = 0; i < 3; i++)
    {
      if (!menu_bu.bu_works_diy.gameObject.activeSelf
        && !ScanUI.bu_scan_diy.gameObject.activeSelf)
        break;

      for (int j = 1; j < diy_tex_list.Count; j++)
      {
        if (menu_bu.bu_works_diy.gameObject.activeSelf)
          menu_bu.bu_works_diy.image.sprite = diy_tex_list[j];
        if (ScanUI.bu_scan_diy.gameObject.activeSelf)
          ScanUI.bu_scan_diy.image.sprite = diy_tex_list[j];
        yield return new WaitForSeconds(0.8f);
      }
    }
    if (menu_bu.bu_works_diy.gameObject.activeSelf && diy_tex_list.Count > 0 )
      menu_bu.bu_works_diy.image.sprite = diy_tex_list[0];
    if (ScanUI.bu_scan_diy.gameObject.activeSelf && diy_tex_list.Count > 0 )
      ScanUI.bu_scan_diy.image.sprite = diy_tex_list[0];
  }

  private void _load_diy_tex()
  {
    // A non-empty list means it is already loaded; _unload_diy_tex empties it so it can be built
    // again.
    if (diy_tex_list.Count > 0)
      return;

    //no-diy tex : the default-tex
    Texture2D pic_tex2d = new Texture2D(128, 128, TextureFormat.RGBA32, false);
    //load pic tex
    pic_tex2d = Resources.Load<Texture2D>("pics/btn_box");
    // Entry 0 is always the default box image, and saved DIY pictures follow it from index 1.
    Sprite sp = Sprite.Create(pic_tex2d, new Rect(0, 0, pic_tex2d.width, pic_tex2d.height), new Vector2(0.5f, 0.5f));
    diy_tex_list.Add(sp);

    Debug.Log("arpaint: _load_diy_tex, load resources , diy_tex num=" + obj_has_diy[(int)act_obj_cur]);
    // Reads files "diypic<object>-<n>" for n from 1 to obj_has_diy-1; for object 3 with a count of
    // 3 that is diypic3-1 and diypic3-2. Missing files are skipped, so the list can be shorter
    // than the count.
    for (int diy_index = 1; diy_index < obj_has_diy[(int)(act_obj_cur)]; ++diy_index)
    {
      string pic_path = Application.persistentDataPath + "/diypic" + ((int)(act_obj_cur)).ToString() + "-" + diy_index.ToString();

      //if file is saved
      if (File.Exists(pic_path))
      {
        pic_tex2d = new Texture2D(128, 128, TextureFormat.RGBA32, false);
        //load pic tex
        byte[] file = File.ReadAllBytes(pic_path);
        // LoadImage resizes the texture to the image's own size, so the sprite rectangle uses the
        // loaded width and height, not 128.
        pic_tex2d.LoadImage(file);

        sp = Sprite.Create(pic_tex2d, new Rect(0, 0, pic_tex2d.width, pic_tex2d.height), new Vector2(0.5f, 0.5f));
        this.diy_tex_list.Add(sp);
        Debug.Log("arpaint: load diy pic : " + pic_path);
      }
      else
      {
        Debug.Log("arpaint: not found diy pic : " + pic_path);
      }
    }

    // The DIY button is shown only for the screen the game is currently in.
    if (cur_game_stat == GameState.IN_WORKS)
    {
      menu_bu.bu_works_diy.image.sprite = diy_tex_list[0];
      menu_bu.bu_works_diy.gameObject.SetActive(true);
    }
    if (cur_game_stat == GameState.IN_SCAN)
    {
      ScanUI.bu_scan_diy.image.sprite = diy_tex_list[0];
      ScanUI.bu_scan_diy.gameObject.SetActive(true);
    }

    // Cycling starts only with at least two DIY pictures beyond the default entry.
    if (this.diy_tex_list.Count > 2)
    {
      StartCoroutine(show_diy_box());
    }
    Debug.Log("arpaint: _load_diy_tex exit");
  }

  private void _unload_diy_tex()
  {
    // An empty list means nothing was loaded, so the buttons are left as they are.
    if (diy_tex_list.Count == 0)
      return;
    ScanUI.bu_scan_diy.gameObject.SetActive(false);
    menu_bu.bu_works_diy.gameObject.SetActive(false);

    // Each sprite is destroyed and its slot nulled; the list is then cleared so the next
    // _load_diy_tex builds it fresh.
    DestroyImmediate(diy_tex_list[0]);
    diy_tex_list[0] = null;
    for (int i = 1; i < diy_tex_list.Count; i++)
    {
      if (diy_tex_list[i] != null)
      {
        DestroyImmediate(diy_tex_list[i]);
        diy_tex_list[i] = null;
      }
    }
    diy_tex_list.Clear();

    // Clears the button images so they do not point at destroyed sprites.
    menu_bu.bu_works_diy.image.sprite = null;
    ScanUI.bu_scan_diy.image.sprite = null;
    Debug.Log("arpaint: _unload_diy_tex exit");
  }
}
