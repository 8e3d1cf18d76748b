using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tutorial card: each drop lets the tutorial go on and unlock the next card.
/// </summary>
public class DraggableTut : Draggable, IEndDragHandler {

    public GameObject tutController;

    public new void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        tutController.GetComponent<TutorialController>().dropCard();
    }
}
