/*
 * Fires one-shot clips at fixed fractions of an Animator state's cycle, re-arming them each time
 * the state loops. The AudioSource is fetched on entry from the CommonAudio child of the
 * "uiman"-tagged object, then muted and stopped until the first cue plays. Its static volume level
 * is separate from Sound100StateMachineBehaviour's.
 */
using UnityEngine;

public class SoundStateMachineBehaviour : StateMachineBehaviour {
	[SerializeField] private float[] m_PlayTimes;
	[SerializeField] private AudioClip[] m_PlayClips;
	[SerializeField] private bool[] m_NeedPlay;

	private AudioSource m_AudioSource;
	private float m_LoopCount;
    static private float m_vol = 1.0f;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

        GameObject ap = GameObject.FindWithTag("uiman");
        m_AudioSource = ap.GetComponentInChildren<CommonAudio>().get_audio();

		for (int i = 0; i < m_NeedPlay.Length; i++) {
			m_NeedPlay[i] = true;
		}
		m_LoopCount = 0.0f;

        if (m_AudioSource != null)
        {
            m_AudioSource.volume = 0.01f;
            m_AudioSource.Stop();
        }
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// The floor of normalizedTime counts completed loops; a change such as 0.98 to 1.02,
		// giving 0 then 1, re-arms every cue.
		float loopCount = Mathf.Floor(stateInfo.normalizedTime);
		if (loopCount != m_LoopCount) {
			m_LoopCount = loopCount;
			for (int i = 0; i < m_NeedPlay.Length; i++) {
				m_NeedPlay[i] = true;
			}
		}
			
		for (int i = 0; i < m_PlayTimes.Length; i++) {
			float normalizedTime = stateInfo.normalizedTime % 1.0f;
			float playTime = m_PlayTimes[i] * 100.0f;
			normalizedTime = Mathf.Round(normalizedTime*100);

			if (normalizedTime >= playTime && m_NeedPlay[i]) {
				// The volume scale is random between 1 and 1.25 per shot, and the shared level
				// m_vol is applied to the source right after.
				m_AudioSource.PlayOneShot (m_PlayClips[i], Random.Range (1.0f, 1.25f));
				m_AudioSource.volume = m_vol;
				m_NeedPlay [i] = false;
			}
		}
	}

	public void quiet_it()
	{
		if (m_vol > 0.1f) {
			m_vol = m_vol-0.1f;
		}
	}

	public void loud_it()
	{
		m_vol = 1.0f;
	}

    public void mute_it()
    {
        m_vol = 0.01f;
    }

	public void stop_it()
	{
		if (m_AudioSource != null) {
			m_AudioSource.Stop( );
		}
		Debug.Log ("torvemex: ani_sound100 stop");

	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (m_AudioSource != null) {
			m_AudioSource.volume = 0.01f;
			m_AudioSource.Stop ();

		}
	}
}
