/*
 * plays named sound effects and one music track, using the sound and music settings loaded in
 * Awake. Each name maps to a cached MGSoundObj, which gets its own AudioSource on this GameObject
 * the first time it plays, so replaying a name restarts that source. Attached loops keep playing
 * while any owner registered through startAttachedLoop is still alive, and Update stops them once
 * all their owners are destroyed. Awake sets the static instance, so other code can reach the
 * manager only after Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class MGSoundManager : MonoBehaviour
{
	public static MGSoundManager instance;

	public bool _audioSoundOn = true;
	public float _audioMusicVolume = 1.0f;

	public int frameID;

	const string SOUND_PATH = "sounds/";

	private Dictionary<string, MGSoundObj> _soundObjs = new Dictionary<string, MGSoundObj>();
	private AudioSource _music;
	private List<MGSoundObj> _attachedLoops = new List<MGSoundObj>();

	void Awake()
	{
		instance = this;
		_music = gameObject.AddComponent<AudioSource>();

		// stored values are read only when settingsStored was saved as 1; otherwise the field
		// defaults stay
		if (MGLocalStorage.getGlobalFloat("settingsStored", 0f) == 1f)
		{
			_audioSoundOn = MGLocalStorage.getGlobalFloat("soundOn", 1f) == 1f;
			_audioMusicVolume = Mathf.Clamp01(MGLocalStorage.getGlobalFloat("musicVolume", 1f));
		}
	}

	public MGSoundObj getSoundObjByName(string inName)
	{
		if (string.IsNullOrEmpty(inName))
			return null;

		MGSoundObj soundObj;
		if (!_soundObjs.TryGetValue(inName, out soundObj))
		{
			soundObj = new MGSoundObj(inName);
			_soundObjs.Add(inName, soundObj);
		}
		return soundObj;
	}

	public void playSoundByName(string inName, bool inVaryPitch = false, float inVolume = 1.0f, bool inLoop = false)
	{
		playSoundObj(getSoundObjByName(inName), inVaryPitch, inVolume, inLoop);
	}

	public MGSoundObj playSoundObj(SfxItem inSound, bool inVaryPitch = false, float inVolume = 1.0f, bool inLoop = false)
	{
		if (inSound == null)
			return null;

		MGSoundObj soundObj = inSound as MGSoundObj;
		// a plain SfxItem is swapped for the cached object of the same name, while the volume
		// still comes from the item passed in
		if (soundObj == null)
			soundObj = getSoundObjByName(inSound.name);
		// with sound off nothing plays, but callers still get the object back
		if (!_audioSoundOn)
			return soundObj;

		if (soundObj.source == null)
			soundObj.source = gameObject.AddComponent<AudioSource>();
		// the clip is loaded from Resources under sounds/ on every play
		soundObj.source.clip = Resources.Load<AudioClip>(SOUND_PATH + soundObj.name);
		soundObj.source.volume = inSound.volume * inVolume;
		soundObj.source.pitch = inVaryPitch ? Random.Range(0.9f, 1.1f) : 1f;
		soundObj.source.loop = inLoop;
		soundObj.source.Play();
		return soundObj;
	}

	// the sound loops while any owner is attached to it; Update stops it once none is
	public void startAttachedLoop(MonoBehaviour inOwner, MGSoundObj inSound, float inVolume)
	{
		if (inSound == null)
			return;
		if (!inSound.loopAttachments.Contains(inOwner))
			inSound.loopAttachments.Add(inOwner);
		if (!_attachedLoops.Contains(inSound))
		{
			_attachedLoops.Add(inSound);
			playSoundObj(inSound, false, inVolume, true);
		}
	}

	void Update()
	{
		for (int i = _attachedLoops.Count - 1; i >= 0; i--)
		{
			// Unity's null check removes owners whose objects were destroyed
			_attachedLoops[i].loopAttachments.RemoveAll(owner => owner == null);
			if (_attachedLoops[i].loopAttachments.Count == 0)
			{
				stopSound(_attachedLoops[i]);
				_attachedLoops.RemoveAt(i);
			}
		}
	}

	public void stopSound(MGSoundObj inSound)
	{
		if (inSound.source != null)
			inSound.source.Stop();
	}

	public void setMusic(string inMusicName, bool inLoop = true)
	{
		AudioClip clip = Resources.Load<AudioClip>(SOUND_PATH + inMusicName);
		// asking for the track that is already playing leaves it running instead of restarting it
		if (_music.clip == clip && _music.isPlaying)
			return;

		_music.clip = clip;
		_music.loop = inLoop;
		_music.volume = _audioMusicVolume;
		_music.Play();
	}

	public void pauseMusic(bool inPause)
	{
		if (inPause)
			_music.Pause();
		else
			_music.UnPause();
	}

	public void stopMusic()
	{
		_music.Stop();
	}

	public void ChangeMusicVolume()
	{
		_music.volume = _audioMusicVolume;
	}
}
