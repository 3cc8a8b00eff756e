/*
 * Hides its game object at start when no auto save file exists in the SaveData folder.
 */
using UnityEngine;
using System.IO;

public class AutoSave : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if (!File.Exists(Application.dataPath + "\\SaveData\\auto.dat"))
        {
            gameObject.SetActive(false);
        }
    }
}
