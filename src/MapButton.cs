/*
 * A Button that marks itself moved when navigated while the map camera target is more than 15
 * units vertically from yPos.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapButton : Button
{
    public bool moved = false;
    public float yPos;

    public override void OnMove(AxisEventData eventData)
    {
        if (Mathf.Abs(yPos - MapCameraTarget.Instance.transform.position.y) > 15f)
            moved = true;

        base.OnMove(eventData);
    }
}
