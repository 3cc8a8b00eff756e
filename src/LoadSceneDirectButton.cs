/*
 * Button that, after confirmation in a dialog, loads script ScriptName at Position and hides each
 * panel in ClearPanelOnLoad. It is only clickable once the system save holds scene LockString; an
 * empty LockString counts as unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Button))]
public class LoadSceneDirectButton : MonoBehaviour
{
    #region public
    public string ScriptName;
    public string LockString;
    public int Position;
    public MessageDialog dialog;
    #endregion
    Button bt;
    EventTrigger et;
    // Use this for initialization
    void Start()
    {
        bt = GetComponent<Button>();
        bt.onClick.AddListener(OnClick);
        et = GetComponent<EventTrigger>();
    }

    // Update is called once per frame
    void Update()
    {
        // Polls the unlock state every 30 frames, e.g. frames 30, 60 and 90, and enables the event
        // trigger only together with the button.
        if (Time.frameCount % 30 == 0)
        {
            bt.interactable = CM.systemSave.isContainScene(LockString);
            et.enabled = bt.interactable;
        }
    }

    public List<FadeinPanel> ClearPanelOnLoad;
    void Load()
    {
        CM.interpreter.Load(ScriptName, Position);
        for (int i = 0; i < ClearPanelOnLoad.Count; i++)
        {
            ClearPanelOnLoad[i].Hide();
        }
    }

    void OnClick()
    {
        dialog.YesButton.onClick.RemoveAllListeners();
        dialog.YesButton.onClick.AddListener(Load);
        dialog.YesButton.onClick.AddListener(dialog.Hide);
        dialog.Show();
    }
}
