/*
 * Shows and enables the continue button only while an auto save exists, rechecking once each time
 * the parent group becomes visible again.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class ContinueButton : MonoBehaviour
{
    public SavePanel save;
    CanvasGroup cg;
    LayoutElement lo;
    public CanvasGroup parentGroup;
    bool saveDataChecked;

    // Use this for initialization
    void Start()
    {
        cg = GetComponent<CanvasGroup>();
        lo = GetComponent<LayoutElement>();
        check();
    }

    // Update is called once per frame
    void Update()
    {
        // Checks once per visible period; the parent alpha returning to zero re-arms the check.
        if (!saveDataChecked && parentGroup.alpha > 0f)
        {
            check();
            saveDataChecked = true;
        }
        if (parentGroup.alpha == 0f)
        {
            saveDataChecked = false;
        }
    }

    public void check()
    {
        if (save.HasAutoSave())
        {
            cg.alpha = 1f;
            cg.interactable = true;
            lo.ignoreLayout = false;
            return;
        }
        cg.alpha = 0f;
        cg.interactable = false;
        // Ignoring layout lets the hidden button take no space among its siblings.
        lo.ignoreLayout = true;
    }
}
