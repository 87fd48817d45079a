/*
 * Lets a card be dragged only when its slot number is above 51, and publishes the card's id in a
 * static field while the drag lasts. When the drag starts, the card moves to the hierarchy root,
 * its rotation is cleared and it stops blocking raycasts. If nothing reparents it before the drag
 * ends, it goes back to its saved parent, rotation and position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler 
{

	public static int cardBeingDragged = -1;

	public int cardId;

	public int slot;

	private Vector3 startPosition;

	private Quaternion startRotation;

	private Transform startParent;

	private bool drag = false;

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (slot > 51) 
		{
			cardBeingDragged = cardId;
			startPosition = transform.position;
			startParent = transform.parent;
			transform.SetParent (transform.root, true);
			startRotation = transform.rotation;
			transform.rotation = Quaternion.identity;
			// With raycasts off, pointer events during the drag reach whatever lies beneath the
			// card.
			GetComponent<CanvasGroup> ().blocksRaycasts = false;
			drag = true;
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (drag) 
		{
			transform.position = Input.mousePosition;
		}
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		if (drag) 
		{
			cardBeingDragged = -1;
			if (transform.parent == transform.root) 
			{
				transform.SetParent (startParent, true);
				transform.rotation = startRotation;
				transform.position = startPosition;
			}
			GetComponent<CanvasGroup> ().blocksRaycasts = true;
			drag = false;
		}
	}
}
