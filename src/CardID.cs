/*
 * Holds an integer that other scripts read and set as a card or list index.
 */
using UnityEngine;

public class CardID : MonoBehaviour
{
    public int cardID;

    public void setCardID(int newID)
    {
        cardID = newID;
    }
}
