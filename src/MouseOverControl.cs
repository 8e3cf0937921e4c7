/*
 * Tracks whether a drag is in progress on this object: set when a drag begins, cleared when it
 * ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseOverControl : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	public bool  dragging ;
	// Use this for initialization
	void Start () {

		dragging = false;
	}
	

	
	public void OnBeginDrag (PointerEventData data)
	{
		dragging = true;
	}
	
	public void OnEndDrag (PointerEventData _EventData)
	{
		dragging = false;
	}
}
