/*
 * A music-room player panel: PlayClip starts a BGM with no fade and shows its name, and the play
 * button pauses or resumes depending on whether audio is playing. The slider sets the BGM volume
 * on each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundPlayer : MonoBehaviour
{
	public Sprite PlaySprite;

	public Sprite PauseSprite;

	public Button PlayButton;
	public Button StopButton;

	Text DisplayName;

	string CurrentClipName;

	public Slider Volume;

	void Awake()
	{
		CM.soundPlayer = this;
	}

	// Use this for initialization
	void Start ()
	{
		PlayButton.onClick.AddListener (play);

		DisplayName = GetComponentInChildren<Text> ();

		Volume.onValueChanged.AddListener (volume);
	}

	void volume(float f)
	{
		CM.audioManager.SetBGMVolume (f, 0);
	}

	public void PlayClip(string name,string clipName)
	{
		CurrentClipName = clipName;
		DisplayName.text = name;

		CM.audioManager.PlayBGM (clipName,0);
		// The button shows the pause sprite while music plays and the play sprite while it is
		// paused, matching the toggle in play.
		PlayButton.image.sprite = PauseSprite;
	}

	void play()
	{
		if (CM.audioManager.isPlaying ()) {
			CM.audioManager.Pause ();
			PlayButton.image.sprite = PlaySprite;
		} else {
			CM.audioManager.Play ();
			PlayButton.image.sprite = PauseSprite;
		}
	}
}
