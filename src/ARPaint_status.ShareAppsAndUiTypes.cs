/*
 * Handles what happens after the parent-check dialogs close, checks the device for installed
 * sharing apps and for media volume, and lays out the photo and video share panels. It also holds
 * the serializable helper types that keep scene references and load and unload their sprites,
 * textures and materials from Resources. test_end is the entry point once a dialog closes: it
 * picks one of three branches by which UI is showing. In the scan state it opens or exits the
 * share panel chosen by ans_type. The two _layout_share_* methods query the Android package
 * manager through IsAppInstalled and space the button row by how many buttons they enable. Several
 * helper types pair a load step with an unload step that releases the same assets, so each load is
 * expected to be followed by its unload before reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;
using System;

public partial class ARPaint_status : MonoBehaviour {
    /// <summary>
    /// Clears isSharing first in every branch. Branch order matters: an active ui_ending wins over
    /// the scan state, and any other state is treated as the registration prompt.
    /// </summary>
    public void test_end(int ans){
        isSharing = false;
        if(ui_ending.activeSelf){
            // In the ending branch a zero ans only hides the dialog; a positive ans resumes only
            // when for_parents_eye.get_ans accepts it.
            for_parents_eye.hide_me();
            if(ans > 0 && for_parents_eye.get_ans(ans)){
                _resume_from_eye();
            }
        }else if(cur_game_stat == GameState.IN_SCAN){
            for_parents.hide_me();
            // A zero ans leaves sharing through the exit path for the current ans_type (1 photo, 2
            // video). It returns before get_ans is consulted.
            if(ans == 0){
                switch(ans_type){
                case 1:
                    share_exit_only();
                    break;
                case 2:
				    bu_share_video_exit_only();
                    break;
                }
                return;
            }
            if(for_parents.get_ans(ans)){
                switch(ans_type){
                case 1:
                    // The background sprite is loaded only when empty, so reopening the panel
                    // reuses the sprite already set.
                    if(share_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite == null){
                        share_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = Resources.Load("pics/share_bg",typeof(Sprite)) as Sprite;
                    }
                    share_panel.SetActive(true);
                    break;
                case 2:
					if(share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite == null){
						share_video_panel.GetComponent<CanvasRenderer>().GetComponent<Image>().sprite = Resources.Load("pics/share_bg",typeof(Sprite)) as Sprite;
					}
					share_video_panel.SetActive(true);
                    break;
                }
            }else{
                // A rejected answer takes the same exit path as a zero answer.
                switch(ans_type){
                case 1:
                    share_exit_only();
                    break;
                case 2:
					bu_share_video_exit_only();
                    break;
                }
            }
        }else{
            // The registration branch tears down the notes object and, if shown, the registration
            // group and its popup sprite. It also unloads for_parents_reg before looking at ans,
            // so this cleanup happens even when ans is zero.
            for_parents_reg.hide_me();
            _ui_obj_unload(menu_bu.bu_notes);
            if(menu_bu.reg_group.activeSelf){
				menu_bu.reg_group.SetActive(false);
				if(menu_bu.marker_popup.image.sprite != null){
					Resources.UnloadAsset(menu_bu.marker_popup.image.sprite);
					menu_bu.marker_popup.image.sprite = null;
				}
            }
            for_parents_reg.unload();
            if(ans == 0){
                return;
            }
            if(for_parents_reg.get_ans(ans)){
				// An accepted answer opens the page in the external browser.
				Application.OpenURL("http://www.shop.example/experience1.html");
            }
        }
    }
    private bool IsWechatInstalled()  //检查微信是否已安装
    {  
        return IsAppInstalled("com.tencent.mm");
    }  
    private bool IsWeiboInstalled()  //检查微博是否已安装
    {  
        return IsAppInstalled("com.sina.weibo");
    }  
    private bool IsQQInstalled()  //检查QQ是否已安装
    {  
        // Counts as installed when either of the two package ids is present.
        return (IsAppInstalled("com.tencent.mobileqq") ||IsAppInstalled("com.tencent.qqlite"));
    } 
    private bool IsQQZoneInstalled()  //检查QQ空间是否已安装
    {  
        return IsAppInstalled("com.qzone");
    }  
    /// <summary>
    /// Asks the Android PackageManager, reached through UnityPlayer.currentActivity, for the
    /// application info of bundleId with flags 0. A missing package makes the Java call throw; the
    /// empty catch absorbs it, so appInfo stays null and the result is false. This path relies on
    /// the Android UnityPlayer class existing.
    /// </summary>
    private bool IsAppInstalled(string bundleId){  
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");  
        AndroidJavaObject packageManager=currentActivity.Call<AndroidJavaObject>("getPackageManager");  
        AndroidJavaObject appInfo=null;  
        try{  
            appInfo=packageManager.Call<AndroidJavaObject>("getApplicationInfo",bundleId,0);  
        }catch(Exception){  
        }  
        if(appInfo!=null){  
            return true;  
        }  
        return false;  
    }
    private int GetSystemVolume(){  //获取手机音量
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");  
        // "audio" is the Android audio service name, and stream 3 is the music stream, so this
        // reads media volume rather than ringer volume.
        AndroidJavaObject context= currentActivity.Call<AndroidJavaObject>("getSystemService", "audio");
        int currentVolume= context.Call<int>("getStreamVolume", 3);
        int maxVolume= context.Call<int>("getStreamMaxVolume", 3);
        // Integer maths scales the volume to tenths, rounding down, and more than 4 tenths counts
        // as audible. With max 15, current 7 gives 70/15 = 4 and returns 0, while current 8 gives
        // 80/15 = 5 and returns 1.
        if(currentVolume*10/maxVolume > 4){
            return 1;
        }else{
            return 0;
        }
    }
    /// <summary>
    /// True whenever GetSystemVolume reports 0, so a nonzero volume at or below about half the
    /// maximum also counts as muted.
    /// </summary>
    private bool is_sys_audio_mute(){
        if(GetSystemVolume() > 0){
            return false;
        }
        return true;
    }
    public void bu_notes_hide(){
        _ui_obj_unload(menu_bu.bu_notes);
        // note_retry counts how many times the notes were dismissed here.
        note_retry ++;
    }
    /// <summary>
    /// Enables only the photo share buttons whose app is installed and counts them. The first check
    /// enables two buttons and adds 2, the others add one each, so num runs from 0 to 5. Returns
    /// false when nothing is installed, leaving every button hidden and the spacing untouched.
    /// </summary>
    private bool _layout_share_photo_panel(){
        int num = 0;
        float spacing = 30f;
        if(IsWechatInstalled()){
            ScanUI.bu_weixin.SetActive(true);
            ScanUI.bu_weixin_m.SetActive(true);
            num += 2;
        }else{
            ScanUI.bu_weixin.SetActive(false);
            ScanUI.bu_weixin_m.SetActive(false);
        }
        if(IsWeiboInstalled()){
            ScanUI.bu_weibo.SetActive(true);
            num ++;
        }else{
            ScanUI.bu_weibo.SetActive(false);
        }
        if(IsQQInstalled()){
            ScanUI.bu_qq.SetActive(true);
            num ++;
        }else{
            ScanUI.bu_qq.SetActive(false);
        }
        if(IsQQZoneInstalled()){
            ScanUI.bu_qq_z.SetActive(true);
            num ++;
        }else{
            ScanUI.bu_qq_z.SetActive(false);
        }
        // Fewer buttons get wider gaps. For example, the first check plus one other passing gives
        // num 3 and spacing 120. For num 0 the default 30 stays, but the method returns before it
        // is applied.
        switch(num){
        case 1:
        case 2:
            spacing = 180f;
            break;
        case 3:
            spacing = 120f;
            break;
        case 4:
            spacing = 80f;
            break;
        case 5:
            spacing = 30f;
            break;
        }
        if(num == 0){
            Debug.Log("devlog: _layout_share_photo_panel exit false");
            return false;
        }
        // Spacing is set only if the panel has a HorizontalLayoutGroup child; the true result does
        // not depend on finding one.
        if(share_panel.GetComponentInChildren<HorizontalLayoutGroup>() != null){
            share_panel.GetComponentInChildren<HorizontalLayoutGroup>().spacing = spacing;
        }
        Debug.Log("devlog: _layout_share_photo_panel exit true");
        return true;
    }
    /// <summary>
    /// Same rules as _layout_share_photo_panel, applied to the v_ buttons of the video share panel
    /// and its layout group.
    /// </summary>
    private bool _layout_share_video_panel(){
        int num = 0;
        float spacing = 30f;
        if(IsWechatInstalled()){
            ScanUI.v_bu_weixin.SetActive(true);
            ScanUI.v_bu_weixin_m.SetActive(true);
            num += 2;
        }else{
            ScanUI.v_bu_weixin.SetActive(false);
            ScanUI.v_bu_weixin_m.SetActive(false);
        }
        if(IsWeiboInstalled()){
            ScanUI.v_bu_weibo.SetActive(true);
            num ++;
        }else{
            ScanUI.v_bu_weibo.SetActive(false);
        }
        if(IsQQInstalled()){
            ScanUI.v_bu_qq.SetActive(true);
            num ++;
        }else{
            ScanUI.v_bu_qq.SetActive(false);
        }
        if(IsQQZoneInstalled()){
            ScanUI.v_bu_qq_z.SetActive(true);
            num ++;
        }else{
            ScanUI.v_bu_qq_z.SetActive(false);
        }
        switch(num){
        case 1:
        case 2:
            spacing = 180f;
            break;
        case 3:
            spacing = 120f;
            break;
        case 4:
            spacing = 80f;
            break;
        case 5:
            spacing = 30f;
            break;
        }
        if(num == 0){
            Debug.Log("devlog: _layout_share_video_panel exit false");
            return false;
        }
        if(share_video_panel.GetComponentInChildren<HorizontalLayoutGroup>() != null){
            share_video_panel.GetComponentInChildren<HorizontalLayoutGroup>().spacing = spacing;
        }
        Debug.Log("devlog: _layout_share_video_panel exit true");
        return true;
    }
    [Serializable]
    private class PlaceObjs{
        public GameObject[] tree;
        public GameObject[] flower;
        public GameObject[] other;
        public string[] tree_path;
        public string[] flower_path;
        public string[] other_path;
        private List<Material> mat_tree_list = new List<Material>();
        private List<Material> mat_flower_list = new List<Material>();
        private List<Material> mat_other_list = new List<Material>();
        /// <summary>
        /// Each path array must be at least as long as its object array. The lists are indexed by
        /// the loop counter, so they are expected to be empty on entry, as unload leaves them.
        /// </summary>
        public void load(Material m_tree,Material m_flower,Material m_texture){
            for(int i=0;i<tree.Length;i++){
				mat_tree_list.Add((Material)Material.Instantiate(m_tree));
				mat_tree_list[i].mainTexture = Resources.Load(tree_path[i],typeof(Texture2D)) as Texture2D;
				tree[i].GetComponent<Renderer>().material = mat_tree_list[i];
            }
            for(int i=0;i<flower.Length;i++){
				mat_flower_list.Add((Material)Material.Instantiate(m_flower));
				mat_flower_list[i].mainTexture = Resources.Load(flower_path[i],typeof(Texture2D)) as Texture2D;
				flower[i].GetComponent<Renderer>().material = mat_flower_list[i];
            }
            for(int i=0;i<other.Length;i++){
				mat_other_list.Add((Material)Material.Instantiate(m_texture));
				mat_other_list[i].mainTexture = Resources.Load(other_path[i],typeof(Texture2D)) as Texture2D;
				other[i].GetComponent<Renderer>().material = mat_other_list[i];
            }
        }
        public void unload(){
            // A group is released only if it has objects and loaded materials. Each texture is
            // unloaded, the renderer slot cleared and the material copy destroyed, then the list
            // is emptied so load can run again.
            if(tree.Length>0 && mat_tree_list.Count>0){
                for(int i=0;i<tree.Length;i++){
                    Resources.UnloadAsset(mat_tree_list[i].mainTexture);
                    tree[i].GetComponent<Renderer>().material = null;
					DestroyImmediate(mat_tree_list[i]);
                }
                mat_tree_list.Clear();
            }
            if(flower.Length>0 && mat_flower_list.Count>0){
                for(int i=0;i<flower.Length;i++){
                    Resources.UnloadAsset(mat_flower_list[i].mainTexture);
                    flower[i].GetComponent<Renderer>().material = null;
					DestroyImmediate(mat_flower_list[i]);
                }
                mat_flower_list.Clear();
            }
            if(other.Length>0 && mat_other_list.Count>0){
                for(int i=0;i<other.Length;i++){
                    Resources.UnloadAsset(mat_other_list[i].mainTexture);
                    other[i].GetComponent<Renderer>().material = null;
					DestroyImmediate(mat_other_list[i]);
                }
                mat_other_list.Clear();
            }
        }
    }
    [Serializable]
    private class ani_ctl{
        private bool[] _eat = new bool[4];
        private bool[] _drink = new bool[2];
        private bool[] _hunt = new bool[3];
        private bool[] _play = new bool[6];
        /// <summary>
        /// Out-of-range indexes are ignored without throwing, for this and the other three setters.
        /// </summary>
        public void set_eat(int idx,bool val){
            if(idx<0 || idx>=_eat.Length){
                return;
            }
            _eat[idx] = val;
        }
        public void set_drink(int idx,bool val){
            if(idx<0 || idx>=_drink.Length){
                return;
            }
            _drink[idx] = val;
        }
        public void set_hunt(int idx,bool val){
            if(idx<0 || idx>=_hunt.Length){
                return;
            }
            _hunt[idx] = val;
        }
        public void set_play(int idx,bool val){
            if(idx<0 || idx>=_play.Length){
                return;
            }
            _play[idx] = val;
        }
        /// <summary>
        /// Returns the lowest set index, or -1 when none is set; flags at 1 and 3 give 1. The other
        /// getters work the same way.
        /// </summary>
        public int get_eat(){
            for(var i=0;i<_eat.Length;i++){
                if(_eat[i]){
                    return i;
                }
            }
            return -1;
        }
        public int get_drink(){
            for(var i=0;i<_drink.Length;i++){
                if(_drink[i]){
                    return i;
                }
            }
            return -1;
        }
        public int get_hunt(){
            for(var i=0;i<_hunt.Length;i++){
                if(_hunt[i]){
                    return i;
                }
            }
            return -1;
        }
        public int get_play(){
            for(var i=0;i<_play.Length;i++){
                if(_play[i]){
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Clears every flag in all four groups.
        /// </summary>
        public void init(){
            for(var i=0;i<_eat.Length;i++){
                _eat[i] = false;
            }
            for(var i=0;i<_drink.Length;i++){
                _drink[i] = false;
            }
            for(var i=0;i<_hunt.Length;i++){
                _hunt[i] = false;
            }
            for(var i=0;i<_play.Length;i++){
                _play[i] = false;
            }
        }
        /// <summary>
        /// Counts set flags across all groups, so the result runs from 0 to 15.
        /// </summary>
        public int get_ani_num(){
            var num = 0;
            for(var i=0;i<_eat.Length;i++){
                if(_eat[i]){
                    num ++;
                }
            }
            for(var i=0;i<_drink.Length;i++){
                if(_drink[i]){
                    num ++;
                }
            }
            for(var i=0;i<_hunt.Length;i++){
                if(_hunt[i]){
                    num ++;
                }
            }
            for(var i=0;i<_play.Length;i++){
                if(_play[i]){
                    num ++;
                }
            }
            return num;
        }
    }
    [Serializable]
    public class UI_BUTTON{
        public GameObject bu_quit_app;
        public GameObject bu_videos;
        public GameObject bu_scan;
        public GameObject bu_works;
        public GameObject reg_group;
        public Button marker_popup;
        public GameObject reg_input_group;
        public GameObject reg_input_title;
        public RawImage reg_input_help;
        public GameObject bu_setting;
        public GameObject bu_explain;
        public InputField Input_SN;
        public GameObject hand_ico;
        public Button[] reg_num;
        public string[] reg_num_path;
		public GameObject bu_works_en; 
		public GameObject bu_works_del; 
		public GameObject bu_works_word; 
		public GameObject bu_works_video; 
        public GameObject bu_works_language;
        public GameObject bu_works_language_en;
        public GameObject bu_works_language_py;
        public Button bu_works_diy; 
        public GameObject bu_notes;

        /// <summary>
        /// Toggles the works-view tool buttons together; bu_works_diy is not affected.
        /// </summary>
        public void _layout_works_bu_show(bool to_show){
            bu_works_del.SetActive(to_show);
			bu_works_en.SetActive(to_show);
			bu_works_video.SetActive(to_show);
			bu_works_word.SetActive(to_show);
            bu_works_language.SetActive(to_show);
            bu_works_language_en.SetActive(to_show);
            bu_works_language_py.SetActive(to_show);
        }
        /// <summary>
        /// Shows the main menu buttons plus the registration group while keeping the serial input
        /// hidden. The popup sprite is loaded only if absent.
        /// </summary>
        public void layout_for_unreg(){
            bu_setting.SetActive(true);
            bu_videos.SetActive(true);
            bu_works.SetActive(true);
            bu_explain.SetActive(true);
            bu_scan.SetActive(true);
            reg_input_group.SetActive(false);
            Input_SN.gameObject.SetActive(false);
            if(marker_popup.image.sprite == null){
                marker_popup.image.sprite = Resources.Load("pics/pop_up_bg",typeof(Sprite)) as Sprite;
            }
            reg_group.SetActive(true);
        }
        /// <summary>
        /// Shows the same menu as layout_for_unreg but hides the registration group. It releases
        /// and nulls the popup sprite, so a later layout_for_unreg loads it again.
        /// </summary>
        public void layout_for_reg_done(){
            bu_setting.SetActive(true);
            bu_videos.SetActive(true);
            bu_works.SetActive(true);
            bu_explain.SetActive(true);
            bu_scan.SetActive(true);
            reg_input_group.SetActive(false);
            Input_SN.gameObject.SetActive(false);
            reg_group.SetActive(false);
            if(marker_popup.image.sprite != null){
                Resources.UnloadAsset(marker_popup.image.sprite);
                marker_popup.image.sprite = null;
            }
        }
    }
    [Serializable]
    internal class UI_DES{
        public UnityEngine.UI.Image img_title;
        public string path_title;
        public List<Image> img_des = new List<Image>();
        public List<string> path_des = new List<string>();
        /// <summary>
        /// The loop counter is kept as a field rather than a local.
        /// </summary>
        private int i;
        public void load(){
            img_title.sprite = Resources.Load("pics/"+path_title,typeof(Sprite)) as Sprite;
            for(i=0;i<img_des.Count;i++){
                img_des[i].sprite = Resources.Load("pics/"+path_des[i],typeof(Sprite)) as Sprite;
            }
        }
        public void load_des(int img_idx,int path_idx){
            img_des[img_idx].sprite = Resources.Load("pics/"+path_des[path_idx],typeof(Sprite)) as Sprite;
        }
        public void unload_des(int img_idx){
            Resources.UnloadAsset(img_des[img_idx].sprite);
            img_des[img_idx].sprite = null;
        }
        /// <summary>
        /// Releases the title and every image sprite that is set and nulls each one, so calling
        /// clean twice does nothing the second time.
        /// </summary>
        public void clean(){
            if(img_title.sprite != null){
                Resources.UnloadAsset(img_title.sprite);
                img_title.sprite = null;
            }
            foreach(Image img in img_des){
                if(img.sprite != null){
                    Resources.UnloadAsset(img.sprite);
                    img.sprite = null;
                }
            }
        }
    }
    [Serializable]
    public class UI_SET{    //显示和隐藏主菜单和其他的ui界面
        public GameObject main_canvas;
        public GameObject scan_canvas;
        public GameObject ui_home;
        public GameObject ui_about;
        public GameObject ui_works;
        public GameObject ui_share;
        public GameObject ui_des;
        public GameObject ui_des_bu1;
        public GameObject ui_des_bu2;
        public GameObject ui_des_bu3;
        public GameObject ui_videos;
        public Text main_note;
        public GameObject notes_in_works;
        public GameObject Notes_in_home;
        public GameObject Text_ios;
        public GameObject Text_android;
        public Button ui_esc;
        public RawImage home_title;
        public Button bu_scan;
        public Button bu_works;
        public Button bu_videos;
        public Button bu_setting;
        public Button bu_helps;
        public Button[] set_bu_obj;
        public string[] set_bu_path;
        /// <summary>
        /// set_bu_obj needs at least as many entries as set_bu_path. These paths are used as given,
        /// without the pics/ prefix.
        /// </summary>
        public void set_ui_load(){
            for(var i=0;i<set_bu_path.Length;i++){
                set_bu_obj[i].image.sprite = Resources.Load(set_bu_path[i],typeof(Sprite)) as Sprite;
            }
        }
        public void set_ui_unload(){
            for(var i=0;i<set_bu_obj.Length;i++){
                _unload_sprite(set_bu_obj[i].image.sprite);
            }
        }
        /// <summary>
        /// Loads the title texture and the five home button sprites on every show; home_hide
        /// releases them.
        /// </summary>
        public void home_show(){
            home_title.texture = Resources.Load("pics/home_title",typeof(Texture2D)) as Texture2D;
            ui_home.SetActive(true);
            bu_scan.image.sprite = Resources.Load("pics/kaishi",typeof(Sprite)) as Sprite;
            bu_works.image.sprite = Resources.Load("pics/zuop",typeof(Sprite)) as Sprite;
            bu_videos.image.sprite = Resources.Load("pics/ship",typeof(Sprite)) as Sprite;
            bu_setting.image.sprite = Resources.Load("pics/xtsj",typeof(Sprite)) as Sprite;
            bu_helps.image.sprite = Resources.Load("pics/xtbz",typeof(Sprite)) as Sprite;
        }
        /// <summary>
        /// Releases sp when present and skips null.
        /// </summary>
        private void _unload_sprite(Sprite sp){
            if(sp == null){
                return;
            }
            Resources.UnloadAsset(sp);
            sp = null;
        }
        /// <summary>
        /// Hides home and releases the title texture and button sprites, then asks Resources to
        /// unload anything no longer referenced.
        /// </summary>
        public void home_hide(){
            ui_home.SetActive(false);
            if(home_title.texture != null){
                Resources.UnloadAsset(home_title.texture);
                home_title.texture = null;
            }
            _unload_sprite(bu_scan.image.sprite);
            _unload_sprite(bu_works.image.sprite);
            _unload_sprite(bu_videos.image.sprite);
            _unload_sprite(bu_setting.image.sprite);
            _unload_sprite(bu_helps.image.sprite);
            Resources.UnloadUnusedAssets();
        }
        /// <summary>
        /// Starts on the home screen. home_show runs first so its sprites are in place, then every
        /// other panel, the notes and the escape button are hidden and main_note is shown.
        /// </summary>
        public void ui_init(){
            home_show();
            main_canvas.SetActive(true);
            ui_about.SetActive(false);
            ui_works.SetActive(false);
            ui_share.SetActive(false);
            ui_des.SetActive(false);
            ui_des_bu1.SetActive(false);
            ui_des_bu2.SetActive(false);
            ui_des_bu3.SetActive(false);
            ui_videos.SetActive(false);
            main_note.gameObject.SetActive(true);
            Notes_in_home.SetActive(false);
            Text_ios.SetActive(false);
            Text_android.SetActive(false);
            ui_esc.gameObject.SetActive(false);
        }
        /// <summary>
        /// Toggles the home notes together with only the Android text; Text_ios keeps its current
        /// state.
        /// </summary>
        public void show_notes(bool toShow){
            Notes_in_home.SetActive(toShow);
            Text_android.SetActive(toShow);
        }
    }
    [Serializable]
    public class WORKS_UI_SET{
        public RawImage title_bg;
        public RawImage list_bg;
        public RawImage popup_bg;
        public Button bu_next;
        public Button bu_prev;
        public Button bu_word;
        public void ui_init(){
            title_bg.texture = Resources.Load("pics/works_title",typeof(Texture2D)) as Texture2D;
            list_bg.texture = Resources.Load("pics/works_list_bg",typeof(Texture2D)) as Texture2D;
            popup_bg.texture = Resources.Load("pics/popup_bg",typeof(Texture2D)) as Texture2D;
            bu_next.image.sprite = Resources.Load("pics/next",typeof(Sprite)) as Sprite;
            bu_prev.image.sprite = Resources.Load("pics/prev",typeof(Sprite)) as Sprite;
            bu_word.image.sprite = Resources.Load("pics/bt_word_n",typeof(Sprite)) as Sprite;
        }
        public void ui_unload(){
            if(title_bg.texture != null){
                Resources.UnloadAsset(title_bg.texture);
            }
            if(list_bg.texture != null){
                Resources.UnloadAsset(list_bg.texture);
            }
            if(popup_bg.texture != null){
                Resources.UnloadAsset(popup_bg.texture);
            }
            if(bu_next.image.sprite != null){
                Resources.UnloadAsset(bu_next.image.sprite);
            }
            if(bu_prev.image.sprite != null){
                Resources.UnloadAsset(bu_prev.image.sprite);
            }
            if(bu_word.image.sprite != null){
                Resources.UnloadAsset(bu_word.image.sprite);
            }
        }
    }
    [Serializable]
    public class WORKS_BUTTON{   //显示作品的按钮组合
        public GameObject team;
        public List<RawImage> light_bg = new List<RawImage>();
        public List<RawImage> tran_bg = new List<RawImage>();
        private void _unload_sprite(Sprite sp){
            if(sp == null){
                return;
            }
            Resources.UnloadAsset(sp);
            sp = null;
        }
        private void _unload_texture(Texture tex){
            if(tex == null){
                return;
            }
            Resources.UnloadAsset(tex);
            tex = null;
        }
        /// <summary>
        /// Gives every icon in both lists the single texture for its list and activates any
        /// inactive icon.
        /// </summary>
        public void ico_init(){
            foreach(RawImage ico in light_bg){
                ico.texture = Resources.Load("pics/works_ico_light",typeof(Texture2D)) as Texture2D;
                if(ico.gameObject.activeSelf == false){
                    ico.gameObject.SetActive(true);
                }
            }
            foreach(RawImage ico in tran_bg){
                ico.texture = Resources.Load("pics/works_ico_tran",typeof(Texture2D)) as Texture2D;
                if(ico.gameObject.activeSelf == false){
                    ico.gameObject.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Releases each icon texture through _unload_texture, which skips null.
        /// </summary>
        public void ui_unload(){
            foreach(RawImage ico in light_bg){
                _unload_texture(ico.texture);
            }
            foreach(RawImage ico in tran_bg){
                _unload_texture(ico.texture);
            }
        }
        /// <summary>
        /// Collapses only the light_bg icons to zero scale; they stay active, and tran_bg is
        /// untouched.
        /// </summary>
        public void ico_reset(){
            foreach(RawImage ico in light_bg){
                ico.transform.localScale = new Vector3(0,0,0);
            }
        }
    }
    [Serializable]
    public class UV_MATERIAL{
        public Material Tran_Mate;
        public Material Red_Mate;
        public Material Green_Mate;
        public Material only_mesh;
        public Material pic_mat;
        public Material uv_mat;
        public Material person_mat;
        public Material person2_mat;
        public List<Material> red_frames = new List<Material>();
    }
    [Serializable]
    public partial class AR_OBJ{      //导出的目标物，用于生成分享的图片
        public GameObject scan_obj;
        public GameObject scan_plane;
        public GameObject scan_plane_frame;
        public GameObject shot_plane;
        public GameObject shot_plane_ios;
        public GameObject image_target;
        public Transform obj_anch;
        public GameObject obj_groud;
        public Transform groud_center_anch;
        public Transform groud_edge_anch;
        public GameObject scan_flag;
        public AudioSource audio_eat;
        public AudioSource audio_eat10;
        public AudioSource audio_drink;

        /// <summary>
        /// Private but serialized so it can be set in the inspector.
        /// </summary>
        [SerializeField]
        private string ani_path;
        private Animator anim;
        public bool has_prey;
        public string name_en;
        public string name_ch;
        public string name_py;
        public float obj_rotate_y;
    }
}
