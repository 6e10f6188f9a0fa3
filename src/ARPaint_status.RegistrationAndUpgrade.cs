/*
 * Runs the per-object "works" screen of an AR painting app: it resets state, loads a saved painted
 * texture from persistent storage onto an object's UV parts, and picks the object's video link. It
 * also covers the serial-code registration keypad and the server check that turns a code into a
 * saved registration. Small coroutines post forms to servers for an upgrade link, feature switches
 * (fx and recording) and a ping that enables the sharing buttons. Several fields link these paths:
 * RegDone and ssdk_ready decide which buttons show, reg_push_str and reg_checking carry the keypad
 * input, and test_server_flag selects test or normal endpoints.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;
using cn.sharesdk.unity3d;
using cn.sharerec;

public partial class ARPaint_status : MonoBehaviour
{

    /// <summary>
    /// Tears down the current object completely, then, unless obj_index is NONE, selects the new
    /// object, resolves its video URL and shows its saved painting. With no saved file, the model
    /// is hidden and a prompt sound plays instead.
    /// </summary>
    private void _sync_works_reset(ActObj obj_index)
    {
        // Captured first because it keys both the video lookup and the texture file name.
        var obj_name_this = obj_names[(int)obj_index];

        act_obj_cur = obj_index;

        // Clears all interaction flags so nothing from the previous object carries over;
        // works_tex_loaded is set true again only if a saved file is found below.
        isOver = true;
        IsShowing = false;
        is_eating = false;
        hunting_stat = 0;
        obj_touching = 0;
        going_drink = 0;
        is_speaking = false;
        works_tex_loaded = false;

        menu_bu._layout_works_bu_show(false);
        menu_bu.bu_works_diy.gameObject.SetActive(false);
        _unload_diy_tex();
        _works_disable_all_objs();
        _deactive_all_obj();
        tmp_ar_obj = null;

        // Runtime-created textures are destroyed explicitly and nulled, so the check further down
        // creates works_tex afresh when it is needed.
        if (works_tex != null)
        {
            DestroyImmediate(works_tex);
            works_tex = null;
        }
        if (person_tex != null)
        {
            DestroyImmediate(person_tex);
            person_tex = null;
        }
        if (person2_tex != null)
        {
            DestroyImmediate(person2_tex);
            person2_tex = null;
        }

        _name_clip_unload();
        _piano_unload();

        // Runs after textures, clips and piano data are released, so those assets can actually be
        // freed.
        Resources.UnloadUnusedAssets();

        foreach (var wbo in works_item)
        {
            wbo.ico_reset();
        }
        _common_stop_all_talking();
        if (UIAudio.audio_works_note != null && UIAudio.audio_works_note.isPlaying)
            UIAudio.audio_works_note.Stop();
        _stop_all_anims();
        ani_sound.Stop();

        // NONE means "no selection": the state is cleared and the method returns before any video
        // or texture work.
        if (obj_index == ActObj.NONE)
        {
            act_obj_cur = ActObj.NONE;
            scan_obj = null;
            _works_display_words(false);
            return;
        }

        //show current object
        scan_obj = ar_objs[(int)obj_index].scan_obj;
        tmp_ar_obj = ar_objs[(int)obj_index];
        _mesh_obj();

        // Objects are laid out ten per works_item, counting from value 1. For example, value 23
        // gives (23-1)/10 = 2 and (23-1)%10 = 2, so slot 2 of item 2 is restored to full scale.
        works_item[((int)obj_index - 1) / 10].light_bg[((int)obj_index - 1) % 10].transform.localScale = new Vector3(1, 1, 1);

        _works_display_words(false);

        // Video URL order when registered and the gallery is active: a gallery URL (cached in
        // PlayerPrefs under the object name), then the cached PlayerPrefs value, then a URL built
        // from prefix, per-object part and suffix. Unregistered users always get the built URL.
        // vod_link_got ends true on every path.
        vod_link_got = false;
        if (RegDone && vod_get.activeSelf)
        {
            var video_url = vod_get.GetComponent<VodGalleryController>().GetVodUrlByName(obj_name_this);

            if (video_url != null || PlayerPrefs.HasKey(obj_names[(int)act_obj_cur]))
            {
                if (video_url != null)
                {
                    // On PC debug runs, PlayerPrefs is never written, the same pattern used
                    // throughout this class.
                    if (!Debug_on_pc)
                        PlayerPrefs.SetString(obj_names[(int)act_obj_cur], video_url);
                }
                else
                {
                    video_url = PlayerPrefs.GetString(obj_names[(int)act_obj_cur]);
                    if (video_url == null)
                    { // use default settings
                        video_url = video_url_pre + obj_video_urls[(int)act_obj_cur] + video_url_name;
                    }
                }
                vod_link_got = true;
                works_video_file = video_url;
            }
            else
            {
                video_url = video_url_pre + obj_video_urls[(int)act_obj_cur] + video_url_name;
                vod_link_got = true;
                works_video_file = video_url;
            }

        }
        else
        {
            vod_link_got = true;
            works_video_file = video_url_pre + obj_video_urls[(int)act_obj_cur] + video_url_name;
        }

        // In PC debug mode no texture is loaded, so the object is neither activated nor hidden
        // here.
        if (Debug_on_pc)
            return;

        // Created once and reused; LoadImage later replaces its contents and size with the decoded
        // file.
        if (works_tex == null)
        {
            works_tex = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
        }

        // Same naming scheme as _load_shot_uv, so both read the same saved painting.
        works_pic_path = Application.persistentDataPath + "/TEX_" + obj_name_this;

        if (File.Exists(works_pic_path))
        {
            var bytes = File.ReadAllBytes(works_pic_path);
            works_tex.LoadImage(bytes);

            // Every UV part shares the one uv_mat material, so the texture set here shows on all
            // of them.
            UVMaterials.uv_mat.mainTexture = works_tex;

            if (ar_objs[(int)act_obj_cur].s_uv_parts.Count > 0)
            {
                foreach (var go in ar_objs[(int)act_obj_cur].s_uv_parts)
                {
                    if (go != null && go.GetComponent<Renderer>() != null && go.GetComponent<Renderer>().material != null)
                    {
                        go.GetComponent<Renderer>().material = UVMaterials.uv_mat;
                    }
                }
            }

            ar_objs[(int)act_obj_cur].handle_scan_fix_tex();

            works_tex_loaded = true;
        }

        // True only when a saved painting file existed and was loaded above.
        if (works_tex_loaded)
        {
            _name_clip_load();
            play_names_sound();

            _active_obj();

            // Copies the anchor's scale onto the scan model so it appears at the anchored size.
            tmp_ar_obj.scan_obj.transform.localScale = tmp_ar_obj.obj_anch.localScale;

            _paint_right_person();
            menu_bu._layout_works_bu_show(true);
            // ssdk_ready is set only by a successful ping in acc_ping_server; until then the video
            // and word buttons stay hidden even though the layout was shown.
            if (!ssdk_ready)
            {
                menu_bu.bu_works_video.SetActive(false);
                menu_bu.bu_works_word.SetActive(false);
            }
            // show diy
            if (obj_has_diy[(int)act_obj_cur] > 0 && RegDone)
            {
                // check diy folder
                _load_diy_tex();
            }

            obj_rotate_sum = tmp_ar_obj.obj_rotate_y;
        }
        else
        {
            // No saved painting: the model stays hidden and the note audio prompts the user, if it
            // is not already playing.
            scan_obj.SetActive(false);

            if (UIAudio.audio_works_note != null && !UIAudio.audio_works_note.isPlaying)
                UIAudio.audio_works_note.Play();
        }
    }

    /// <summary>
    /// Runs the reset through the _asyn_works_reset coroutine rather than calling _sync_works_reset
    /// directly.
    /// </summary>
    private void _works_load_saved_pic(ActObj obj_index)
    {
        StartCoroutine(_asyn_works_reset(obj_index));
    }

    /// <summary>
    /// Applies an object's saved painting to its UV parts, like the load step of _sync_works_reset,
    /// but without resetting state, playing sounds or setting works_tex_loaded. If no file exists,
    /// only works_pic_path changes.
    /// </summary>
    private void _load_shot_uv(ActObj ao)
    {
        //show current object
        if (works_tex == null)
        {
            works_tex = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
        }

        if (works_tex == null)
        {
            // Just for safety.
            return;
        }

        works_pic_path = Application.persistentDataPath + "/TEX_" + obj_names[(int)ao];

        if (File.Exists(works_pic_path))
        {
            var bytes = File.ReadAllBytes(works_pic_path);
            works_tex.LoadImage(bytes);

            UVMaterials.uv_mat.mainTexture = works_tex;

            foreach (var go in ar_objs[(int)ao].s_uv_parts)
            {
                if (go != null && go.GetComponent<Renderer>() != null && go.GetComponent<Renderer>().material != null)
                {
                    go.GetComponent<Renderer>().material = UVMaterials.uv_mat;
                }
            }

            ar_objs[(int)ao].handle_scan_fix_tex();
        }
    }

    /// <summary>
    /// hunt_num advances on every call and picks the clip as hunt_num % Count. The comparison uses
    /// the old value, so after 101 it wraps to 0: a call seeing 100 leaves 101, and the next call
    /// resets to 0. A clip that is already playing is not restarted.
    /// </summary>
    private void _hunt_audio_start()
    {
        if (hunt_num++ > 100)
        {
            hunt_num = 0;
        }

        if (hunt_audios.Count > 0 && hunt_audios[hunt_num % hunt_audios.Count] != null && !hunt_audios[hunt_num % hunt_audios.Count].isPlaying)
        {
            hunt_audios[hunt_num % hunt_audios.Count].Play();
            hunt_audios[hunt_num % hunt_audios.Count].volume = 1.0f;
        }
    }

    /// <summary>
    /// Stops every non-null hunt clip that is playing; called from _common_stop_all_talking.
    /// </summary>
    private void _hunt_audio_stop()
    {
        foreach (var audi in hunt_audios)
        {
            if (audi != null && audi.isPlaying)
            {
                audi.Stop();
            }
        }
    }

    /// <summary>
    /// Checks only the clip at the current hunt_num index and expects hunt_audios to be non-empty,
    /// since the modulo needs a nonzero count.
    /// </summary>
    private bool _is_hunt_audio_on()
    {
        if (!hunt_audios[hunt_num % hunt_audios.Count].isPlaying)
            return false;
        return true;
    }

    /// <summary>
    /// Silences every source of speech: scan audio on each non-null AR object, the speak and name
    /// sources, and all hunt clips.
    /// </summary>
    private void _common_stop_all_talking()
    {
        foreach (AR_OBJ obj in ar_objs)
        {
            if (obj != null)
                obj.stop_all_audio_in_scan();
        }
        if (speak_audio.isPlaying)
            speak_audio.Stop();

        if (name_audio.isPlaying)
            name_audio.Stop();

        _hunt_audio_stop();
    }

    /// <summary>
    /// Ignored while a DIY job is running. team_num steps 2→1→0; at 0 it returns without
    /// refreshing, and values outside 0–2 still refresh. The final reset with NONE leaves no object
    /// selected on the new page.
    /// </summary>
    public void bu_works_show_prev_team()
    {
        if (diy_working != 0)
            return;

        switch (team_num)
        {
            case 0:
                return;
            case 1:
                team_num = 0;
                break;
            case 2:
                team_num = 1;
                break;
            default:
                break;
        }

        _fresh_works_icos();

        _works_load_saved_pic(ActObj.NONE);
    }

    /// <summary>
    /// Mirror of bu_works_show_prev_team: steps 0→1→2, stops at 2, and refreshes the icons with no
    /// object selected.
    /// </summary>
    public void bu_works_show_next_team()
    {
        if (diy_working != 0)
            return;

        switch (team_num)
        {
            case 0:
                team_num = 1;
                break;
            case 1:
                team_num = 2;
                break;
            case 2:
                return;
            default:
                break;
        }

        _fresh_works_icos();

        _works_load_saved_pic(ActObj.NONE);
    }

    /// <summary>
    /// Registered as the return handler in bu_show_center; it closes the share UI and restores the
    /// home UI's scale, undoing the zero scale set there.
    /// </summary>
    void _ssdk_center_OnReturned()
    {
        uiSets.ui_share.SetActive(false);
        uiSets.ui_home.transform.localScale = new Vector3(1, 1, 1);
    }

    // 点开视频发现中心
    public void bu_show_center()
    {
        // The home UI is hidden by scaling it to zero rather than deactivating it, and the return
        // handler registered below restores scale 1.
        uiSets.main_note.GetComponent<Text>().text = string.Empty;

        uiSets.ui_home.transform.localScale = new Vector3(0, 0, 0);
        
        // 打开新的界面
        uiSets.ui_share.SetActive(true);
        
        // 关闭的回调函数
        ShareREC.OnReturnFromVideoCenterHandler = _ssdk_center_OnReturned;
        
        // 显示视频发现中心
        ShareREC.ShowVideoCenter();
    }

    // 微信分享
    public void bu_share_pellador2wechat()
    {
        // Builds a webpage-type share with a fixed title, comment, link and image link, and sends
        // it to WeChat Moments through ssdk.
        ShareContent content = new ShareContent();
        content.SetTitle("AR欢乐涂");
        content.SetUrl("http://www.arpaint.example");
        content.SetComment("AR欢乐涂");
        content.SetShareType(ContentType.Webpage);
        content.SetImageUrl("http://www.arpaint.example");
        ssdk.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChatMoments, content);

        uiSets.main_note.GetComponent<Text>().text = string.Empty;
    }

    public void bu_link_to_home_url()
    {
        uiSets.main_note.GetComponent<Text>().text = string.Empty;

        // Opens the home page in the in-app browser with a fixed page title instead of showing the
        // URL as the title.
        InAppBrowser.DisplayOptions options;
        options = new InAppBrowser.DisplayOptions();
        options.displayURLAsPageTitle = false;
        options.pageTitle = "官方网站";
        InAppBrowser.OpenURL("http://www.homepage.example", options);
    }

    /// <summary>
    /// Closes the registration popup, unloads its marker sprite from Resources and drops the
    /// reference so it can be reloaded later. It then marks the popup as read.
    /// </summary>
    public void bu_hide_pop_up()
    {
        menu_bu.reg_group.SetActive(false);
        if (menu_bu.marker_popup.image.sprite != null)
        {
            Resources.UnloadAsset(menu_bu.marker_popup.image.sprite);
            menu_bu.marker_popup.image.sprite = null;
        }

        readed = true;

    }

    /// <summary>
    /// Clears reg_checking so a later check is accepted, and stops the registration prompt audio.
    /// </summary>
    public void bu_reg_hide_input()
    {
        menu_bu.reg_input_group.SetActive(false);

        uiSets.main_note.GetComponent<Text>().text = string.Empty;
        
        reg_checking = false;
        
        if (UIAudio.audio_reg_note != null && UIAudio.audio_reg_note.isPlaying) UIAudio.audio_reg_note.Stop();
    }

    /// <summary>
    /// Loads the hand hint sprites once, then swaps them every second while both the hand icon and
    /// the input group are active. The condition is tested after each wait, so the animation ends
    /// within about a second of either being hidden, for example by the first keypress.
    /// </summary>
    IEnumerator _handle_hand_ico()
    {
        int play_count = 0;
        if (hand_ico_sprites.Count == 0)
        {
            for (var i = 0; i < help_touch_path.Length; i++)
            {
                hand_ico_sprites.Add(Resources.Load<Sprite>(help_touch_path[i]));
            }
        }
        while (true == menu_bu.hand_ico.activeSelf && true == menu_bu.reg_input_group.activeSelf)
        {
            menu_bu.hand_ico.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = hand_ico_sprites[play_count % hand_ico_sprites.Count];
            yield return new WaitForSeconds(1.0f);
            play_count++;
        }
    }

    /// <summary>
    /// Closes the popup (unloading its sprite), lazily loads the keypad artwork, shows the input
    /// group and hand hint, and clears all entered text and the checking flag. The prompt audio
    /// then plays.
    /// </summary>
    public void bu_reg_show_input()
    {
        _ui_obj_unload(menu_bu.bu_notes);

        if (menu_bu.reg_group.activeSelf)
        {
            menu_bu.reg_group.SetActive(false);

            if (menu_bu.marker_popup.image.sprite != null)
            {
                Resources.UnloadAsset(menu_bu.marker_popup.image.sprite);
                menu_bu.marker_popup.image.sprite = null;
            }
        }

        if (menu_bu.reg_input_group.GetComponent<CanvasRenderer>().GetComponent<RawImage>().texture == null)
        {
            menu_bu.reg_input_group.GetComponent<CanvasRenderer>().GetComponent<RawImage>().texture = Resources.Load<Texture2D>("pics/reg_bg");
        }
        if (menu_bu.reg_input_title.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite == null)
        {
            menu_bu.reg_input_title.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = Resources.Load<Sprite>("pics/reg_input_bg");
        }
        if (menu_bu.reg_input_help.texture == null)
        {
            menu_bu.reg_input_help.texture = Resources.Load<Texture2D>("pics/reg_sn_help");
        }

        // Only the first key is tested, because all key sprites are loaded together in this loop.
        if (menu_bu.reg_num[0].image.sprite == null)
        {
            for (int i = 0; i < menu_bu.reg_num.Length; i++)
            {
                menu_bu.reg_num[i].image.sprite = Resources.Load<Sprite>(menu_bu.reg_num_path[i]);
            }
        }
        menu_bu.reg_input_group.SetActive(true);

        // handle hand_ico
        menu_bu.hand_ico.SetActive(true);
        StartCoroutine(_handle_hand_ico());

        uiSets.main_note.GetComponent<Text>().text = string.Empty;
        
        menu_bu.Input_SN.text = string.Empty;
        
        reg_tmp_str = string.Empty;
        
        reg_push_str = string.Empty;
        
        reg_checking = false;

        //start to play audio

        if (UIAudio.audio_reg_note != null && !UIAudio.audio_reg_note.isPlaying) UIAudio.audio_reg_note.Play();
    }

    /// <summary>
    /// Hides the hand hint on the first key press. Before appending, it adds a space to the display
    /// when the raw digits already number 4, 8 or 12, so 16 digits show as four groups of four.
    /// reg_push_str keeps digits only, and that is what gets sent.
    /// </summary>
    private void _handle_reg_text()
    {
        if (menu_bu.hand_ico.activeSelf)
        {
            menu_bu.hand_ico.SetActive(false);
        }

        switch (reg_push_str.Length)
        {
            case 4:
            case 8:
            case 12:
                menu_bu.Input_SN.text += " ";
                break;
        }
        reg_push_str += reg_tmp_str;
        menu_bu.Input_SN.text += reg_tmp_str;
        uiSets.main_note.GetComponent<Text>().text = string.Empty;
    }

    /// <summary>
    /// Runs after reg_push_str has already lost its last digit. If the new length is 4, 8 or 12,
    /// the removed digit had a separator space before it, so two characters go. For example,
    /// display "1234 5" with digits "12345" becomes "1234".
    /// </summary>
    private void _handle_reg_text_del()
    {
        string strt = menu_bu.Input_SN.text;
        switch (reg_push_str.Length)
        {
            case 4:
            case 8:
            case 12:
                menu_bu.Input_SN.text = strt.Substring(0, strt.Length - 2);
                break;
            default:
                menu_bu.Input_SN.text = strt.Substring(0, strt.Length - 1);
                break;
        }
        uiSets.main_note.GetComponent<Text>().text = string.Empty;
    }

    /// <summary>
    /// Does nothing on empty input. Editing the code also re-allows a server check.
    /// </summary>
    public void bu_reg_in_del()
    {
        if (reg_push_str.Length < 1)
            return;
        reg_push_str = reg_push_str.Substring(0, reg_push_str.Length - 1);
        _handle_reg_text_del();
        reg_checking = false;
    }

    /// <summary>
    /// Each digit button stores its digit in reg_tmp_str and lets _handle_reg_text append it.
    /// </summary>
    public void bu_reg_in_0()
    {
        reg_tmp_str = "0";
        _handle_reg_text();
    }

    public void bu_reg_in_1()
    {
        reg_tmp_str = "1";
        _handle_reg_text();
    }

    public void bu_reg_in_2()
    {
        reg_tmp_str = "2";
        _handle_reg_text();
    }

    public void bu_reg_in_3()
    {
        reg_tmp_str = "3";
        _handle_reg_text();
    }

    public void bu_reg_in_4()
    {
        reg_tmp_str = "4";
        _handle_reg_text();
    }

    public void bu_reg_in_5()
    {
        reg_tmp_str = "5";
        _handle_reg_text();
    }

    public void bu_reg_in_6()
    {
        reg_tmp_str = "6";
        _handle_reg_text();
    }

    public void bu_reg_in_7()
    {
        reg_tmp_str = "7";
        _handle_reg_text();
    }

    public void bu_reg_in_8()
    {
        reg_tmp_str = "8";
        _handle_reg_text();
    }

    public void bu_reg_in_9()
    {
        reg_tmp_str = "9";
        _handle_reg_text();
    }

    /// <summary>
    /// Opens the link stored by acc_server_upgrade after a short delay. An empty link is logged and
    /// nothing opens.
    /// </summary>
    IEnumerator _goto_upgrade_page()
    {
        yield return new WaitForSeconds(0.1f);
        if (string.IsNullOrEmpty(upgrade_www_text))
        {
            Debug.Log("get wrong link url");
            yield break;
        }
        // Launch the URL
        Application.OpenURL(upgrade_www_text);
    }

    /// <summary>
    /// Hides the upgrade button and flag first, so the offer disappears once it has been taken.
    /// </summary>
    public void bu_upgrade_goto()
    {
        bu_upgrade.SetActive(false);
        flag_upgrade.SetActive(false);
        StartCoroutine(_goto_upgrade_page());
    }

    /// <summary>
    /// Trims and lower-cases the text, then rejects anything whose first characters are not "http"
    /// followed by 's' or ':'. It indexes up to position 6, so it expects at least seven
    /// characters.
    /// </summary>
    bool _is_right_url(string turl)
    {
        string tmp_str = turl.Trim();
        tmp_str = tmp_str.ToLower();
        if (tmp_str[0] != 'h') return false;
        if (tmp_str[1] != 't') return false;
        if (tmp_str[2] != 't') return false;
        if (tmp_str[3] != 'p') return false;
        if (tmp_str[4] != 's' && tmp_str[4] != ':') return false;
        if (tmp_str[5] != ':' && tmp_str[5] != '/') return false;
        if (tmp_str[6] != '/' && tmp_str[5] != '/') return false;

        return true;
    }

    /// <summary>
    /// Posts the version form to upgrade_url. A response longer than five characters that passes
    /// _is_right_url is kept as the upgrade link, and the upgrade button and flag are shown. Errors
    /// are only logged. www is disposed on every path.
    /// </summary>
    IEnumerator acc_upgrade_server(WWWForm form)
    {
        WWW www = new WWW(upgrade_url, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            if (www.text.Length > 5 && _is_right_url(www.text))
            {
                upgrade_www_text = www.text;
                bu_upgrade.SetActive(true);
                flag_upgrade.SetActive(true);
            }
        }

        // clear 
        www.Dispose();
    }

    /// <summary>
    /// Sends the app version, under the field name held in put_version_str, to the upgrade check.
    /// </summary>
    private void _acc_upgrade_setting()
    {
        WWWForm form = new WWWForm();
        form.AddField(put_version_str, my_version.text);
        StartCoroutine(acc_upgrade_server(form));
    }

    /// <summary>
    /// Posts the device model to the normal or test endpoint, chosen by test_server_flag. The body
    /// is searched as plain text for "200" (enable fx and recording), then "201" (recording only),
    /// then "202" (fx only); the first match wins. Flags are only ever set to 1 here and are saved
    /// unless in PC debug mode.
    /// </summary>
    IEnumerator acc_fx_server()
    {
        string tmp_url = null;
        WWWForm form = new WWWForm();

        form.AddField("deviceModel", SystemInfo.deviceModel);
        
        if (!test_server_flag.activeSelf)
        {
            tmp_url = dev_url;
        }
        else
        {
            tmp_url = test_dev_url;
        }

        UnityWebRequest web_rq = UnityWebRequest.Post(tmp_url, form);
        yield return web_rq.Send();

        if (web_rq.isError)
        {
            Debug.Log(web_rq.error);
        }
        else
        {
            int found_index = web_rq.downloadHandler.text.IndexOf("200");
            if (found_index >= 0)
            {
                fx_on = 1;
                rec_on = 1;

                // Applies the new fx flag immediately; the recording flag is only stored.
                _fresh_fx_setting();
                if (!Debug_on_pc)
                {
                    PlayerPrefs.SetInt("FX_ENABLE", fx_on);
                    PlayerPrefs.SetInt("VREC_ENABLE", rec_on);
                }
            }
            else
            {
                found_index = web_rq.downloadHandler.text.IndexOf("201");
                if (found_index >= 0)
                {
                    rec_on = 1;
                    if (!Debug_on_pc)
                        PlayerPrefs.SetInt("VREC_ENABLE", rec_on);
                }
                else
                {
                    found_index = web_rq.downloadHandler.text.IndexOf("202");
                    if (found_index >= 0)
                    {
                        fx_on = 1;
                        _fresh_fx_setting();
                        if (!Debug_on_pc)
                            PlayerPrefs.SetInt("FX_ENABLE", fx_on);
                    }
                }
            }
        }

        web_rq.Dispose();
        web_rq = null;
    }

    /// <summary>
    /// Posts a ping to the normal or test endpoint. A reply containing "ok" in any letter case
    /// activates mob_sdk and sets ssdk_ready, which _sync_works_reset uses to show the video and
    /// word buttons.
    /// </summary>
    IEnumerator acc_ping_server()
    {
        string tmp_url = null;
        WWWForm form = new WWWForm();

        form.AddField("ping", string.Empty);

        if (!test_server_flag.activeSelf)
        {
            tmp_url = ping_url;
        }
        else
        {
            tmp_url = test_ping_url;
        }

        UnityWebRequest web_rq = UnityWebRequest.Post(tmp_url, form);
        yield return web_rq.Send();

        if (web_rq.isError)
        {
            Debug.Log(web_rq.error);
        }
        else
        {
            Debug.Log("dev: ping_server return :" + web_rq.downloadHandler.text);
            int found_index = web_rq.downloadHandler.text.ToLower().IndexOf("ok");
            if (found_index >= 0)
            {
                mob_sdk.SetActive(true);
                ssdk_ready = true;
            }
        }

        web_rq.Dispose();
        web_rq = null;
    }

    /// <summary>
    /// reg_checking guards against sending twice, and acc_server_new clears it when finished. The
    /// typed digits are copied to reg_id_save, which acc_server_new stores only on success. The
    /// form carries the code, version and device details, with osFamily fixed.
    /// </summary>
    public void bu_reg_check_sn()
    {
        if (reg_checking)
            return;

        WWWForm form = new WWWForm();

        string reg_id_str = reg_push_str;
        reg_id_save = reg_id_str;

        uiSets.main_note.GetComponent<Text>().text = string.Empty;

        form.AddField("checkCode", reg_id_str);
        form.AddField(put_version_str, my_version.text);
        form.AddField("soft_uid", soft_uid_s);
        form.AddField("deviceModel", SystemInfo.deviceModel);
        form.AddField("deviceName", SystemInfo.deviceName);
        form.AddField("deviceUid", SystemInfo.deviceUniqueIdentifier);
        form.AddField("os", SystemInfo.operatingSystem);
        form.AddField("osFamily", "Android");

        reg_checking = true;

        Debug.Log("dev: befor checkCode ");

        if (!upload_spinner.activeSelf)
        {
            upload_spinner.SetActive(true);
        }

        StartCoroutine(acc_server_new(form));
    }

    /// <summary>
    /// Sends the registration form to the normal or test endpoint and hides the spinner once a
    /// reply or error arrives. A network error shows a connection message and skips parsing.
    /// Otherwise the body is parsed as JSON, and return_code is matched by substring: "200" is
    /// tested first and wins, then "302" (attempts used up), then "301" (server message or invalid
    /// code). Other codes change nothing.
    /// </summary>
    IEnumerator acc_server_new(WWWForm form)
    {
        string tmp_url = null;
        string rst = null;
        JSONNode jsonret = null;

        Debug.Log("dev: send checkCode ");

        if (!test_server_flag.activeSelf)
        {
            tmp_url = url;
        }
        else
        {
            tmp_url = test_url;
        }

        UnityWebRequest web_rq = UnityWebRequest.Post(tmp_url, form);
        yield return web_rq.Send();

        Debug.Log("dev: receive checkCode ");

        if (upload_spinner.activeSelf)
        {
            upload_spinner.SetActive(false);
        }

        if (web_rq.isError)
        {
            Debug.Log(web_rq.error);
            uiSets.main_note.GetComponent<Text>().text = "请检查网络连接";
            rst = null;
        }
        else
        {
            rst = web_rq.downloadHandler.text;
            Debug.Log(rst);
        }

        web_rq.Dispose();
        web_rq = null;

        if (rst != null)
        {
            try
            {
                // Parse failures are logged and leave jsonret null, so no code branch runs.
                jsonret = JSON.Parse(rst);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());
            }
        }

        if (jsonret != null)
        {
            string return_code = jsonret["return_code"];

            if (return_code != null)
            {
                Debug.Log(return_code);
                int found_index = return_code.IndexOf("200");
                int found_index2 = return_code.IndexOf("301");
                int found_index3 = return_code.IndexOf("302");
                if (found_index >= 0)
                {
                    // Success path: saves and shows the code, sets RegDone, switches the menu to
                    // its registered layout and plays the success sound.
                    if (!Debug_on_pc)
                        PlayerPrefs.SetString(reg_id_path, reg_id_save);

                    reg_value.text = reg_id_save;
                    reg_title.SetActive(true);
                    RegDone = true;
                    reg_id = reg_id_save;
                    uiSets.main_note.GetComponent<Text>().text = "验证成功";

                    menu_bu.layout_for_reg_done();

                    if (UIAudio.audio_reg_done != null && !UIAudio.audio_reg_done.isPlaying)
                        UIAudio.audio_reg_done.Play();

                    // Waits one frame end, or two while the input group is still visible, before
                    // continuing with file and network work.
                    yield return new WaitForEndOfFrame();

                    if (menu_bu.reg_input_group.activeSelf)
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    string user_id = jsonret["user_id"];

                    if (string.IsNullOrEmpty(user_id))
                    {
                        Debug.Log("dev: no user ID got");
                    }
                    else
                    {
                        PlayerPrefs.SetString(user_id_path, user_id);
                    }

                    // The old logo file is removed before downloading, so a failed download leaves
                    // no stale logo on disk.
                    if (File.Exists(logo_pic_path))
                    {
                        File.Delete(logo_pic_path);
                    }

                    // The remaining-attempts count, if present, is shown after a two-second delay
                    // through showMsg_delay.
                    string life_num = jsonret["left_num"];
                    if (life_num != null)
                    {
                        StartCoroutine(showMsg_delay("剩余验证次数：" + life_num, 2.0f));
                    }

                    string logo_url = jsonret["qrcode"];
                    if (logo_url != null)
                    {
                        UnityWebRequest logo_www = UnityWebRequest.Get(logo_url);
                        yield return logo_www.Send();
                        if (logo_www.isError)
                        {
                            Debug.Log(logo_www.error);
                        }
                        else
                        {
                            // The starting size is replaced by LoadImage with the downloaded
                            // image's real size. The image is then re-encoded as JPG, saved, and
                            // applied to the scan logo.
                            Texture2D tex = new Texture2D(240, 240, TextureFormat.RGB24, false);
                            tex.LoadImage(logo_www.downloadHandler.data);
                            mat_logo.mainTexture = tex;

                            // save file
                            var bytes = tex.EncodeToJPG();
                            File.WriteAllBytes(logo_pic_path, bytes);
                            scan_logo.GetComponent<Image>().material = mat_logo;
                        }

                        logo_www.Dispose();
                        logo_www = null;
                    }

                    // Enabling vod_get lets _sync_works_reset use gallery video URLs from now on.
                    if (!vod_get.activeSelf)
                    {
                        vod_get.SetActive(true);
                    }
                }
                else
                {
                    if (found_index3 >= 0)
                    {
                        // Both failure codes reset reg_id to reg_id_none and clear RegDone.
                        uiSets.main_note.GetComponent<Text>().text = "验证次数已满"; ;
                        reg_id = reg_id_none;
                        RegDone = false;
                    }

                    if (found_index2 >= 0)
                    {
                        string reasons = jsonret["msg"];
                        if (reasons != null)
                        {
                            uiSets.main_note.GetComponent<Text>().text = reasons;
                        }
                        else
                        {
                            uiSets.main_note.GetComponent<Text>().text = "无效验证码";
                        }
                        reg_id = reg_id_none;
                        RegDone = false;
                    }
                }
            }
        }

        // Reached on every path, including network and parse failures, so a new check is always
        // possible afterwards.
        reg_checking = false;
    }

    /// <summary>
    /// Stops the running AR camera, then starts device 0 (back) or 1 (front). freeze_cam gets the
    /// same pose either way, while cam_front and the switch icon follow the chosen camera.
    /// </summary>
    private void _switch_ar_camera(int back_front)
    {
        _stop_ar_camera();
        if (back_front == 0)
        {
            _start_ar_camera(0);
            freeze_cam.transform.position = new Vector3(0, 26, -30);
            freeze_cam.transform.localRotation = Quaternion.Euler(20, 0, 0);
            cam_front = false;

            ScanUI.bu_switch.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_cam_back;
        }
        else
        {
            _start_ar_camera(1);
            freeze_cam.transform.position = new Vector3(0, 26, -30);
            freeze_cam.transform.localRotation = Quaternion.Euler(20, 0, 0);
            cam_front = true;

            ScanUI.bu_switch.GetComponent<CanvasRenderer>().GetComponent<Image>().material = UIMaterial.mat_cam_front;
        }
    }

    /// <summary>
    /// Sets overUI before the _can_play check, then toggles to whichever camera cam_front says is
    /// not currently in use.
    /// </summary>
    public void bu_scan_switch_camera()
    {
        overUI = 1;
        if (!_can_play())
            return;

        UIAudio.audio_switch.Play();

        if (cam_front)
        {
            _switch_ar_camera(0);
        }
        else
        {
            _switch_ar_camera(1);
        }
    }
}
