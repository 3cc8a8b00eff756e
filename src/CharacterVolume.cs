/*
 * Forwards each slider change to the config panel as the value for character number num.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterVolume : MonoBehaviour
{
    public int num;

	// Use this for initialization
	void Start () {
        GetComponent<Slider>().onValueChanged.AddListener(changed);
	}

    void changed(float f)
    {
        CM.configPanel.SetCharacterValue(num, f);
    }
}
