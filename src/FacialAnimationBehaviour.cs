/*
 * Drives a character's facial Animator. It plays or cross-fades expression states, either by name
 * or by index into facialAnimations, and lip-syncs a voice clip. PlayVoiceSound gets a sound,
 * allocates a spectrum buffer and flags playback. Update then samples that spectrum each frame,
 * turns its peak into a log frequency and eases it into the animator's "lipSync" float.
 * StopVoiceSound, OnDisable and the end of playback reset this state and set the parameter back to
 * zero.
 */
using UnityEngine;

public class FacialAnimationBehaviour : MonoBehaviour
{
	public string voiceSoundName { get; private set; }
	public bool isPlayingVoice { get; private set; }

	Animator animator = null;
	ParticleSystem breathEffect = null;
	float breathEmissionRate = 3.0f;

	public string breathEffectName = string.Empty;
	public AnimationClip[] facialAnimations = null;

	/// <summary>
	/// Length of the spectrum buffer; Unity's GetSpectrumData expects a power of two from 64 to
	/// 8192.
	/// </summary>
	public int samplingCount = 256;
	struct LipSyncVars
	{
		public Sound.SoundSource sound;
		public float[] spectrum;			//サウンドのスペクトラム.
		public float lipSyncParam;			//スペクトラムから求めた口パクパラメータ.
	}
	/// <summary>
	/// Tracks the current voice; sound and spectrum are null whenever no voice is being followed.
	/// </summary>
	LipSyncVars lipSyncVars;

	void Awake()
	{
		// Searches this object and its children.
		animator = GetComponentInChildren<Animator>();

		voiceSoundName = string.Empty;
		isPlayingVoice = false;

		lipSyncVars.sound = null;
		lipSyncVars.spectrum = null;
	}

	void OnEnable()
	{
		animator.SetFloat("lipSync", 0.0f);
	}

	void OnDisable()
	{
		isPlayingVoice = false;
		voiceSoundName = string.Empty;

		if (lipSyncVars.sound != null) lipSyncVars.sound.StopImmediately();
		lipSyncVars.sound = null;
		lipSyncVars.spectrum = null;

		if (breathEffect != null) breathEffect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Finds the breath particle system under a newly loaded mesh by breathEffectName, hides it and
	/// records its emission rate before setting emission to zero. If the name is empty or nothing
	/// is found, any earlier breathEffect stays in place.
	/// </summary>
	public void OnReloadMesh(GameObject meshObject)
	{
		if (!string.IsNullOrEmpty(breathEffectName))
		{
			var eff = GameHelper.HardFindGameObject(meshObject, breathEffectName, true);
			if (eff != null)
			{
				breathEffect = eff.GetComponent<ParticleSystem>();
				if (breathEffect != null)
				{
					breathEffect.gameObject.SetActive(false);
					breathEmissionRate = breathEffect.emissionRate;
					breathEffect.emissionRate = 0.0f;
				}
			}
		}
	}

	public void Play(string name)
	{
		if (animator != null) animator.Play(name);
	}
	public void Play(int index)
	{
		// index must be valid for facialAnimations; the clip's name is used as the animator state
		// name.
		if (animator != null) animator.Play(facialAnimations[index].name);
	}

	public void CrossFade(string name)
	{
		// A transition duration of zero switches state at once.
		if (animator != null) animator.CrossFade(name, 0.0f);
	}
	public void CrossFade(int index)
	{
		if (animator != null) animator.CrossFade(facialAnimations[index].name, 0.0f);
	}

	public void PlayVoiceSound(string sndName)
	{
		// Stopping first ends any previous voice, so only one voice is tracked at a time.
		StopVoiceSound();
		if (Global.sound.Play(sndName, name, true, out lipSyncVars.sound))
		{
			lipSyncVars.sound.targetObject = gameObject.transform;
			// Each voice gets a fresh buffer, and lipSyncParam restarts at zero so the mouth eases
			// open from closed.
			lipSyncVars.spectrum = new float[samplingCount];
			lipSyncVars.lipSyncParam = 0.0f;
			lipSyncVars.sound.Play(false);
			voiceSoundName = sndName;
			isPlayingVoice = true;
		}
	}
	public void PlayVoiceSound(string sndName, Vector3 vtPos)
	{
		StopVoiceSound();
		if (Global.sound.Play(sndName, name, true, out lipSyncVars.sound))
		{
			// Same as above, but the sound object is moved to vtPos before playback starts.
			lipSyncVars.sound.transform.position = vtPos;
			lipSyncVars.sound.targetObject = gameObject.transform;
			lipSyncVars.spectrum = new float[samplingCount];
			lipSyncVars.lipSyncParam = 0.0f;
			lipSyncVars.sound.Play(false);
			voiceSoundName = sndName;
			isPlayingVoice = true;
		}
	}

	public void StopVoiceSound()
	{
		isPlayingVoice = false;
		voiceSoundName = string.Empty;

		if (lipSyncVars.sound != null) lipSyncVars.sound.StopImmediately();
		lipSyncVars.sound = null;
		lipSyncVars.spectrum = null;
		// Closes the mouth at once instead of easing it back.
		animator.SetFloat("lipSync", 0.0f);
	}

	void Update()
	{
		if (isPlayingVoice) UpdateVoiceSound();
	}

	void UpdateVoiceSound()
	{
		// Lip sync ends here when the audio source stops playing or the sound is no longer marked
		// used.
		if (lipSyncVars.sound == null || !lipSyncVars.sound.audioSource.isPlaying || !lipSyncVars.sound.used)
		{
			StopVoiceSound();
			return;
		}

		//出力されたオーディオのスペクトラムを更新する処理.
		lipSyncVars.sound.audioSource.GetSpectrumData(lipSyncVars.spectrum, 0, FFTWindow.BlackmanHarris);

		//極大ローカル値を特定する.
		int spectrumLimit = -1;
		float peekValue = 0.02f;
		// Keeps the largest bin above 0.02 and skips the first and last bins, so the chosen peak
		// always has two neighbours.
		for (int i = 1; i < lipSyncVars.spectrum.Length - 1; ++i)
		{
			if (lipSyncVars.spectrum[i] <= peekValue)
				continue;
			spectrumLimit = i;
			peekValue = lipSyncVars.spectrum[i];
		}
		float freq = 0.0f;
		if (spectrumLimit > 0)
		{
			// Neighbour ratios place the peak between bins: equal neighbours give pos =
			// spectrumLimit, and a stronger right neighbour moves it right.
			float before = lipSyncVars.spectrum[spectrumLimit - 1] / lipSyncVars.spectrum[spectrumLimit];
			float after = lipSyncVars.spectrum[spectrumLimit + 1] / lipSyncVars.spectrum[spectrumLimit];
			float pos = spectrumLimit + (after * after - before * before) * 0.5f;
			// Each bin spans half the output rate divided by the bin count. At 48000 Hz with 256
			// bins, pos 10 gives 937.5 Hz, whose natural log is about 6.84. With no peak, freq
			// stays 0.
			freq = AudioSettings.outputSampleRate * 0.5f * pos / lipSyncVars.spectrum.Length;
			freq = Mathf.Log(freq);
		}
		// Each frame moves the value deltaTime*15 of the way to the target, which is 0.25 at 60
		// fps, so the mouth smooths instead of jumping.
		lipSyncVars.lipSyncParam = Mathf.Lerp(lipSyncVars.lipSyncParam, freq, Time.deltaTime * 15.0f);
		animator.SetFloat("lipSync", lipSyncVars.lipSyncParam);
	}
}
