/*
 * Fills a sibling Dropdown with the configured "WxH" entries that fit inside the current display
 * resolution, and applies the chosen entry while keeping the current fullscreen state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class ResolutionCandidate : MonoBehaviour {
  public List<string> resolutionList;
  public List<Vector2> resV;
	// Use this for initialization
	void Start () {
    var dd = GetComponent<Dropdown>();
    var rs = new List<string>();
    resV = new List<Vector2>();
    for (int i = 0; i < resolutionList.Count; i++) {
      var data = resolutionList[i].Split(("x").ToCharArray());
      var w = int.Parse(data[0]);
      var h = int.Parse(data[1]);
      // Both sides must be strictly smaller. On a 1920x1080 display, "1920x1080" is dropped and
      // "1280x720" is kept.
      if (Screen.currentResolution.width > w && Screen.currentResolution.height > h) {
        rs.Add(resolutionList[i]);
        resV.Add(new Vector2(w, h));
      }
    }
    dd.AddOptions(rs);
    dd.onValueChanged.AddListener(new UnityAction<int>(OnValueChanged));
	}
  /// <summary>
  /// The dropdown index maps to resV because rs and resV are filled in the same order.
  /// </summary>
  void OnValueChanged(int i) {
    Screen.SetResolution((int)resV[i].x, (int)resV[i].y, Screen.fullScreen);
  }
	// Update is called once per frame
	void Update () {
	}
}
