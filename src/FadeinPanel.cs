/*
 * Base for panels that fade a canvas group in and out with a TimeFloat, whose value Update copies
 * into the alpha each frame. Show plays the optional BGM, registers a screen guard when BlockNext
 * is set, and starts the fade in. Hide and HideAndNext fade out and remove the guard one frame
 * later; HideAndNext also advances the interpreter two frames later. The interactable flag doubles
 * as the visible state.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CanvasGroup))]
public class FadeinPanel : MonoBehaviour
{
    CanvasGroup cg;
    TimeFloat Opacity = new TimeFloat();
    public float TimeToFade = 0.5f;
    public bool InitialStart;
    public bool BlockNext;

    public string BGM = "";
    public void PlayBGM()
    {
        if (!string.IsNullOrEmpty(BGM))
        {
            CM.audioManager.PlayBGM(BGM, 0.5f);
        }
    }
    // Use this for initialization
    public void Start()
    {
        cg = GetComponent<CanvasGroup>();
        if (InitialStart)
        {
            // InitialStart shows the panel at once with no fade, resetting Opacity so Update keeps
            // the alpha at 1.
            cg.alpha = 1;
            Opacity.Reset(1);
            cg.interactable = cg.blocksRaycasts = true;

            if(BlockNext)
            {
                GlobalData.Instance.SetScreenGuard(transform);
            }
            PlayBGM();
        }
        else
        {
            cg.alpha = 0;
            cg.interactable = cg.blocksRaycasts = false;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        cg.alpha = Opacity.Value;       
    }

    public virtual void Show()
    {
        if (!string.IsNullOrEmpty(BGM))
        {
            CM.audioManager.PlayBGM(BGM,0.5f);
        }
        if(BlockNext)
        {
            GlobalData.Instance.SetScreenGuard(transform);
        }
        Opacity.Start(TimeToFade, 1f);
        cg.interactable = cg.blocksRaycasts = true;
    }

    public void Hide()
    {
        // Both coroutines wait one frame, so the screen guard and the visible state stay set for
        // the rest of the current frame.
        StartCoroutine("RemoveScreenGuard");

        Opacity.Start(TimeToFade, 0f);
        StartCoroutine("DisableInteractable");
    }

    public void HideAndNext()
    {
        StartCoroutine("RemoveScreenGuard");

        StartCoroutine("DelayNext");
        Opacity.Start(TimeToFade, 0f);
        cg.interactable = cg.blocksRaycasts = false;
    }

    IEnumerator RemoveScreenGuard()
    {
        yield return null;
        if (BlockNext)
        {
            GlobalData.Instance.RemoveScreenGuard(transform);
        }
    }

    IEnumerator DisableInteractable()
    {
        yield return null;
        cg.interactable = cg.blocksRaycasts = false;
    }

    IEnumerator DelayNext()
    {
        yield return null;
        yield return null;
        CM.interpreter.Next();
    }

    public bool visible
    {
        get { return cg.interactable; }
    }

    public virtual void ChangePage(int page)
    {

    }
}
