// Stand-in for NGUI's input controls (NGUI not available here): UICheckbox (toggles on OnClick), UIInput, UISlider hold their values.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public bool isChecked;

    void OnClick() { isChecked = !isChecked; }
}

public class UIInput : MonoBehaviour
{
    public bool selected;
    public string text = "";
}

public class UISlider : MonoBehaviour
{
    public Vector2 fullSize = new Vector2(100f, 20f);
}
