/*
 * Button that writes a screenshot to temp.png in the data folder, the file SavePanel later reads
 * to build thumbnails.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SaveTempImage : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        ScreenCapture.CaptureScreenshot(Application.dataPath + "\\temp.png");
    }
}
