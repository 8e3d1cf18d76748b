using UnityEngine;
using UnityEngine.EventSystems;

public class DropZone : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDropHandler {

    public int max_size;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
            return;

        // A card dragged over the zone moves its placeholder here (Draggable.OnDrag).
        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
            d.placeholderParent = this.transform;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
            return;

        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null && d.placeholderParent == this.transform)
            d.placeholderParent = d.parentToReturnTo;
    }

    public void OnDrop(PointerEventData eventData)
    {
        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
            d.parentToReturnTo = this.transform;
    }

    // The placeholder of the dragged card is counted, so a zone that already holds max_size cards
    // is full.
    public bool isFull()
    {
        return this.transform.childCount > max_size;
    }
}
