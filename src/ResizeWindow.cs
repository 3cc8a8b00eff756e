/*
 * Each frame, forces a windowed resolution whose height is the width divided by about 16:9.
 * Example: width 1280 gives height 720.
 */
using UnityEngine;

public class ResizeWindow : MonoBehaviour {
	
	void Update () {
    var width = Screen.width;
    var height = (int)(width / 1.77777);
    if (Screen.height != height)
    {
      Screen.SetResolution(width, height, false);
    }
  }
}
