/*
 * Declares the private state enums that ARPaint_status uses, plus switches in its nested ENV_OBJS
 * class that turn the scene's effect objects on and off. start activates the effects camera
 * object. stop deactivates that object, turns every effect off through quiet and sets fx_num back
 * to zero. init only calls stop, so a freshly initialised scene has its effects camera off and
 * every effect silent. The camera toggles check activeSelf before calling SetActive, so calling
 * start or stop twice in a row changes nothing the second time.
 */
using UnityEngine;

using Vuforia;

using System.Security.Cryptography;
using UnityEngine.SceneManagement;

public partial class ARPaint_status : MonoBehaviour
{

    /// <summary>
    /// These enums are private to ARPaint_status, so only that class and its nested ENV_OBJS can
    /// use them.
    /// </summary>
    private enum GameState
    {
        INIT,
        IN_MENU,
        IN_SCAN,
        IN_WORKS,
        IN_DES,
        IN_VIDEOS,
        IN_SETTING,
        IN_DEMO

    }

    private enum APP_STAT
    {
        INIT,
        TO_SHARE,
        PAUSE,
        BACK
    }

    /// <summary>
    /// NONE is 0 and A_MAX is 31, one past A_TRUCK, so A_MAX equals the count of the entries before
    /// it, the size of the arrays indexed by ActObj.
    /// </summary>
    private enum ActObj
    {
        NONE,
        A_BANMA,
        A_CHANGJINLU,
        A_DAXIANG,
        A_HEMA,
        A_HOUZI,
        A_LANG,
        A_LAOHU,
        A_LION,
        A_TUONIAO,
        A_XIONG,
        A_TEACHER,
        A_SOLDIER,
        A_CHUSHI,
        A_YISH,
        A_NONGM,
        A_WUDJ,
        A_YINYJ,
        A_KUAID,
        A_JINGCH,
        A_HUAJ,
        A_BALLOON,
        A_BICYCLE,
        A_BUS,
        A_CAR,
        A_EXCAVATOR,
        A_HELICOPTER,
        A_PLANE,
        A_SHIP,
        A_TRAIN,
        A_TRUCK,
        A_MAX
    }

    /// <summary>
    /// The S_ entries follow the same order as the A_ entries in ActObj and both start at 1 after
    /// INIT or NONE, so matching names share the same numeric value.
    /// </summary>
    private enum FreezeState
    {
        INIT,

        S_BANMA,
        S_CHANGJINLU,
        S_DAXIANG,
        S_HEMA,
        S_HOUZI,
        S_LANG,
        S_LAOHU,
        S_LION,
        S_TUONIAO,
        S_XIONG,
        S_TEACHER,
        S_SOLDIER,
        S_CHUSHI,
        S_YISH,
        S_NONGM,
        S_WUDJ,
        S_YINYJ,
        S_KUAID,
        S_JINGCH,
        S_HUAJ,
        S_BALLOON,
        S_BICYCLE,
        S_BUS,
        S_CAR,
        S_EXCAVATOR,
        S_HELICOPTER,
        S_PLANE,
        S_SHIP,
        S_TRAIN,
        S_TRUCK
    }

    private enum TraceState
    {
        INIT,
        TARGET0,
        TARGET1,
        TARGET2,
        DONE,
        AWAY
    }

    private enum SaveStatus
    {
        NOTSAVED,
        SAVED,
        DENIED,
        TIMEOUT
    }

    public partial class ENV_OBJS
    {
        /// <summary>
        /// Passes the firworks audio and effect pair, together with the flag, to _play; fly handles
        /// its own particle object directly instead.
        /// </summary>
        public void firworks(bool to_play)
        {
            _play(firworks_audio, firworks_fx, to_play);
        }

        public void fly(bool _to_play)
        {
            if (_to_play)
            {
                // The object is activated before Play, because a ParticleSystem on an inactive
                // object does not run.
                if (!fly_fx.gameObject.activeSelf)
                {
                    fly_fx.gameObject.SetActive(true);
                }
                fly_fx.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                // Turning the effect off only deactivates the object; the particle system is never
                // told to stop.
                if (fly_fx.gameObject.activeSelf)
                {
                    fly_fx.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Switches every effect off but leaves fx_cam as it is; that is the only difference from
        /// stop.
        /// </summary>
        public void quiet()
        {
            snow(false);
            rain(false);
            cloud(false);
            thunder(false);
            bee(false);
            fly(false);
            leaves(false);
            firworks(false);
        }

        public void stop()
        {
            // Deactivates the effects camera first, then silences each effect and clears the
            // counter, so after stop nothing is drawn and fx_num reads 0.
            if (fx_cam.gameObject.activeSelf)
            {
                fx_cam.gameObject.SetActive(false);
            }
            quiet();
            fx_num = 0;
        }

        public void start()
        {
            if (!fx_cam.gameObject.activeSelf)
            {
                fx_cam.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Initialising is the same as stopping, so every effect starts off.
        /// </summary>
        public void init()
        {
            stop();
        }
    }

}
