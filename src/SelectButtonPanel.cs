/*
 * Builds choice buttons from a prefab under this panel, fades them in, then fades them out,
 * destroys them and advances the interpreter once one is pressed. Each GenerateButtons call adds
 * one button, restarts the opacity fade toward 1 and turns screen buttons off. Clear starts the
 * fade toward 0, and Update applies the current opacity to every child Image and text each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// 選択ボタンを配置して、選択後にボタンを消す
public class SelectButtonPanel : MonoBehaviour {

    public GameObject button;

    /// <summary>
    /// Shared alpha for all children, set to 0 in Awake so nothing shows before the first button.
    /// </summary>
    TimeFloat Opacity = new TimeFloat();

    bool EnableClear = false;

    public Color kidokuColor;

	// Use this for initialization
	void Awake () {
        CM.selectButtonPanel = this;

        Opacity.Reset(0);
    }

    // ボタンを生成して、ボタンに関数をつなげる
    public void GenerateButtons(string text,string key, float param,string regionString)
    {
        GameObject g = Instantiate(button);
        g.name = "select button";
        g.transform.SetParent(transform);
        SelectButton sb = g.GetComponent<SelectButton>();
        sb.key = key;
        sb.param = param;
        sb.region = regionString;
        sb.text = text;
        g.GetComponentInChildren<TextMeshProUGUI>().text = text;
        Opacity.Start(0.3f, 1);

        // Read choices get kidokuColor, and SetOpacity later changes only alpha, so the tint is
        // kept.
        if(CM.systemSave.isContainKidoku(text))
            g.GetComponentInChildren<TextMeshProUGUI>().color = kidokuColor;

        GlobalData.Instance.SetEnableScreenButtonByChoice(false);
    }

    /// <summary>
    /// Removes the choices at once, with no fade and without calling Next.
    /// </summary>
    public void Reset()
    {
        Opacity.Reset(0);
        ClearChilds();
        EnableClear = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        SetOpacity();

        // Opacity is also near 0 before any buttons exist, so the flag makes sure only a press
        // triggers cleanup and Next.
        if (EnableClear && Opacity.Value < 0.01f)
        {
            ClearChilds();
            CM.interpreter.Next();
        }
    }

    void ClearChilds()
    {
        // Destroy takes effect after the frame, so children keep their indices and the loop
        // reaches each one.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        EnableClear = false;

        // Undoes the disable done in GenerateButtons.
        GlobalData.Instance.SetEnableScreenButtonByChoice(true);
    }

    // 透明度の設定
    void SetOpacity()
    {
        float value = Opacity.Value;
        foreach(Image img in GetComponentsInChildren<Image>())
        {
            Color c = img.color;
            c.a = value;
            img.color = c;
        }
        foreach (TextMeshProUGUI tmp in GetComponentsInChildren<TextMeshProUGUI>())
        {
            Color c = tmp.color;
            c.a = value;
            tmp.color = c;
        }
    }

    public void Clear()
    {
        EnableClear = true;
        Opacity.Start(0.2f, 0);
    }
}
