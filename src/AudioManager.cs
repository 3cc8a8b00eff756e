/*
 * Plays background music, sound effects and voice lines through five AudioSources, and registers
 * itself in CM on Awake. SearchClip resolves a sound name against pathList and loads the clip from
 * Resources. CrossFade.Value weights BGM[0] against BGM[1], and BGMVolume_Second scales both
 * sources on top of that. Update recomputes both BGM volumes every frame unless Mute has been
 * called. Start builds the BGM and SE lists, so it has to run before any play call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class NameConvert
{
	public string From;
	public string To;
}

public class AudioManager : MonoBehaviour
{
	public AudioSource Voice;
	public AudioSource BGM1;
	public AudioSource BGM2;
	public AudioSource SE1;
	public AudioSource SE2;

	/// <summary>
	/// Built in Start as [BGM1, BGM2]. Index 0 gets weight 1 - CrossFade.Value and index 1 gets
	/// CrossFade.Value.
	/// </summary>
	List<AudioSource> BGM;

	public float BGMVolume = 1.0f;
	public float SEVolume = 1.0f;
	public float VoiceVolume = 1.0f;

	TimeFloat CrossFade;
	/// <summary>
	/// Starts at 1. StopBGM and SetBGMVolume fade this value to a new level; they do not stop the
	/// sources.
	/// </summary>
	TimeFloat BGMVolume_Second = new TimeFloat(1);

	List<AudioSource> SE;
	/// <summary>
	/// CurrentSE is the SE slot the next PlaySE uses. It wraps around SE.Count with modulo.
	/// </summary>
	int CurrentSE;

	public string ResourcePath;

	public List<ResourcePath> pathList;
	public List<NameConvert> converter;

	public string buttonSE;

	/// <summary>
	/// Stops all five sources but leaves Muted, both fades and the volume fields unchanged.
	/// </summary>
	public void Reset()
	{
		Voice.Stop();
		BGM1.Stop();
		BGM2.Stop();
		SE1.Stop();
		SE2.Stop();
	}

	void Awake()
	{
		CM.audioManager = this;
	}

	void Start()
	{
		BGM = new List<AudioSource>();

		BGM.Add(BGM1);
		BGM.Add(BGM2);

		CrossFade = new TimeFloat();

		SE = new List<AudioSource>();
		SE.Add(SE1);
		SE.Add(SE2);
	}

	public bool isPlaying()
	{
		// isPlaying, Pause and Play all treat the slot picked by (int)CrossFade.m_B as the current
		// BGM.
		return BGM[(int)CrossFade.m_B].isPlaying;
	}

	public void Pause()
	{
		BGM[(int)CrossFade.m_B].Pause();
	}

	public void Play()
	{
		BGM[(int)CrossFade.m_B].Play();
	}

	/// <summary>
	/// Set by Mute for a movie; Update leaves the BGM volumes at 0 until the next PlayBGM.
	/// </summary>
	bool Muted;

	/// <summary>
	/// PlaySE and PlayVoice recompute their own source's volume on every call, so sound effects and
	/// voice become audible again on their next play.
	/// </summary>
	public void Mute()
	{
		Muted = true;
		Voice.volume = 0;
		for (int i = 0; i < BGM.Count; i++)
		{
			BGM[i].volume = 0;
		}

		for (int i = 0; i < SE.Count; i++)
		{
			SE[i].volume = 0;
		}
	}

	void Update()
	{
		if (Muted) return;
		// The volume is the cross-fade weight times the field, the config BGM slider, the master
		// slider and BGMVolume_Second. For example, 1 × 1 × 0.8 × 0.5 × 1 gives 0.4.
		BGM[0].volume = (1 - CrossFade.Value) * BGMVolume * CM.configPanel.BGMVolume.value * CM.configPanel.MasterVolume.value *
							BGMVolume_Second.Value;
		BGM[1].volume = CrossFade.Value * BGMVolume * CM.configPanel.BGMVolume.value * CM.configPanel.MasterVolume.value *
							BGMVolume_Second.Value;
	}

	public void PlayBGM(string name, float time)
	{
		// The name is recorded before the lookup, so it is recorded even when no clip is found.
		CM.systemSave.AddBGM(name);
		AudioClip clip = SearchClip(name);
		PlayBGM(clip, time);
	}

	public void PlayBGM(AudioClip clip, float time, bool bLoop = true)
	{
		Muted = false;
		// The clip goes to the slot that is not carrying the sound. At Value 0 it goes to BGM[1];
		// at any other Value, including mid-fade, it goes to BGM[0].
		int index = (CrossFade.Value == 0) ? 1 : 0;

		if (time == 0)
		{
			// With a zero time the clip goes to BGM[0] and CrossFade is started with time 0 and
			// target 0.
			index = 0;
		}

		BGM[index].loop = bLoop;
		BGM[index].clip = clip;
		BGM[index].Play();

		CrossFade.Start(time, index);

		BGM[0].volume = (1 - CrossFade.Value) * BGMVolume * CM.configPanel.BGMVolume.value * CM.configPanel.MasterVolume.value *
							BGMVolume_Second.Value;
		BGM[1].volume = CrossFade.Value * BGMVolume * CM.configPanel.BGMVolume.value * CM.configPanel.MasterVolume.value *
							BGMVolume_Second.Value;
	}

	public void StopBGM(float time)
	{
		// The sources keep playing here. PlayBGM never touches BGMVolume_Second, so later music
		// stays at this level until SetBGMVolume raises it.
		SetBGMVolume(0, time);
	}

	public void PlayButtonOverlapSE()
	{
		if (string.IsNullOrEmpty(buttonSE) == true)
		{
			Debug.LogWarning("ButtonSEが設定されていません");
			return;
		}

		// Uses the same clip as PlayButtonPressSE at half volume, with pitch 2 instead of 1.
		PlaySE(buttonSE, 0.5f, 0, 2);
	}

	public void PlayButtonPressSE()
	{
		if (string.IsNullOrEmpty(buttonSE) == true)
		{
			Debug.LogWarning("ButtonSEが設定されていません");
			return;
		}

		PlaySE(buttonSE, 0.5f, 0, 1);
	}

	public void PlaySE(string name, float ShotVolume = 1, float pan = 0, float pitch = 1)
	{
		// The slot is read before the loading check, but CurrentSE only advances after a play
		// attempt. Loading mode therefore leaves the rotation unchanged.
		AudioSource se = SE[CurrentSE];

		if (CM.commandProcessor.LoadingMode == true)
		{
			return;
		}

		// For example, SEVolume 1, config SE 0.8, master 0.5 and ShotVolume 0.5 give 0.2.
		se.volume = SEVolume * CM.configPanel.SEVolume.value * CM.configPanel.MasterVolume.value * ShotVolume;
		se.panStereo = pan;
		se.pitch = pitch;

		AudioClip clip = SearchClip(name);

		if (clip != null)
		{
			se.PlayOneShot(clip);
		}

		// Advances even when SearchClip found no clip.
		CurrentSE = (CurrentSE + 1) % (SE.Count);
	}

	public void PlayVoice(string name, float pan = 0)
	{
		if (CM.commandProcessor.LoadingMode == true)
		{
			return;
		}

		Voice.volume = VoiceVolume * CM.configPanel.VoiceVolume.value * CM.configPanel.MasterVolume.value * SearchVoiceVolume(name);
		Voice.panStereo = pan;
		if (Voice.isPlaying == true)
		{
			Voice.Stop();
		}

		Voice.clip = SearchClip(name);

		// In skip mode the previous voice is still stopped and the new clip is assigned, but
		// nothing plays.
		if (CM.interpreter.GetSkip() == true)
		{
			return;
		}

		Voice.Play();
	}

	public void StopVoice()
	{
		Voice.Stop();
	}

	public float SearchVoiceVolume(string name)
	{
		// Only the text before the first '_' is the character key, so "abc_012" gives "abc".
		string[] key = name.Split("_".ToCharArray());
		// From is compared case-sensitively against every entry in order. A later entry can
		// therefore rename a key that an earlier entry produced.
		for (int j = 0; j < converter.Count; j++)
		{
			if (converter[j].From.CompareTo(key[0]) == 0)
			{
				key[0] = converter[j].To;
			}
		}

		List<CharacterVoiceVolume> data = CM.configPanel.characterVoiceVolumes;

		for (int i = 0; i < data.Count; i++)
		{
			// Names are matched ignoring case. With no match the method returns 1, which leaves
			// the volume unchanged.
			if (key[0].ToLower().CompareTo(data[i].CharacterName.ToLower()) == 0)
			{
				return data[i].Volume.value;
			}
		}

		return 1;
	}

	public void SetBGMVolume(float volume, float time)
	{
		BGMVolume_Second.Start(time, volume);
	}

	public AudioClip SearchClip(string s)
	{
		if (string.IsNullOrEmpty(s) == true)
		{
			return null;
		}

		foreach (ResourcePath res in pathList)
		{
			// The first entry whose Name matches ignoring case wins. A failed load logs an error
			// and returns null, and an unknown name logs a warning and returns null.
			if (res.Name.ToLower().CompareTo(s.ToLower()) == 0)
			{
				AudioClip clip = Resources.Load(res.Path) as AudioClip;
				if (clip == null)
				{
					Debug.LogError("ファイルのインポートに問題があります。Reimportしてください");
				}
				return clip;
			}
		}

		Debug.LogWarning("音声ファイル無し:" + s);
		return null;
	}
}
