using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MovieManager : FadeinPanel
{
    public string ResourcePath;
    public List<ResourcePath> pathList;

    public RawImage raw;
    /// <summary>
    /// MaxValue means no movie end is pending; Update compares against it every frame.
    /// </summary>
    float MovieEndTime = float.MaxValue;
    bool EnableHideAndNext = true;
    bool bPlaying = false;

    void Awake()
    {
        CM.movieManager = this;
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        CM.inputManager.OnLeftButtonUp += OnLeftButtonUp;
    }

    void OnLeftButtonUp()
    {
        // A click while playing ends the movie on the next frame rather than stopping it
        // immediately.
        if (bPlaying)
            MovieEndTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        // When the end time passes, the panel closes, the movie's sound stops, the BGM call with
        // an empty name runs, and the texture is cleared after the fade.
        if (Time.time > MovieEndTime)
        {
            GetComponent<AudioSource>().Stop();
            if (EnableHideAndNext)
                HideAndNext();
            else
                Hide();
            // Reset before leaving so this branch runs only once per movie.
            MovieEndTime = float.MaxValue;
            CM.audioManager.PlayBGM("", 1);
            bPlaying = false;

            // Clearing the texture waits TimeToFade so the last frame stays visible while the
            // panel fades out.
            StartCoroutine("StopMovie", TimeToFade);
        }
    }

    IEnumerator StopMovie(float time)
    {
        yield return new WaitForSeconds(time);
        raw.texture = null;
    }

    /// <summary>
    /// NextOnEnd picks HideAndNext or plain Hide when the movie ends.
    /// </summary>
    public void PlayMovie(string mov, bool NextOnEnd, float volume = 1)
    {
        EnableHideAndNext = NextOnEnd;

        foreach (ResourcePath res in pathList)
        {
            // Lookup by name is case-insensitive, as for sounds.
            if (res.Name.ToLower().CompareTo(mov.ToLower()) == 0)
            {
                MovieTexture movie = Resources.Load(res.Path) as MovieTexture;
                raw.texture = movie;
                AudioSource audio = GetComponent<AudioSource>();
                audio.clip = movie.audioClip;
                audio.volume = volume;
                audio.Play();
                movie.Play();
                bPlaying = true;
                MovieEndTime = Time.time + movie.duration;
                Show();
                return;
            }
        }

        Debug.LogWarning("動画ファイル無し:" + mov);
    }
}
