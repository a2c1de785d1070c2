/*
 * Polls the fortune every frame and reformats the label only when it changes.
 */
using UnityEngine;

public class MoneyUI : MonoBehaviour {
  UILabel label;
	void Start () {
    label = GetComponent<UILabel>();
	}
  
  int amount = -1;
  
  void Update () {
    if (Money.Shared().getFortune() != amount) {
      amount = Money.Shared().getFortune();
      updateUi();
    }
  }
  
  void updateUi() {
    label.text = UtilUI.amountFormat(amount);
  }
}
