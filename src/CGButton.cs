/*
 * Relays a click on the sibling Button to cgPanel.ButtonClick with ButtonNum; the panel sets both
 * fields when it creates the item, and SetInteractive turns the button off for locked entries.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class CGButton : MonoBehaviour {
  [HideInInspector]
  public CGPanel cgPanel;
  [HideInInspector]
  public int ButtonNum;

	void Start () {
    var button = GetComponent<Button>();
    button.onClick.AddListener(new UnityAction(onClick));
	}
  void onClick() {
    cgPanel.ButtonClick(ButtonNum);
  }
  public void SetInteractive(bool b) {
    GetComponent<Button>().interactable = b;
  }
}
