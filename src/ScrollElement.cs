/*
 * Forwards drags to the parent ScrollRect, moving its vertical position by delta y divided by
 * screen height: 100 of 1000 pixels moves it by 0.1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollElement : MonoBehaviour, IDragHandler
{
    private ScrollRect scrollRect;

    void Start()
    {
        scrollRect = GetComponentInParent<ScrollRect>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        scrollRect.verticalNormalizedPosition -= eventData.delta.y / Screen.height;
    }

}
