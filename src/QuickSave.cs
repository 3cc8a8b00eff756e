using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both Unity callbacks are empty.
/// </summary>
public class QuickSave : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
    }
}
