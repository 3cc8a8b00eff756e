/*
 * A music-room button that shows "???" and stays disabled until the save reports its BGM as heard.
 * It then shows DisplayName, and a click plays bgmName through the sound player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaySound : MonoBehaviour
{
	public string bgmName;

	public string OverrideCheck;
	public string DisplayName;

	Text tex;

	void Start ()
	{
		GetComponent<Button> ().onClick.AddListener (onClick);
		tex = GetComponentInChildren<Text> ();
		SetState ();
	}

	void onClick()
	{
		// The child label text is passed as the display name, which is DisplayName once unlocked.
		CM.soundPlayer.PlayClip (GetComponentInChildren<Text> ().text, bgmName);
	}

	void SetState()
	{
		if (Enable) {
			tex.text = DisplayName;
			GetComponent<Button> ().interactable = true;
		} else
		{
			tex.text = "???";
			GetComponent<Button> ().interactable = false;
		}
	}

	bool Enable;

	private void Update()
	{
		// The check runs every 30th frame; when OverrideCheck is set it is looked up instead of
		// bgmName, and SetState runs only when the result changes.
		if (Time.frameCount % 30 == 0) {
			string BGM = bgmName;
			if (!string.IsNullOrEmpty (OverrideCheck)) {
				BGM = OverrideCheck;
			}

			bool e = CM.systemSave.isContainBGM (BGM);

			if (e != Enable) {
				Enable = e;
				SetState ();
			}
		}
	}
}
