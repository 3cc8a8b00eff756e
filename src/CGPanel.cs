/*
 * Builds one page of a CG gallery grid from CGList. Each entry on the page becomes a copy of
 * TemplateItem whose CGButton carries the entry's list index back to ButtonClick, which loads that
 * set into the CGSlide viewer and shows it. Entries not yet recorded in the system save appear
 * disabled with a placeholder texture. Start numbers the page buttons under PageButtonParent, and
 * ChangePage highlights the current one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class CGPanel : FadeinPanel {
  public string AssetPath;
  public string Thubmnail_AssetPath;
  public List<ResourcePath> pathList;
  public List<ResourcePath> thumbList;
  
  public List<CGSet> CGList;

  public Sprite PageButtonNormal;
  public Sprite PageButtonSelected;
  public Transform PageButtonParent;
  List<Image> pageButtons;

  public int PageCount = 3;
  public int CgCountInPage = 10;

  public GameObject TemplateItem;
  public Texture2D unknownTex;

  public Transform Grid;

  int LastNum;

  List<GameObject> itemList;

  public CGSlide CG;

  public int CurrentPage;
  /// <summary>
  /// Refills the grid in Order sequence. The outer loop walks Order 0 to 29, so entries outside
  /// that range never appear, and entries with equal Order keep their list order. Example: page 1
  /// holding B (Order 0) and A (Order 2) yields B, then A.
  /// </summary>
  public void UpdatePage(int pageNum) {
    itemList = new List<GameObject>();
    // Unity's Destroy takes effect at the end of the frame, so the old children are still in Grid
    // while the new items are added.
    for (int i = 0, size = Grid.childCount; i < size; i++) {
      Destroy(Grid.GetChild(i).gameObject);
    }
    for (int i = 0; i < 30; i++) {
      for (int j = 0; j < CGList.Count; j++) {
        if (CGList[j].Order == i && CGList[j].PageNumber == pageNum) {
          var item = Instantiate(TemplateItem);
          itemList.Add(item);
          item.transform.SetParent(Grid, false);
          var button = item.GetComponent<CGButton>();
          button.cgPanel = this;
          button.ButtonNum = j;
          // An entry counts as unlocked when the system save contains the name of its first image.
          if (CM.systemSave.isContainCg(CGList[j].list[0].Name)) {
            item.GetComponentInChildren<RawImage>().texture = GetTexture( CGList[j].thumb);
          } else {
            button.SetInteractive(false);
            item.GetComponentInChildren<RawImage>().texture = unknownTex;
          }
        }
      }
    }
  }

  Texture2D GetTexture(ResourcePath p) {
    return Resources.Load(p.Path) as Texture2D;
  }
	void Start () {
    base.Start();
    pageButtons = new List<Image>();
    for (int i = 0; i < PageButtonParent.childCount; i++) {
      var go = PageButtonParent.GetChild(i).gameObject;
      go.GetComponent<PageButton>().panel = this;
      go.GetComponent<PageButton>().page = i;
      go.GetComponentInChildren<TextMeshProUGUI>().text = (i + 1).ToString();
      pageButtons.Add(go.GetComponent<Image>());
    }

	}
  public void ButtonClick(int num) {
    CG.SetCGSet(CGList[num]);
    CG.BackPanel.Show();
    CG.Show();
  }

  /// <summary>
  /// pageButtons is filled in Start, so Start must have run first, and num must be a valid child
  /// index under PageButtonParent.
  /// </summary>
  public override void ChangePage(int num) {
    CurrentPage = num;
    UpdatePage(num);
    for (int i = 0; i < pageButtons.Count; i++) {
      pageButtons[i].sprite = PageButtonNormal;
    }
    pageButtons[num].sprite = PageButtonSelected;
    
  }

  /// <summary>
  /// The page is clamped to 0..PageCount-1. With PageCount 3 and the current page at 2, NextPage
  /// rebuilds page 2 again.
  /// </summary>
  public void NextPage() {
    ChangePage(Mathf.Clamp(CurrentPage + 1, 0, PageCount - 1));
  }
  public void PrevPage() {
    ChangePage(Mathf.Clamp(CurrentPage - 1, 0, PageCount - 1));
  }
}
