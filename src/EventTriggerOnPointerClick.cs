/*
 * Forwards a pointer click on its object to `onPointerClick`, so listeners can be attached in
 * code, as the menu builder does for the team switch and dropdown options.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EventTriggerOnPointerClick : MonoBehaviour, IPointerClickHandler
{
	public UnityEvent<PointerEventData> onPointerClick = new UnityEvent<PointerEventData>();

	public void OnPointerClick(PointerEventData eventData)
	{
		onPointerClick.Invoke(eventData);
	}
}
