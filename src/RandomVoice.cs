/*
 * Plays one voice name picked uniformly from the list, and plays nothing when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomVoice : MonoBehaviour {

    public List<string> voices;

    public void Play()
    {
        if (voices.Count > 0)
        {
            int i = Random.Range(0, voices.Count);
            CM.audioManager.PlayVoice(voices[i],0);
        }
    }
}
