/*
 * Receives pointer drag events for this object through IDragHandler; OnDrag leaves each one
 * unhandled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragScrollRect : MonoBehaviour, IDragHandler 
{
	public HomeScreen homeScript;

	public void OnDrag(PointerEventData data)
	{

	}
}
