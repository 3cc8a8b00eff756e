/*
 * Rebuilds a debug text every frame from the interpreter position, global parameters, region
 * strings, clear flags and screen guards. It also handles debug keys: P flips visible, and in edit
 * mode only, Left and Down arrows call LoadLast with 1 and 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugInfo : MonoBehaviour
{
	public bool visible;

	public Text Info;

	void Awake()
	{
		CM.debugInfo = this;
	}

	// Update is called once per frame
	void Update ()
	{
		string str = "";

		str = CM.interpreter.GetCurrentPosition() + "\r\n";
		str += "GlobalParams : \r\n" + GlobalData.Instance.GetAllParams();

		string tmp = "";
		for (int n=0; n<GlobalData.Instance.RegionString.Count; n++) {
			// Every entry, including the last, is followed by a comma.
			tmp += GlobalData.Instance.RegionString [n] + ",";
		}

		str += "LocalParams : " + tmp + "\r\n";
		str += "ClearFlag : " + CM.systemSave.GetALLClearFlag() + "\r\n";
		str += "Locked:" + GlobalData.Instance.GetScreenLocker();

		Info.text = str;

		if (Input.GetKeyUp(KeyCode.P))
		{
			visible ^= true;
		}
		if (Input.GetKeyUp (KeyCode.LeftArrow) && CM.interpreter.editMode)
		{
			CM.interpreter.LoadLast (1);
		}
		if (Input.GetKeyUp (KeyCode.DownArrow) && CM.interpreter.editMode)
		{
			CM.interpreter.LoadLast (0);
		}
	}
}
