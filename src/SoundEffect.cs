/*
 * Records the microphone in a loop, finds the spoken part by average loudness and plays it back
 * while recording is enabled. It works the same way as ARPaint_tomcat, but its thresholds and
 * sizes are public fields. _PlayRecordSound starts a non-looping recording and waits. Meanwhile
 * Update calls CheckMicSpeaking each frame, and that method marks where speech starts and ends the
 * recording after a long enough quiet. The coroutine then copies out the speech, plays it and
 * starts again. Messenger events MIC_VOC_ENABLE, MIC_VOC_DISABLE and MIC_VOC_CAN control it, and
 * the button toggles it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SoundEffect : MonoBehaviour
{

    public Material mat_mic_enabled;
    public Material mat_mic_disabled;

    public GameObject bu_mic;

    /// <summary>
    /// Uses the first device in the list, so at least one recording device must exist; an empty
    /// list throws here, before the listeners are added.
    /// </summary>
    private void Start()
    {
        // Setting default recording device
        m_MicDevice = Microphone.devices[0];

        // The buffer is sized from m_SampleWindow only once, here, so the window must not change
        // after Start.
        mTempRecData = new float[m_SampleWindow];


        Messenger.AddListener("MIC_VOC_DISABLE", OnDisableMicRec);
        Messenger.AddListener("MIC_VOC_ENABLE", OnEnableMicRec);
        Messenger.AddListener("MIC_VOC_CAN", OnMicRecCan);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("MIC_VOC_DISABLE", OnDisableMicRec);
        Messenger.RemoveListener("MIC_VOC_ENABLE", OnEnableMicRec);
        Messenger.RemoveListener("MIC_VOC_CAN", OnMicRecCan);
    }

    /// <summary>
    /// Disables first and then clears can_work, so _EnableMicRec stays blocked until MIC_VOC_ENABLE
    /// or MIC_VOC_CAN sets it again.
    /// </summary>
    void OnDisableMicRec()
    {

        _DisableMicRec();

        can_work = false;
        Debug.Log("torvemex: OnDisableMicRec done");
    }

    /// <summary>
    /// Sets can_work before enabling, because _EnableMicRec returns at once without it.
    /// </summary>
    void OnEnableMicRec()
    {
        can_work = true;
        _EnableMicRec();
        Debug.Log("torvemex: OnEnableMicRec done");
    }

    void OnMicRecCan()
    {
        can_work = true;
        Debug.Log("torvemex: OnMicRecCan");
    }

    void _DisableMicRec()
    {
        // Clearing this flag stops the level checks in Update immediately, and the recording in
        // progress ends here; the coroutine plays back any speech it caught and leaves its loop.
        m_EnableRecPlay = false;
        m_StopPostion = Microphone.GetPosition(m_MicDevice);
        Microphone.End(m_MicDevice);
        mic_enabled = false;
        bu_mic.GetComponent<CanvasRenderer>().GetComponent<Image>().material = mat_mic_disabled;
    }

    void _EnableMicRec()
    {
        Debug.Log("torvemex: enter _EnableMicRec");

        // Returns with the button still showing the disabled material and mic_enabled still false.
        if (!can_work)
        {
            return;
        }


        m_EnableRecPlay = true;
        PlayRecordSound();
        mic_enabled = true;
        bu_mic.GetComponent<CanvasRenderer>().GetComponent<Image>().material = mat_mic_enabled;

        Debug.Log("torvemex: _EnableMicRec done");
    }

    // Onclick
    public void bu_mic_func()
    {

        // The broadcast follows mic_enabled's old value; MIC_VOC_IS_ON goes out only when the
        // enable call did turn the mic on.
        if (!mic_enabled)
        {
            _EnableMicRec();
            if (mic_enabled)
                Messenger.Broadcast("MIC_VOC_IS_ON");
        }
        else
        {
            _DisableMicRec();
            Messenger.Broadcast("MIC_VOC_IS_OFF");
        }
    }


    // Levels

    public float m_MinLevelVolume = 0.018f;
    /// <summary>
    /// Levels between m_MinLevelVolume and m_ActLevelVolume neither start nor stop a capture, which
    /// keeps a voice near one level from flickering on and off.
    /// </summary>
    public float m_ActLevelVolume = 0.03f;
    public float m_ValidDurationTime = 1f;
    public int m_SampleDurationSec = 180;
    public int m_SampleFreq = 44100;
    /// <summary>
    /// 4410 samples at 44100 Hz makes each level reading cover 0.1 seconds.
    /// </summary>
    public int m_SampleWindow = 4410;

    public bool m_EnableRecPlay = true;
    private AudioClip m_AudioClip;
    public AudioSource m_AudioSource;
    private int m_StartPostion = 0, m_StopPostion = 0;
    private float m_StartTime, m_StopTime;
    private bool m_InRecording;
    // Set while _PlayRecordSound runs: enabling again meanwhile starts no second loop.
    private bool m_InRecPlay;

    string m_MicDevice;

    float[] mTempRecData;
    bool mic_enabled;
    bool can_work;

    /// <summary>
    /// Takes the m_SampleWindow samples that end one sample before the write position and averages
    /// their absolute values. Example: position 9000 gives dataStart 4589; a window summing to
    /// 66.15 averages 0.015, which is below 0.018 and starts the stop timer if a capture is
    /// running. It returns false without changing state while fewer than m_SampleWindow + 1 samples
    /// exist.
    /// </summary>
    private bool CheckMicSpeaking()
    {
        // Get Raw Levels
        float MicLevel = 0;
        int dataStart = Microphone.GetPosition(m_MicDevice) - (m_SampleWindow + 1);
        if (dataStart < 0)
            return false;


        m_AudioClip.GetData(mTempRecData, dataStart);
        //Calculate Sound Levels
        for (int i = 0; i < m_SampleWindow; i++)
        {
            MicLevel += Mathf.Abs(mTempRecData[i]);
        }

        float level = MicLevel / m_SampleWindow;

        // Volume Meter Mode & Start Recoding Check
        if (level > m_ActLevelVolume)
        {
            if (!m_InRecording)
            {
                m_StartPostion = dataStart;
                m_StartTime = Time.time;
                m_InRecording = true;
                Debug.Log("Cap valid sound start=" + m_StartTime + " level=" + level);
                Messenger.Broadcast("MIC_VOC_REC_EBGIN");
            }
            // A loud window cancels any pending stop, so the quiet has to be unbroken.
            m_StopTime = 0;
        }

        // Stop Recording Check
        if (level < m_MinLevelVolume && m_InRecording)
        {
            // Zero means no timer is running, so the first quiet window stamps the time.
            if (m_StopTime == 0)
            {
                m_StopTime = Time.time;
                Debug.Log("Not valid Cap stop=" + m_StopTime + " level=" + level);
            }
            if (Time.time - m_StopTime > m_ValidDurationTime)
            {
                // The position is read before Microphone.End, so it marks where the capture
                // stopped; the coroutine uses it as the end of the copy.
                m_StopPostion = Microphone.GetPosition(m_MicDevice);

                Microphone.End(m_MicDevice);
                Debug.Log("Stop valid cap: time=" + Time.time);
            }
        }

        return m_InRecording;
    }

    void Update()
    {
        // This flag also starts out true, so levels are checked as soon as a recording exists.
        if (!m_EnableRecPlay)
            return;

        // Check Mic Voice => Start Recording
        if (Microphone.IsRecording(m_MicDevice))
        {
            CheckMicSpeaking();
        }
    }

    // PlayRecordSound (Coroutine)
    public void PlayRecordSound()
    {
        if (!m_InRecPlay)
            StartCoroutine(_PlayRecordSound());
    }

    public IEnumerator _PlayRecordSound()
    {
        m_InRecPlay = true;
        Debug.Log("Start Recording");

        m_StartPostion = 0;
        m_StopPostion = 0;
        m_StartTime = 0;
        m_InRecording = false;

        // Each turn of the loop covers one recording and, if speech was captured, one playback;
        // the loop runs until m_EnableRecPlay is cleared.
        while (m_EnableRecPlay)
        {
            // A recording that fills its clip sets no stop position, so the last capture's is dropped.
            m_StopPostion = 0;
            // This is Rec Start, If call Microphone.End then Rec IsRecording => false
            m_AudioClip = Microphone.Start(m_MicDevice, false, m_SampleDurationSec, m_SampleFreq);

            // Wait While Recording
            while (Microphone.IsRecording(m_MicDevice))
            {
                // The wait ends after Microphone.End or after m_SampleDurationSec seconds, when
                // the non-looping clip is full.
                yield return new WaitForSeconds(0.6f);
            }

            Debug.Log("Record Done: start=" + m_StartPostion + " stop=" + m_StopPostion);

            // Play Record Sound

            if (m_InRecording)
            {
                m_InRecording = false;

                if (m_StopPostion > m_StartPostion)
                {
                    // One extra second is added: start 22050 and stop 66150 give 44100 + 44100 =
                    // 88200 samples, two seconds at 44100 Hz.
                    float[] recData = new float[m_StopPostion - m_StartPostion + m_SampleFreq];

                    m_AudioClip.GetData(recData, m_StartPostion);

                    // The new clip is mono at m_SampleFreq, so it plays at the rate it was
                    // recorded.
                    m_AudioSource.clip = AudioClip.Create(string.Empty, recData.Length, 1, m_SampleFreq, false);
                    m_AudioSource.clip.SetData(recData, 0);
                    recData = null;

                    Messenger.Broadcast("MIC_VOC_PLAY_EBGIN");

                    m_AudioSource.Play();
                    while (m_AudioSource.isPlaying)
                    {
                        yield return new WaitForSeconds(0.3f);
                    }

                    Messenger.Broadcast("MIC_VOC_PLAY_END");
                }
            }

            // Both clips are destroyed before the next Microphone.Start creates a new m_AudioClip.
            Destroy(m_AudioSource.clip);
            Destroy(m_AudioClip);

        }
        m_InRecPlay = false;
    }
}
