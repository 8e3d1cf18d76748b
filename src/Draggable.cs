/*
 * Lets a UI element be dragged between layout containers. OnBeginDrag leaves a same-size
 * placeholder in the element's slot and lifts the element to its grandparent; OnDrag moves it with
 * the pointer and moves the placeholder to the matching index in placeholderParent; OnEndDrag
 * drops it where the placeholder stands. When the target's DropZone reports full, one of the
 * target's children is moved to originalParent to make room.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IEventSystemHandler {

    public Transform parentToReturnTo = null;
    public Transform placeholderParent = null;
    /// <summary>
    /// originalParent is where the drag began and receives a child pushed out of a full drop zone;
    /// parentToReturnTo is where the element lands.
    /// </summary>
    public Transform originalParent = null;

    GameObject placeholder = null;

    public void OnBeginDrag(PointerEventData eventData)
    {
        placeholder = new GameObject();
        placeholder.transform.SetParent(this.transform.parent);

        // The placeholder copies the element's preferred size with no flex, so the layout keeps a
        // gap of the same size.
        LayoutElement le = placeholder.AddComponent<LayoutElement>();
        le.preferredWidth = this.GetComponent<LayoutElement>().preferredWidth;
        le.preferredHeight = this.GetComponent<LayoutElement>().preferredHeight;
        le.flexibleWidth = 0;
        le.flexibleHeight = 0;

        placeholder.transform.SetSiblingIndex(this.transform.GetSiblingIndex());
        originalParent = this.transform.parent;
        parentToReturnTo = this.transform.parent;
        placeholderParent = parentToReturnTo;

        // Lifting the element to its grandparent takes it out of the container's layout so it can
        // follow the pointer.
        this.transform.SetParent(this.transform.parent.parent);

        // With raycasts off, pointer events pass through the dragged element to whatever lies
        // beneath it.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        this.transform.position = eventData.position;
        if (placeholder.transform.parent != placeholderParent)
            placeholder.transform.SetParent(placeholderParent);

        int newSiblingIndex = placeholderParent.childCount;

        for(int i = 0; i < placeholderParent.childCount; i++)
        {
            if(this.transform.position.x < placeholderParent.GetChild(i).position.x)
            {
                newSiblingIndex = i;

                // The placeholder is itself one of the children, so when it sits before the found
                // child the index drops by one: with the placeholder at 1 and the child found at
                // 3, the new index is 2.
                if (placeholder.transform.GetSiblingIndex() < newSiblingIndex)
                    newSiblingIndex--;

                break;
            }
        }

        placeholder.transform.SetSiblingIndex(newSiblingIndex);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!placeholderParent.GetComponent<DropZone>().isFull())
        {
            this.transform.SetParent(parentToReturnTo);
            this.transform.SetSiblingIndex(placeholder.transform.GetSiblingIndex());
            Destroy(placeholder);
        }
        else
        {
            // Destroy takes effect at the end of the frame, so the placeholder still sits at idx,
            // and idx + 1 is the child right after it, which is moved out in exchange.
            int idx = placeholder.transform.GetSiblingIndex();
            int max = placeholderParent.GetComponent<DropZone>().max_size;
            Destroy(placeholder);
            if (idx < max)
            {
                Transform tempstore = placeholderParent.GetChild(idx+1);
                tempstore.SetParent(originalParent);
                tempstore.GetComponent<CanvasGroup>().blocksRaycasts = true;
                this.transform.SetParent(parentToReturnTo);
                this.transform.SetSiblingIndex(idx);
            }
            else 
            {
                // A placeholder at or past max pushes out the last child, at max - 1, instead.
                Transform tempstore = placeholderParent.GetChild(max - 1);
                tempstore.SetParent(originalParent);
                tempstore.GetComponent<CanvasGroup>().blocksRaycasts = true;
                this.transform.SetParent(parentToReturnTo);
                this.transform.SetSiblingIndex(max-1);
            }
            Debug.Log("ELSE");
        }
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }
}
