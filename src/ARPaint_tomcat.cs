/*
 * Listens to the microphone while enabled, detects when speech starts and stops from its average
 * loudness, and plays the spoken part back, over and over. _PlayRecordSound starts a 180-second
 * non-looping recording and then waits. Meanwhile Update passes each frame to CheckMicSpeaking,
 * which marks where speech starts and ends the recording after a second of quiet. The coroutine
 * then copies the speech into a new clip, plays it and records again. Messenger events turn
 * recording on and off and tell other scripts when recording and playback begin and end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ARPaint_tomcat : MonoBehaviour {

    public Material mat_mic_enabled;
    public Material mat_mic_disabled;

    public GameObject bu_mic;


    /// <summary>
    /// Indexing devices[0] needs at least one recording device; with none, this line throws and the
    /// listeners below are never added.
    /// </summary>
    private void Start()
    {
        // Setting default recording device
        m_MicDevice = Microphone.devices[0];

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
    /// can_work is cleared after disabling, so a later button press cannot turn recording back on
    /// until MIC_VOC_ENABLE or MIC_VOC_CAN arrives.
    /// </summary>
    void OnDisableMicRec()
    {

        _DisableMicRec();

        can_work = false;
        Debug.Log("torvemex: OnDisableMicRec done");
    }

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

    /// <summary>
    /// Clearing m_EnableRecPlay stops Update's level checks, and the recording in progress ends here
    /// where it stands; the coroutine plays back any speech it caught and then leaves its loop.
    /// </summary>
    void _DisableMicRec()
    {
        m_EnableRecPlay = false;
        m_StopPostion = Microphone.GetPosition(m_MicDevice);
        Microphone.End(m_MicDevice);
        mic_enabled = false;
        bu_mic.GetComponent<CanvasRenderer>().GetComponent<Image>().material = mat_mic_disabled;
    }

    void _EnableMicRec()
    {
        Debug.Log("torvemex: enter _EnableMicRec");

        // Without can_work nothing changes: the button keeps its disabled material and mic_enabled
        // stays false.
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

        // Chooses the branch from mic_enabled and sends the new state to listeners; the ON message
        // is sent only when _EnableMicRec did turn the mic on.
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

    private float m_MinLevelVolume = 0.018f;
    /// <summary>
    /// These form a pair of thresholds: speech starts above 0.03 average amplitude and counts as
    /// quiet only below 0.018, and levels in between leave the state as it is.
    /// </summary>
    private float m_ActLevelVolume = 0.03f;
    private float m_ValidDurationTime = 1f;
    private int m_SampleDurationSec = 180;
    private int m_SampleFreq = 44100;
    /// <summary>
    /// 4410 samples at 44100 Hz is a 0.1-second window for each loudness reading.
    /// </summary>
    private int m_SampleWindow = 4410;

    private bool m_EnableRecPlay = true;

    public AudioSource m_AudioSource;
    private AudioClip m_AudioClip;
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
    /// Averages the absolute values of the last 4410 samples, ending one sample behind the write
    /// position. It returns false, with no state changed, until at least 4411 samples exist.
    /// Example: at position 50000, dataStart is 45589, and a window whose values sum to 176.4
    /// averages 0.04, so recording starts at sample 45589.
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
            // Any loud window clears a pending stop timer, so short pauses inside speech do not
            // end the recording.
            m_StopTime = 0;
        }

        // Stop Recording Check
        if (level < m_MinLevelVolume && m_InRecording)
        {
            if (m_StopTime == 0)
            {
                m_StopTime = Time.time;
                Debug.Log("Not valid Cap stop=" + m_StopTime + " level=" + level);
            }
            // Quiet has to last more than one second from the first quiet window; Microphone.End
            // then makes IsRecording false, which ends the coroutine's wait.
            if (Time.time - m_StopTime > m_ValidDurationTime)
            {
                m_StopPostion = Microphone.GetPosition(m_MicDevice);

                Microphone.End(m_MicDevice);
                Debug.Log("Stop valid cap: time=" + Time.time);
            }
        }

        return m_InRecording;
    }

    /// <summary>
    /// Levels are checked only while a recording is running, so nothing is measured between the end
    /// of one recording and the next Microphone.Start.
    /// </summary>
    void Update()
    {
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

        // Speech markers are reset once, when the coroutine starts (the stop position also before
        // each recording); after that, m_InRecording is cleared only after each capture.
        m_StartPostion = 0;
        m_StopPostion = 0;
        m_StartTime = 0;
        m_InRecording = false;

        while (m_EnableRecPlay)
        {
            // A recording that fills its clip sets no stop position, so the last capture's is dropped.
            m_StopPostion = 0;
            // This is Rec Start, If call Microphone.End then Rec IsRecording => false
            m_AudioClip = Microphone.Start(m_MicDevice, false, m_SampleDurationSec, m_SampleFreq);

            // Wait While Recording
            while (Microphone.IsRecording(m_MicDevice))
            {
                // The wait ends either after Microphone.End from CheckMicSpeaking or
                // _DisableMicRec, or when the 180-second clip is full.
                yield return new WaitForSeconds(0.6f);
            }

            Debug.Log("Record Done: start=" + m_StartPostion + " stop=" + m_StopPostion);

            // Play Record Sound

            if (m_InRecording)
            {
                m_InRecording = false;

                // If the stop position is not past the start, nothing is played and the loop just
                // records again.
                if (m_StopPostion > m_StartPostion)
                {
                    // The length adds m_SampleFreq, one extra second. For example, start 44100 and
                    // stop 132300 give 132300 samples, which is three seconds of mono audio.
                    float[] recData = new float[m_StopPostion - m_StartPostion + m_SampleFreq];

                    m_AudioClip.GetData(recData, m_StartPostion);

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

            // Both clips are destroyed before the next Microphone.Start replaces m_AudioClip.
            Destroy(m_AudioSource.clip);
            Destroy(m_AudioClip);

        }
        m_InRecPlay = false;
    }

}
