/*
 * Shows a large preview of a card while the pointer is over this element and hides it when the
 * pointer leaves; the preview sprite is built from the texture indexed by this object's CardID.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Texture2D[] textures;
    [SerializeField]
    private GameObject card;

    public void OnPointerEnter(PointerEventData eventData)
    {
        int cid = this.GetComponent<CardID>().cardID;
        card.GetComponent<Image>().sprite = Sprite.Create(textures[cid], new Rect(0, 0, textures[cid].width, textures[cid].height), new Vector2(0, 0));
        card.SetActive(true);
    }



    public void OnPointerExit(PointerEventData eventData)
    {
        card.SetActive(false);
    }

}
