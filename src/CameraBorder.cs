/*
 * Records whether the pointer is over this border: entering sets the flag, leaving clears it, and
 * other code polls it through IsHover.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraBorder : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool IsHover => _isHover;
    private bool _isHover;

    public void OnPointerEnter(PointerEventData eventData)
    {
        _isHover = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _isHover = false;
    }
}
