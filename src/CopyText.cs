using UnityEngine;
using UnityEngine.UI;

public class CopyText : MonoBehaviour
{
    public Text parentText;
    public Text myText;

	// Use this for initialization
	void Start () {
        parentText = transform.parent.GetComponent<Text>();
        myText = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
        // Copied every frame so it follows parent text changes made at any time.
        myText.text = parentText.text;
	}
}
