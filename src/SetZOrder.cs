using UnityEngine;

[ExecuteInEditMode]
public class SetZOrder : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
    {
        // Z is scaled by 100 to get the sibling index; for example, z 0.05 gives index 5.
        transform.SetSiblingIndex((int)(transform.position.z * 100));
	}
}
