/*
 * Provides hooks for a logo sequence: it plays movie clips through mov and the maker and attention
 * voices, and Skip hides the sequence, stops the voice and starts the title BGM.
 */
using UnityEngine;

public class PlayLogoAnim : MonoBehaviour
{
	public MovieManager mov;

	public FadeinPanel Title;

	public RandomVoice MakerVoice;

	public RandomVoice AttentionVoice;

	public void Play(string clip)
	{
		mov.PlayMovie(clip, false, 1f);
	}

	public void PlayMakerVoice()
	{
		MakerVoice.Play();
	}

	public void PlayAttentionVoice()
	{
		AttentionVoice.Play();
	}

	public void Skip()
	{
		this.gameObject.SetActive(false);
		CM.audioManager.StopVoice();
		Title.PlayBGM();
	}
}
