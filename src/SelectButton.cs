/*
 * Choice button that, when pressed, stores its parameter and region, records its text as read, and
 * asks its parent panel to fade the choices out.
 */
using UnityEngine;
using UnityEngine.UI;

// ボタンを押すとパラメータのセットと領域を記録する
[RequireComponent(typeof(Button))]
public class SelectButton : MonoBehaviour {

    public string key;
    public float param;
    public string region;
    public string text;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(press);
    }
    
    void press()
    {
        GlobalData.Instance.SetParam(key, param);
        GlobalData.Instance.RegionString.Add(region);
        // The save is written only the first time this text is chosen.
        if (!CM.systemSave.isContainKidoku(text))
        {
            CM.systemSave.AddKidoku(text);
            CM.systemSave.Save();
        }
        // Needs a SelectButtonPanel on the parent, which GenerateButtons sets up.
        transform.parent.GetComponent<SelectButtonPanel>().Clear();
    }

    public void PlayButtonOverlapSE()
    {
        CM.audioManager.PlayButtonOverlapSE();
    }

    public void PlayButtonPressSE()
    {
        CM.audioManager.PlayButtonPressSE();
    }
}
