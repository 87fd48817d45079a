/*
 * Base drag behaviour for UI objects, with virtual handlers that subclasses such as Card override.
 * When a drag starts, it saves the object's position, rotation and parent, moves it to the
 * hierarchy root, clears its rotation and lets raycasts pass through it. While dragging, the
 * object follows the mouse.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Dragable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    Vector3 startPos;
    Quaternion startRot;
    Transform startParent;

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        startPos = gameObject.transform.position;
        startRot = gameObject.transform.rotation;
        startParent = gameObject.transform.parent;
        gameObject.transform.SetParent(gameObject.transform.root);
        gameObject.transform.rotation = Quaternion.identity;
        gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        gameObject.transform.position = Input.mousePosition;
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {

        // If the object is still parented to the root, nothing claimed it during the drop, so it
        // snaps back to where it started.
        if (gameObject.transform.parent == gameObject.transform.root)
        {
            gameObject.transform.position = startPos;
            gameObject.transform.SetParent(startParent);
            gameObject.transform.rotation = startRot;
        }
        // Dropped or not, the card takes pointer events again so it can be dragged once more.
        gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }
}
