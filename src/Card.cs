/*
 * A draggable card that tells its Player it was the last dragged object whenever a drag starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Card : Dragable
{

    public Player plr;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        plr.SetLastDragged(gameObject);

    }
}
