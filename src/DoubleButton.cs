/*
 * A Button that, while interactable, tints its own Image and every child Image with the button's
 * pressed colour on pointer down, then sets them all to white on pointer up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class DoubleButton : Button {
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (interactable)
        {
            base.OnPointerDown(eventData);
            Image[] children = transform.GetComponentsInChildren<Image>();
            foreach (Image g in children)
            {
                g.color = GetComponent<Button>().colors.pressedColor;
            }
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (interactable)
        {
            base.OnPointerUp(eventData);
            Image[] children = transform.GetComponentsInChildren<Image>();
            foreach (Image g in children)
            {
                // Every Image goes back to white, whatever colour it had before the press.
                g.color = UnityEngine.Color.white;
            }
        }
    }
}
