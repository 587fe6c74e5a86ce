// Stand-in for NGUI's UIButton, UIButtonMessage and UICheckbox (clicks arrive as OnClick/OnPress messages).
using UnityEngine;

public class UIButton : MonoBehaviour
{
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnPress, OnRelease }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnClick()
    {
        if (trigger == Trigger.OnClick) Send();
    }

    void OnPress(bool isPressed)
    {
        if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
    }

    // Sends functionName to the target (own object when none), with this button's object as argument.
    void Send()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        GameObject go = target ? target : gameObject;
        go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UICheckbox : MonoBehaviour
{
    public bool isChecked;

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }
}
