using UnityEngine;
using System.Collections.Generic;

public class MGSoundManager : MonoBehaviour
{
	public static MGSoundManager instance;

	public bool _audioSoundOn = true;
	public float _audioMusicVolume = 1.0f;

	public int frameID;

	private Dictionary<string, MGSoundObj> _soundObjs = new Dictionary<string, MGSoundObj>();

	void Awake()
	{
		instance = this;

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
	}

	public MGSoundObj playSoundObj(SfxItem inSound, bool inVaryPitch = false, float inVolume = 1.0f, bool inLoop = false)
	{
		if (inSound == null)
			return null;

		MGSoundObj soundObj = inSound as MGSoundObj;
		if (soundObj == null)
			soundObj = getSoundObjByName(inSound.name);
		return soundObj;
	}

	public void startAttachedLoop(MonoBehaviour inOwner, MGSoundObj inSound, float inVolume)
	{
		if (inSound != null && !inSound.loopAttachments.Contains(inOwner))
			inSound.loopAttachments.Add(inOwner);
	}

	public void stopSound(MGSoundObj inSound)
	{
	}

	public void setMusic(string inMusicName, bool inLoop = true)
	{
	}

	public void pauseMusic(bool inPause)
	{
	}

	public void stopMusic()
	{
	}

	public void ChangeMusicVolume()
	{
	}
}
