/*
 * Backlog button that replays a stored voice clip through the audio manager when clicked; SetVoice
 * hides the button when given no voice.
 */
using UnityEngine;
using UnityEngine.UI;

public class BacklogPlayVoice : MonoBehaviour
{
    Button bt;
    string voice;

	// Use this for initialization
	void Start () {
        bt = GetComponent<Button>();
        bt.onClick.AddListener(onClick);
	}

    void onClick()
    {
        CM.audioManager.PlayVoice(voice, 0);
    }

    public void SetVoice(string v)
    {
        if(string.IsNullOrEmpty(v))
        {
            gameObject.SetActive(false);
        }
        voice = v;
    }
}
