/*
 * Fades its canvas group in over 0.3 seconds while the mouse is inside Area, and out when it
 * leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommandArea : MonoBehaviour
{
    public RectTransform Area;
    CanvasGroup cv;

    bool isInsideRect()
    {
        Vector3[] v = new Vector3[4];
        Area.GetWorldCorners(v);
        // Builds the rect from the bottom-left corner v[0], taking width from the top-right v[2]
        // and height from the top-left v[1].
        Rect r = new Rect(v[0].x, v[0].y, v[2].x - v[0].x, v[1].y - v[0].y);
        Vector3 pos = Input.mousePosition;
        return r.Contains(pos);
    }


    // Use this for initialization
    void Start()
    {
        cv = GetComponent<CanvasGroup>();
    }

    TimeFloat opacity = new TimeFloat();
    bool isIn = true;
    // Update is called once per frame
    void Update()
    {
       
        bool _isIn = isInsideRect();
        if(isIn != _isIn)
        {
            opacity.Start(0.3f, _isIn ? 1f : 0f);
            isIn = _isIn;
        }
        cv.alpha = opacity.Value;
    }
}
