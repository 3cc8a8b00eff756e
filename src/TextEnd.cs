/*
 * End-of-text marker that spins and fades in while the text window reports finished, and fades out
 * otherwise. SetKidoku colors it for text that was already read.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextEnd : MonoBehaviour
{
    
    public float RotationSpeed = 100;
    public Color KidokuColor;
    public Color NormalColor;

    RectTransform rect;
    FadeinPanel fade;
    Image image;

    void Awake()
    {
        CM.textEnd = this;
    }

	// Use this for initialization
	void Start () {
        rect = GetComponent<RectTransform>();
        fade = GetComponent<FadeinPanel>();
        image = GetComponent<Image>();
    }

    public void SetKidoku(bool b)
    {
        if(b)
            image.color = KidokuColor;
        else
            image.color = NormalColor;
    }

    // Update is called once per frame
    void Update () {
        if (CM.textWindow.isFinished())
        {
            // Scaling by deltaTime keeps the spin frame-rate independent, so 100 turns it 100
            // degrees each second.
            rect.Rotate(Vector3.forward , Time.deltaTime * RotationSpeed,Space.Self);
            fade.Show();
        }
        else
            fade.Hide();
    }
    
}
