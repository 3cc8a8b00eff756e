/*
 * Save and load screen with nine slots per page: Start wires each SaveButton and PageButton to
 * this panel and shows page 0. Clicking a slot records its number and opens the dialog, whose yes
 * button then saves or loads depending on isLoadPanel. Saving shrinks the screenshot at temp.png
 * into a 512 by 512 thumbnail, writes it beside the slot's .dat file and refreshes the page.
 * Loading reads the slot file and closes this panel and the title window. Auto and quick saves use
 * fixed files and file number 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.IO;
using TMPro;

public class SavePanel : FadeinPanel
{
    public GameObject TemplateItem;
    public GameObject PageButtonTemplateItem;
    public FadeinPanel TitleWindow;
    public Texture2D NodataTex;
    public Sprite PageButtonNormal;
    public Sprite PageButtonSelected;
    public Transform Grid;
    public Transform PageButtonParent;
    public int CurrentPage;
    string thumbnailName;
    string captureName;
    string autoSaveName;
    string quickSaveName;
    string SaveFolder;
    public bool isLoadPanel;
    public MessageDialog dialog;
    int LastNum;
    List<GameObject> itemList;
    List<Image> pageButtons;

    void Awake()
    {
        // Only the load panel registers itself as CM.savePanel.
        if (isLoadPanel)
        {
            CM.savePanel = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        thumbnailName = Application.dataPath + "\\mini.png";
        captureName = Application.dataPath + "\\temp.png";
        SaveFolder = Application.dataPath + "\\SaveData";
        autoSaveName = SaveFolder + "\\auto.dat";
        quickSaveName = SaveFolder + "\\quick.dat";
        if (!Directory.Exists(SaveFolder))
        {
            Directory.CreateDirectory(SaveFolder);
        }

        itemList = new List<GameObject>();
        // Slot numbers follow the order of the SaveButton components under Grid, starting at 0.
        SaveButton[] buttons = Grid.GetComponentsInChildren<SaveButton>();
        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject item = buttons[i].gameObject;
            item.GetComponent<SaveButton>().savePanel = this;
            item.GetComponent<SaveButton>().ButtonNum = i;
            itemList.Add(item);
        }

        pageButtons = new List<Image>();
        for (int i = 0; i < PageButtonParent.childCount; i++)
        {
            GameObject pb = PageButtonParent.GetChild(i).gameObject;
            pb.GetComponent<PageButton>().panel = this;
            pb.GetComponent<PageButton>().page = i;
            pb.GetComponentInChildren<TextMeshProUGUI>().text = (i + 1).ToString();
            pageButtons.Add(pb.GetComponent<Image>());
        }
        ChangePage(0);
        CM.inputManager.OnRightButtonUp += OnRightButtonUp;
    }

    void OnRightButtonUp()
    {
        if (visible && GlobalData.Instance.isTopMostScreenGuard(transform))
        {
            Hide();
        }
    }

    public void ButtonClick(int num)
    {
        LastNum = num;
        dialog.Show();
        if (isLoadPanel)
        {
            // Listeners are cleared first so each yes click runs only the action for the current
            // panel.
            dialog.YesButton.onClick.RemoveAllListeners();
            dialog.YesButton.onClick.AddListener(Load);
            return;
        }
        dialog.YesButton.onClick.RemoveAllListeners();
        dialog.YesButton.onClick.AddListener(Save);
    }

    string GetFilename(int page, int num)
    {
        // Slot file names use a zero-based page and a one-based slot, e.g. page 0 slot 2 gives
        // P0_3.dat.
        return SaveFolder + "\\P" + page + "_" + (num + 1).ToString() + ".dat";
    }

    string GetThumbFilename(int page, int num)
    {
        return SaveFolder + "\\P" + page + "_" + (num + 1).ToString() + ".thumdat";
    }

    public void UpdatePage()
    {
        LoadPage(CurrentPage);
    }

    void LoadPage(int page)
    {
        // Nine slots per page; itemList must hold at least nine items.
        for (int i = 0; i < 9; i++)
        {
            RawImage thumb = itemList[i].GetComponentInChildren<RawImage>();
            EventTrigger trigger = itemList[i].GetComponentInChildren<EventTrigger>();
            TextMeshProUGUI label = itemList[i].GetComponentInChildren<TextMeshProUGUI>();
            Button button = itemList[i].GetComponentInChildren<Button>();
            string thumbFile = GetThumbFilename(page, i);
            // A thumbnail made by an earlier load of the page is released before it is replaced.
            if (thumb.texture != NodataTex)
            {
                Destroy(thumb.texture);
            }
            // The thumbnail file decides whether a slot is filled; the matching .dat file is then
            // read for the label.
            if (File.Exists(thumbFile))
            {
                byte[] bytes = File.ReadAllBytes(thumbFile);
                Texture2D tex = new Texture2D(512, 512);
                tex.LoadImage(bytes);
                thumb.texture = tex;
                thumb.color = Color.white;
                SaveData data = new SaveData();
                using (StreamReader sr = new StreamReader(GetFilename(page, i)))
                {
                    data.LoadString(sr);
                    label.text = data.Name;
                }
                button.enabled = true;
                trigger.enabled = true;
            }
            else
            {
                // Numbers run across pages, e.g. page 2 slot 0 gives 2*9+0+1 = 19, shown as
                // File019_NO DATA.
                label.text = "File" + (page * 9 + i + 1).ToString("000") + "_NO DATA";
                // Only the load panel disables empty slots; the save panel keeps them clickable so
                // new saves can go there.
                if (isLoadPanel)
                {
                    button.enabled = false;
                    trigger.enabled = false;
                }
                thumb.texture = NodataTex;
                thumb.color = Color.white;
            }
        }
    }

    SaveData CreateSavedata(int Filenumber)
    {
        SaveData data = new SaveData();
        // Name holds the file number padded to three digits plus the current time, e.g. number 7
        // gives File007_ followed by the timestamp.
        data.Name = "File" + Filenumber.ToString("000") + "_" + System.DateTime.Now.ToString("yyyy/MM/dd_HH:mm:ss");
        data.Scene = CM.interpreter.GetCurrentScene();
        data.Line = CM.interpreter.GetLastLine();
        data.GlobalParam = GlobalData.Instance.GetAllParams();
        data.LocalParam = new List<string>();
        // Copies RegionString item by item into a new list, so later changes to RegionString do
        // not alter this save.
        for (int i = 0; i < GlobalData.Instance.RegionString.Count; i++)
        {
            data.LocalParam.Add(GlobalData.Instance.RegionString[i]);
        }
        return data;
    }

    void Save()
    {
        // Needs the screenshot at captureName to exist already, as written by SaveTempImage before
        // this runs.
        System.Drawing.Bitmap capture = new System.Drawing.Bitmap(captureName);
        System.Drawing.Bitmap small = new System.Drawing.Bitmap(512, 512);
        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(small))
        {
            // Scales the whole capture into the 512 by 512 bitmap, stretching it if the aspect
            // ratio differs.
            g.DrawImage(capture,
                new System.Drawing.Rectangle(0, 0, small.Width, small.Height),
                new System.Drawing.Rectangle(0, 0, capture.Width, capture.Height),
                System.Drawing.GraphicsUnit.Pixel);
        }
        small.Save(thumbnailName);
        capture.Dispose();
        small.Dispose();

        Texture2D tex = new Texture2D(512, 512);
        // The PNG bytes are read before the temporary thumbnail is deleted, and the same bytes are
        // then written as the slot's thumbnail file.
        byte[] bytes = File.ReadAllBytes(thumbnailName);
        tex.LoadImage(bytes);

        // The file number follows the same scheme as the NO DATA labels, e.g. page 1 slot 4 gives
        // 1*9+4+1 = 14.
        SaveData data = CreateSavedata(CurrentPage * 9 + LastNum + 1);
        data.Filename = GetFilename(CurrentPage, LastNum);
        itemList[LastNum].GetComponentInChildren<RawImage>().texture = tex;
        itemList[LastNum].GetComponentInChildren<TextMeshProUGUI>().text = data.Name;

        File.Delete(thumbnailName);
        File.WriteAllBytes(GetThumbFilename(CurrentPage, LastNum), bytes);
        data.Save();
        dialog.Hide();
        // Reloading the page destroys the texture just assigned above and rebuilds it from the
        // thumbnail file.
        UpdatePage();
    }

    void Load()
    {
        SaveData data = new SaveData();
        data.Filename = GetFilename(CurrentPage, LastNum);
        data.Load();
        dialog.Hide();
        Hide();
        TitleWindow.Hide();
    }

    public void AutoSave()
    {
        SaveData data = CreateSavedata(0);
        data.Filename = autoSaveName;
        data.Save();
    }

    public void AutoLoad()
    {
        // Returns quietly when no auto save file exists, as QuickLoad does.
        if (!HasAutoSave()) { return; }
        SaveData data = new SaveData();
        data.Filename = autoSaveName;
        data.Load();
    }

    public bool HasAutoSave()
    {
        return File.Exists(autoSaveName);
    }

    public void QuickSave()
    {
        SaveData data = CreateSavedata(0);
        data.Filename = quickSaveName;
        data.Save();
    }

    public void QuickLoad()
    {
        if (!File.Exists(quickSaveName)) { return; }
        SaveData data = new SaveData();
        data.Filename = quickSaveName;
        data.Load();
    }

    public override void ChangePage(int num)
    {
        CurrentPage = num;
        UpdatePage();
        for (int i = 0; i < pageButtons.Count; i++)
        {
            pageButtons[i].sprite = PageButtonNormal;
        }
        pageButtons[num].sprite = PageButtonSelected;
    }

    public void NextPage()
    {
        // Clamping keeps the page between 0 and 9, e.g. NextPage on page 9 reloads page 9.
        ChangePage(Mathf.Clamp(CurrentPage + 1, 0, 9));
    }

    public void PrevPage()
    {
        ChangePage(Mathf.Clamp(CurrentPage - 1, 0, 9));
    }
}
