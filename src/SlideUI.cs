/*
 * Keeps its RectTransform at the position recorded in Start plus an animated offset. Move animates
 * the offset toward a new value, and Reset brings it back to zero.
 */
using UnityEngine;

// SlideFrameなどは、スクロールを表現するために使われています
public class SlideUI : MonoBehaviour {

    RectTransform rect;
    Vector2 InitialPos;
    public TimeVector2 Offset;
    public TimeFloat alpha;

	// Use this for initialization
	void Start () {
        rect = GetComponent<RectTransform>();

        // Only x and y are recorded, as the offset is two-dimensional.
        InitialPos.x = rect.localPosition.x;
        InitialPos.y = rect.localPosition.y;
    }

    public void Reset()
    {
        Offset.Start(1,Vector3.zero,Vector3.zero);
    }

    public void Move(Vector2 offset)
    {
        Offset.Start(1, offset);
    }

    // Update is called once per frame
    void Update () {

        rect.localPosition = Offset.Value + InitialPos;
	}
}
