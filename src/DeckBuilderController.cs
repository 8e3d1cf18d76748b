/*
 * Drives the deck editor screen. Clicks on the paged card lists go to addCard, and clicks on deck
 * entries go to removeCard; both keep parallel slot arrays, the per-copy cardIDs list, the running
 * area and the heat map counts in step. Decks are saved as DeckData files named after the deck
 * under Application.persistentDataPath, and meta.dat (MetaData) keeps the ordered deck names and
 * the valid ones, while panels in deckList use CardID for their list position. Start must run
 * first, because loadMeta builds the deck list; newDeck or editDeck then open the editor through
 * clearEditor, and exitDeckBuilder either saves and closes the editor or leaves the scene. Import
 * and export turn a 14-card deck into a 14-character code and back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class DeckBuilderController : MonoBehaviour
{
    [SerializeField]
    private GameObject nextButton;
    [SerializeField]
    private GameObject prevButton;
    [SerializeField]
    private GameObject newButton;
    [SerializeField]
    private GameObject deckList;
    [SerializeField]
    private GameObject heatMapPanel;
    [SerializeField]
    private GameObject heatMapImage;
    [SerializeField]
    private Texture2D heatMapTexture;
    [SerializeField]
    private GameObject[] cardLists;
    [SerializeField]
    private GameObject deckPanel;
    [SerializeField]
    private InputField deckNameField;
    [SerializeField]
    private GameObject deckNamePanel;
    /// <summary>
    /// Template entry in deckPanel: the first card added fills it instead of a clone, later entries
    /// are clones under the same parent, and when the entry at slot 0 is removed the next panel
    /// child takes over this role.
    /// </summary>
    [SerializeField]
    private GameObject tempCard;
    /// <summary>
    /// Template panel in deckList, used the same way for saved decks: the first deck fills it and
    /// later decks are clones carrying their list position in CardID.
    /// </summary>
    [SerializeField]
    private GameObject tempDeck;
    [SerializeField]
    private GameObject cardCountText;
    [SerializeField]
    private GameObject areaText;
    [SerializeField]
    private GameObject tutPanel;
    [SerializeField]
    private GameObject tutText;
    [SerializeField]
    private GameObject tutNext;
    [SerializeField]
    private GameObject tutPrev;
    [SerializeField]
    private GameObject imExMenu;
    [SerializeField]
    private GameObject impButton;
    [SerializeField]
    private GameObject importDeckButton;
    [SerializeField]
    private GameObject expButton;
    [SerializeField]
    private GameObject deckCodeField;
    [SerializeField]
    private GameObject exportField;
    [SerializeField]
    private GameObject errorText;

    /// <summary>
    /// Set when the last tutorial page is closed; only then does leaving the scene store 0 under
    /// the "Tutorial" preference, so Start no longer opens the tutorial panel.
    /// </summary>
    private bool tutComplete;
    /// <summary>
    /// 1 shows the tutorial; Start reads it from PlayerPrefs, defaulting to 1.
    /// </summary>
    private int tutorial = 1;
    /// <summary>
    /// Index of the current tutorial page in tutTexts, from 0 to 5.
    /// </summary>
    private int tutStep;
    
    /// <summary>
    /// Slot arrays: cardCounts, deckCards and uniqueIDs share one index per distinct card in the
    /// order it was first added, which is also the order of deckPanel's children; cardIDs holds
    /// every copy in the order added. Fourteen entries suffice because a deck holds at most 14
    /// cards.
    /// </summary>
    private int[] cardCounts = new int[14];
    private GameObject[] deckCards = new GameObject[14];
    private int[] cardIDs = new int[14];
    /// <summary>
    /// Card 0 is stored here as 47, one past the last card id, because 0 marks a free slot and
    /// Array.IndexOf would otherwise match an empty slot when looking up card 0.
    /// </summary>
    private int[] uniqueIDs = new int[14];
    /// <summary>
    /// Number of occupied slots in the slot arrays.
    /// </summary>
    private int num_unique;
    /// <summary>
    /// Sum of cardAreas over every card copy in the deck.
    /// </summary>
    private int area;
    private int deck_size;
    /// <summary>
    /// True while the editor is open; exitDeckBuilder closes the editor when it is set and leaves
    /// the scene otherwise.
    /// </summary>
    private bool editing;
    /// <summary>
    /// Tells a new deck from an edited one; for an edited deck, editPos is its position in
    /// deckNameList and among deckList's children.
    /// </summary>
    private bool editing_new = true;
    private int editPos;
    private string deckName = "New Deck";
    /// <summary>
    /// Deck names in list order, at most 20 as the array size sets; invalid decks carry the " (Not
    /// valid)" suffix, which is also part of their file name.
    /// </summary>
    private int num_decks;
    private string[] deckNameList = new string[20];
    /// <summary>
    /// Names of the decks that had 14 cards when saved, compared with deck names ignoring case.
    /// </summary>
    private int num_valid;
    private string[] validNameList = new string[20];
    /// <summary>
    /// Becomes true when addCard reaches 14 cards and false on any removal; loadDeck also sets it
    /// from the file.
    /// </summary>
    private bool validDeck;
    /// <summary>
    /// One count per grid square, indexed by decimal digit position in cardVals.
    /// </summary>
    private int[] heatmap = new int[9];

    /// <summary>
    /// Index of the visible list in cardLists; the navigation buttons keep it between 0 and 2.
    /// </summary>
    private int page;

    /// <summary>
    /// Area of each card, indexed by card id like cardVals and cardNames; each of these tables has
    /// 47 entries, for ids 0 to 46.
    /// </summary>
    int[] cardAreas = { 1, 1, 1, 1, 1, 1, 1, 1, 1,
                             2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2,
                             3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3,
                             4, 4, 4, 4, 4, 4, 4, 4};

    /// <summary>
    /// Each value packs nine decimal digits, each 0 or 1; digit i counted from the right adds to
    /// heatmap[i]. For example, 110000000 adds 1 to heatmap[8] and heatmap[7].
    /// </summary>
    int[] cardVals = { 100000000, 10000000, 1000000 ,100000 ,10000 ,1000 ,100 ,10 ,1,
                            110000000, 11000000, 110000, 11000, 110, 11,
                            100100000, 10010000, 1001000, 100100, 10010, 1001,
                            100010000, 1010000, 10100, 10001,
                            100100100, 10010010, 1001001,
                            111000000, 111000, 111,
                            110100000, 11001000, 100110, 1011,
                            10110000, 10011000, 110010, 11010,
                            110110000, 11011000, 110110, 11011,
                            110100100, 11001100, 100100110, 1001011};

    /// <summary>
    /// Display name of each card id, used as the label of its deck entry.
    /// </summary>
    private string[] cardNames = { "Top Left", "Top Middle", "Top Right", "Middle Left", "Center", "Middle Right", "Bottom Left", "Bottom Middle", "Bottom Right",
                                                 "Top Left Horizontal", "Top Right Horizontal", "Mid Left Horizontal", "Mid Right Horizontal", "Bot Left Horizontal", "Bot Right Horizontal",
                                                 "Top Left Vertical", "Top Middle Vertical", "Top Right Vertical", "Bottom Left Vertical", "Bottom Mid Vertical", "Bottom Right Vertical",
                                                 "Top Left Diagonal", "Top Right Diagonal", "Bottom Left Diagonal", "Bottom Right Diagonal",
                                                 "Left Column", "Middle Column", "Right Column",
                                                 "Top Row", "Middle Row", "Bottom Row",
                                                 "Top Left Corner", "Top Right Corner", "Bottom Left Corner", "Bottom Right Corner",
                                                 "Top Left Corner B", "Top Right Corner B", "Bottom Left Corner B", "Bottom Right Corner B",
                                                 "Top Left Corner C", "Top Right Corner C", "Bottom Left Corner C", "Bottom Right Corner C",
                                                 "Top Left Corner D", "Top Right Corner D", "Bottom Left Corner D", "Bottom Right Corner D" };

    /// <summary>
    /// Six tutorial pages; nextStep treats index 5 as the last one.
    /// </summary>
    private string[] tutTexts = { "On the left hand side of the screen is a list of all the cards in the game. You can use the navigation buttons at the bottom of the screen to view more. To add a card to your deck simply click on it.",
        "In the top right corner you can give your deck a name. Below that is a count of how many cards are in the deck out of the maximum 14. A deck must have 14 cards to be considered valid. Don't worry if your deck is not valid, you can always come back and edit it later.",
        "Next, on the right side, is the list of cards in your deck. If you want a better view of a card, mouse over it. To remove a card from your deck, simply click on it.",
        "Finally in the bottom right you can see the area value of the deck and a heat map. The area value measures how many total squares the cards in your deck cover and can range from 14 to 56. A deck with higher area is more likely to land a hit when batting, but also more likely to give up a hit when pitching. " +
            "A deck with lower area is less likely to land a hit when batting, but also less likely to give up a hit when pitching. For reference, the standard deck provided has an area of 38.", "The heat map shows what squares your deck targets most. The scale ranges from white (not targeted at all) to red (the most targeted). The darker and more opaque a square, the more cards" +
            " there are in your deck that target that square.", "That's all for this tutorial. Have fun tinkering with decks, and when you're ready, head over to the game and swing for the fences.", };

    public void Start()
    {
        // loadMeta runs first because it sets num_decks and builds the deck list panels that the
        // button check and the list view depend on.
        loadMeta();
        // The new and import buttons are offered only while fewer than 20 decks exist, which is
        // the capacity of deckNameList.
        if (num_decks < 20)
        {
            newButton.SetActive(true);
            importDeckButton.SetActive(true);

        }
        tutorial = PlayerPrefs.GetInt("Tutorial", 1);
        if (tutorial == 1)
        {
            tutPanel.SetActive(true);
        }
    }

    // Advance to the next page.
    public void nextPage()
    {
        // Callers must stay within cardLists: the next button is hidden on page 2 and the previous
        // button on page 0, and these methods do no bounds checks themselves.
        page++;
        cardLists[page - 1].SetActive(false);
        cardLists[page].SetActive(true);
        if (page == 2)
        {
            nextButton.SetActive(false);
        }
        prevButton.SetActive(true);
    }

    // Go back a page.
    public void prevPage()
    {
        // Same page rule as nextPage, going the other way.
        page--;
        cardLists[page+1].SetActive(false);
        cardLists[page].SetActive(true);
        if (page  == 0)
        {
            prevButton.SetActive(false);
        }
        nextButton.SetActive(true);
    }

    // This method will start by deciding if a card can be added to the deck based on how many cards are in the deck.
    // It will then check if a copy of the card is already in the deck, in which case it adds a second copy.
    // If not, it will instantiate a copy of a template card to add to the deck and updates counters.
    public void addCard(int cardID)
    {
        // At 14 cards the call leaves the deck unchanged, but the texts and heat map are still
        // refreshed below.
        if (deck_size < 14)
        {
            // The first card fills the template entry at deckPanel child 0 and slot 0 instead of
            // creating a clone.
            if (deck_size == 0)
            {

                tempCard.SetActive(true);
                deckCards[0] = tempCard;
                tempCard.GetComponentInChildren<Text>().text = cardNames[cardID];
                cardCounts[0]++;
                if (cardID != 0)
                {
                    uniqueIDs[num_unique] = cardID;
                }
                else
                {
                    uniqueIDs[num_unique] = 47;
                }
                tempCard.GetComponent<CardID>().setCardID(cardID);
                num_unique++;
            }
            else
            {
                GameObject card;
                int idx;
                if (cardID != 0)
                {
                    // Looks up the card's slot, using 47 for card 0 as it is stored; -1 means the
                    // card is not yet in the deck.
                    idx = Array.IndexOf(uniqueIDs, cardID);
                }
                else
                {
                    idx = Array.IndexOf(uniqueIDs, 47);
                }
            
                // If a copy of the card is already in the deck, increment the copy count.
                if (idx > -1)
                {
                    cardCounts[idx]++;
                    // Panel children are in slot order, so child idx is this card's entry; for
                    // example, a second copy of card 4 turns its label into "Center x2".
                    card = deckPanel.transform.GetChild(idx).gameObject;
                    card.GetComponentInChildren<Text>().text = cardNames[cardID] + " x" + cardCounts[idx];
                }
                // Otherwise clone a copy and add it to the deck.
                else
                {
                    card = Instantiate(tempCard);
                    // Setting transform.parent keeps the world transform, so localScale is copied
                    // back from the template to match the other entries.
                    card.transform.parent = tempCard.transform.parent;
                    card.transform.localScale = tempCard.transform.localScale;

                    deckCards[deck_size] = card;
                    card.GetComponentInChildren<Text>().text = cardNames[cardID];
                    card.GetComponent<CardID>().setCardID(cardID);
                    // The new card takes the next free slot, num_unique, which is also its
                    // position among the panel children, since the clone was appended last.
                    cardCounts[num_unique]++;
                    if (cardID != 0)
                    {
                        uniqueIDs[num_unique] = cardID;
                    }
                    else
                    {
                        uniqueIDs[num_unique] = 47;
                    }
                    num_unique++;
                }
            }

            // cardIDs keeps every copy in order; saving and exporting read it.
            cardIDs[deck_size] = cardID;
            for (int i = 8; i >= 0; i--)
            {
                // Extracts decimal digit i of the card's value v as (v mod 10^(i+1) − v mod 10^i)
                // / 10^i. For card 12, v = 11000: i = 4 gives (11000 − 1000) / 10000 = 1, and i =
                // 3 gives (1000 − 0) / 1000 = 1, so heatmap[4] and heatmap[3] each gain 1.
                heatmap[i] += (cardVals[cardID] % (int)(Math.Pow(10,(i+1))) - cardVals[cardID] % (int)(Math.Pow(10, i)))/ (int)Math.Pow(10, i);
            }
            area += cardAreas[cardID];
            deck_size++;
            // Validity is set only here; any removal clears it.
            if (deck_size == 14)
            {
                validDeck = true;
            }
        }
        updateCountText();
        updateAreaText();
        redrawHeatmap();
    }

    // If a card is clicked on the deck list, it is removed from the deck. If the deck
    // contains two or more copies of the card, simply decrement the copy counter.
    // Otherwise remove the card from the deck and restructure.
    public void removeCard()
    {
        // The clicked deck entry is the EventSystem's selected object, and its CardID holds the
        // card id.
        int cardID = EventSystem.current.currentSelectedGameObject.GetComponent<CardID>().cardID;
        int idx;
        if (cardID != 0)
        {
            // Same slot lookup as addCard, with 47 standing for card 0.
            idx = Array.IndexOf(uniqueIDs, cardID);
        }
        else
        {
            idx = Array.IndexOf(uniqueIDs, 47);
        }
            if (idx < deck_size)
            {
                // Subtracts the card's digits and area, the reverse of what addCard added.
                for (int x = 8; x >= 0; x--)
                {
                    heatmap[x] -= (cardVals[cardID] % (int)(Math.Pow(10, (x + 1))) - cardVals[cardID] % (int)(Math.Pow(10, x))) / (int)Math.Pow(10, x);
                }
                area -= cardAreas[cardID];
                deckCards[idx] = null;
                cardCounts[idx]--;
                if (deck_size > 1)
                {
                    // When the last copy is gone, later slots shift down one so slot indexes again
                    // match panel children once this entry is destroyed; for example, slots [5, 9,
                    // 2] lose 9 and become [5, 2] with num_unique 2.
                    if (cardCounts[idx] == 0)
                    {
                        uniqueIDs[idx] = 0;
                        num_unique--;
                        for (int j = idx; j < num_unique; j++)
                        {
                            uniqueIDs[j] = uniqueIDs[j + 1];
                        }
                        for (int j = idx; j < num_unique; j++)
                        {
                            deckCards[j] = deckCards[j + 1];
                        }
                        for (int j = idx; j < num_unique; j++)
                        {
                            cardCounts[j] = cardCounts[j + 1];
                        }
                        // The slot past the shifted entries is free again, for the next new card.
                        uniqueIDs[num_unique] = 0;
                        deckCards[num_unique] = null;
                        cardCounts[num_unique] = 0;
                        // If the removed entry is the template at child 0, the next child becomes
                        // the template, so addCard still clones from and reuses an entry that
                        // exists.
                        if (idx == 0)
                        {
                            tempCard = deckPanel.transform.GetChild(1).gameObject;
                        }
                        Destroy(EventSystem.current.currentSelectedGameObject);
                    }
                    else if (cardCounts[idx] > 1)
                    {
                        EventSystem.current.currentSelectedGameObject.GetComponentInChildren<Text>().text = cardNames[cardID] + " x" + cardCounts[idx];
                    }
                    else
                    {
                        EventSystem.current.currentSelectedGameObject.GetComponentInChildren<Text>().text = cardNames[cardID];
                    }
                    deck_size--;
                    // One occurrence of the id is removed from cardIDs by shifting later ids down;
                    // which copy goes does not matter, since only ids are kept.
                    idx = Array.IndexOf(cardIDs, cardID);
                    for (int j = idx; j < deck_size; j++)
                    {
                        cardIDs[j] = cardIDs[j + 1];
                    }
                }
                else
                {
                    // Removing the only card hides the template entry rather than destroying it,
                    // and resets the counters so that addCard's first-card path runs next.
                    tempCard.SetActive(false);
                    deck_size = 0;
                    num_unique = 0;
                }
                // Any removal leaves fewer than 14 cards.
                validDeck = false;
                updateCountText();
                updateAreaText();
                redrawHeatmap();        
            }

    }

    // Resets the front end and back end to a fresh deck editor page.
    private void clearEditor()
    {
        cardLists[0].SetActive(true);
        importDeckButton.SetActive(false);
        nextButton.SetActive(true);
        expButton.SetActive(true);
        newButton.SetActive(false);
        heatMapPanel.SetActive(true);
        deckPanel.SetActive(true);
        deckNamePanel.SetActive(true);
        cardCountText.SetActive(true);
        areaText.SetActive(true);
        deckList.SetActive(false);
        editing = true;
        num_unique = 0;
        deck_size = 0;
        area = 0;
        validDeck = false;
        // Fresh arrays are allocated rather than cleared, and the page resets to 0 to match the
        // card list activated above.
        heatmap = new int[9];
        uniqueIDs = new int[14];
        cardIDs = new int[14];
        cardCounts = new int[14];
        deckCards = new GameObject[14];
        page = 0;
        int numchildren = deckPanel.transform.childCount;
        deckNameField.text = "Deck Name";
        // The heat map image goes back to the unmodified heatMapTexture.
        heatMapImage.GetComponent<Image>().sprite = Sprite.Create(heatMapTexture, new Rect(0, 0, heatMapTexture.width, heatMapTexture.height), new Vector2(0, 0));
        // GetChild(1) is destroyed and detached on every pass, so all children except the template
        // at index 0 are removed.
        for (int i = 1; i < numchildren; i++)
        {
            Destroy(deckPanel.transform.GetChild(1).gameObject);
            // Destroy takes effect only at the end of the frame, so without detaching, GetChild(1)
            // would return the same object on each pass.
            deckPanel.transform.GetChild(1).transform.parent = null;
        }

    }

    // Activates the deck editor and resets it via clearEditor.
    public void newDeck()
    {
        clearEditor();
        // The empty deck hides the template entry until addCard fills it.
        tempCard.SetActive(false);
        updateCountText();
        updateAreaText();
        // This makes exitDeckBuilder append the deck as a new list entry.
        editing_new = true;
        deckName = "New Deck";
        // With the tutorial on, opening a new deck shows the first page's text and the Next
        // button.
        if (tutorial == 1)
        {
            tutText.GetComponent<Text>().text = tutTexts[0];
            tutNext.SetActive(true);
        }
    }

    // Activates the deck editor and resets it via clearEditor. The deck to be edited
    // is then copied to the editor via the loadDeck function.
    public void editDeck()
    {
        clearEditor();
        editing_new = false;
        // The pressed button sits in a deck list panel whose CardID holds the deck's list
        // position.
        GameObject deckpanel = EventSystem.current.currentSelectedGameObject.transform.parent.gameObject;
        editPos = deckpanel.GetComponent<CardID>().cardID;
        deckName = deckNameList[editPos];
        tempCard.SetActive(true);
        // loadDeck replays the saved ids through addCard, so slots, entries, area and heat map are
        // rebuilt rather than read from the file.
        loadDeck(deckName);
        updateCountText();
        updateAreaText();
        // The field shows the stored name with any suffix; exitDeckBuilder removes and reapplies "
        // (Not valid)" when saving.
        deckNameField.text = deckName;
    }

    // Restructures the save files to reflect the deletion of a deck.
    public void deleteDeck()
    {
        GameObject deckpanel = EventSystem.current.currentSelectedGameObject.transform.parent.gameObject;
        int pos = deckpanel.GetComponent<CardID>().cardID;
        // The name is read from the panel's label, which matches the file name and the
        // deckNameList entry.
        deckName = deckpanel.transform.GetChild(0).GetComponent<Text>().text;
        string path = Application.persistentDataPath + "/" + deckName + ".dat";
        // Later names shift down one to close the gap at pos.
        for (int i = pos; i < (num_decks-1); i++)
        {
            deckNameList[i] = deckNameList[i + 1];
        }
        if (num_decks > 1)
        {
            // If the template panel itself is deleted, the next panel becomes the template for
            // later clones.
            if (pos == 0)
            {
                tempDeck = deckList.transform.GetChild(1).gameObject;
            }
            // Detaching drops it from deckList's children, so the renumbering below counts only
            // the remaining panels.
            deckpanel.transform.parent = null;
            // The panels after it move up one place too, so their positions follow the names.
            for (int i = 0; i < deckList.transform.childCount; i++)
            {
                deckList.transform.GetChild(i).GetComponent<CardID>().setCardID(i);
            }
        }
        else
        {
            // Deleting the last deck leaves the template panel hidden, not removed.
            tempDeck.SetActive(false);
        }
        validDeck = false;
        // validDeck is reused as the found flag for the case-insensitive search of validNameList.
        int validPos = 0;
        for (int i = 0; i < num_valid; i++)
        {
            if (validNameList[i].Equals(deckName,StringComparison.OrdinalIgnoreCase))
            {
                validDeck = true;
                validPos = i;
                break;
            }
        }
        
        if (validDeck)
        {
            num_valid--;
            // Later valid names shift down one over the removed entry.
            for (int i = validPos; i < num_valid; i++)
            {
                validNameList[i] = validNameList[i + 1];
            }
        }

        num_decks--;
        // There is room for another deck again.
        newButton.SetActive(true);
        importDeckButton.SetActive(true);
        // saveMeta then writes the shortened lists.
        File.Delete(path);
        saveMeta();
    }

    // Deactivates the deck editor and activates the deck selection screen. Adds new decks
    // to the selection list as they are created. If not editing, returns to the main menu.
    public void exitDeckBuilder()
    {
        GameObject deckpanel;
        int count = 0;
        // Inside the editor, leaving returns to the deck list and saves; outside it, the scene is
        // left.
        if (editing)
        {
            cardLists[page].SetActive(false);
            nextButton.SetActive(false);
            prevButton.SetActive(false);
            heatMapPanel.SetActive(false);
            deckNamePanel.SetActive(false);
            cardCountText.SetActive(false);
            areaText.SetActive(false);
            deckPanel.SetActive(false);
            deckList.SetActive(true);
            expButton.SetActive(false);

            if (editing_new)
            {
                // A new deck with no cards is discarded, with no file and no list entry.
                if (deck_size > 0)
                {

                    // A name that clashes, with or without the suffix, gets a number appended, and
                    // i = -1 restarts the scan so each new name is checked against every deck.
                    // Example: with "Deck" and "Deck1" saved, "Deck" becomes "Deck1" (count 1,
                    // appended) and then "Deck2" (count 2, last character replaced).
                    for (int i = 0; i < num_decks; i++)
                    {
                        string df = deckNameList[i];
                        if (df.Equals(deckName, StringComparison.OrdinalIgnoreCase) || df.Equals((deckName+" (Not valid)"), StringComparison.OrdinalIgnoreCase))
                        {
                            count++;
                            if (count > 1)
                            {
                                deckName = deckName.Substring(0, deckName.Length - 1) + count;
                            }
                            else {
                                deckName = deckName.Substring(0, deckName.Length ) + count;
                            }
                            i = -1;
                        }
                    }
                    // Valid decks enter validNameList under the bare name; invalid ones get the
                    // suffix, which then becomes part of the file name and the label.
                    if (validDeck)
                    {
                        validNameList[num_valid] = string.Copy(deckName);
                        num_valid++;
                    }
                    else
                    {
                        deckName = deckName + " (Not valid)";
                    }

                    saveDeck();

                    // The first deck fills the template panel; later ones are clones that record
                    // their list position in CardID.
                    if (num_decks == 0)
                    {
                        tempDeck.SetActive(true);
                        tempDeck.transform.GetChild(0).GetComponent<Text>().text = deckName;
                    }
                    else
                    {
                        deckpanel = Instantiate(tempDeck);
                        deckpanel.transform.parent = tempDeck.transform.parent;
                        deckpanel.transform.localScale = tempDeck.transform.localScale;
                        deckpanel.transform.GetChild(0).GetComponent<Text>().text = deckName;
                        deckpanel.GetComponent<CardID>().setCardID(num_decks);
                    }
                    deckNameList[num_decks] = string.Copy(deckName);
                    num_decks++;
                }
            }
            else
            {
                // The edited deck keeps its place in the list, under the name and validity it has
                // now: its old file goes, and its entry in the valid list follows it.
                File.Delete(Application.persistentDataPath + "/" + deckNameList[editPos] + ".dat");
                // Position of the old name among the valid names, or -1 if the deck was not valid.
                int validPos = Array.IndexOf(validNameList, deckNameList[editPos], 0, num_valid);
                // The suffix follows the current validity; for example, "Deck (Not valid)" that
                // now has 14 cards is saved as "Deck".
                deckName = deckName.Replace(" (Not valid)", "") + (validDeck ? "" : " (Not valid)");
                if (validDeck)
                {
                    // A newly valid deck is appended to the valid list, and an already valid one
                    // is renamed in place.
                    if (validPos < 0)
                    {
                        validPos = num_valid;
                        num_valid++;
                    }
                    validNameList[validPos] = string.Copy(deckName);
                }
                else if (validPos > -1)
                {
                    num_valid--;
                    // A deck that lost validity leaves the valid list as the later names shift
                    // down over it.
                    Array.Copy(validNameList, validPos + 1, validNameList, validPos, num_valid - validPos);
                }
                // The deck is written under its current name, then its list entry and panel label
                // follow.
                saveDeck();
                deckNameList[editPos] = string.Copy(deckName);
                deckList.transform.GetChild(editPos).GetChild(0).GetComponent<Text>().text = deckName;
            }
            if (num_decks < 20)
            {
                newButton.SetActive(true);
                importDeckButton.SetActive(true);
            }
            editing = false;
            // meta.dat is rewritten on every close so that list changes persist.
            saveMeta();
        }
        else
        {
            // The tutorial preference is stored only if the tutorial's last page was closed; then
            // the scene with build index 0 is loaded.
            if (tutComplete)
            {
                PlayerPrefs.SetInt("Tutorial", 0);
            }
            saveMeta();
            SceneManager.LoadScene(0);
        }
    }

    // Sets the deck name equal to the text in the deck name field.
    public void setDeckName()
    {
        // Only copies the field's text; exitDeckBuilder settles the final name.
        deckName = string.Copy(deckNameField.text);
    }

    // Updates the text indicating the number of cards in the deck.
    private void updateCountText()
    {
        cardCountText.GetComponent<Text>().text = deck_size + "/14";
    }

    // Updates the text indicating the area value of the deck.
    private void updateAreaText()
    {
        areaText.GetComponent<Text>().text = "Area: " + area;
    }

    // Calls the heatmap updater from the heatmap script.
    private void redrawHeatmap()
    {
        // Passes the nine square counts to the SpriteRecolor component on the heat map image.
        heatMapImage.GetComponent<SpriteRecolor>().UpdateHeatmap(heatmap);
    }

    // Activates the import/export menu and calculates the export code for the deck.
    public void openExportMenu()
    {
        string code = string.Empty;
        imExMenu.SetActive(true);
        deckCodeField.SetActive(true);
        impButton.SetActive(false);
        // Only a valid deck, with all 14 entries of cardIDs filled, yields a code.
        if (validDeck)
        {
            char cardcode;
            for (int i = 0; i < 14; i++)
            {
                // Each id becomes the character with code id + 47, so ids 0 to 46 map to codes 47
                // to 93; importDeck reverses this.
                cardcode = (char)(cardIDs[i] + 47);
                code += cardcode;
            }
            Debug.Log(deckCodeField.GetComponent<InputField>().text);
            deckCodeField.GetComponent<InputField>().text = code;
            Debug.Log(deckCodeField.GetComponent<InputField>().text);

        }
        else
        {
            // For an invalid deck, the field is hidden and the error text is shown instead.
            deckCodeField.SetActive(false);
            errorText.SetActive(true);
            errorText.GetComponent<Text>().text = "Failed to export deck, the deck is invalid.";
        }
    }

    // Redundant function. Don't use it.
    private void setExportCode(string code)
    {
    }

    // Activate the import/export menu and activate the import button.
    public void openImportMenu()
    {
        imExMenu.SetActive(true);
        deckCodeField.SetActive(true);
        impButton.SetActive(true);
    }
    
    // Closed the import/export menu.
    public void closeImExMenu()
    {
        imExMenu.SetActive(false);
        impButton.SetActive(false);
        errorText.SetActive(false);
    }

    // Import a deck code and construct a deck based on it. If the deck code is invalid,
    // close the deck editor and activate the error text.
    public void importDeck()
    {
        // Reads the text of the code field object's third child.
        string code = string.Copy(deckCodeField.transform.GetChild(2).gameObject.GetComponent<Text>().text);
        Debug.Log(code);
        // A code needs exactly one character per card, 14 in all.
        if (code.Length == 14)
        {
            char[] cards = code.ToCharArray();
            int cardcode = 0;
            imExMenu.SetActive(false);
            // A fresh editor is opened before the cards are added.
            newDeck();
            for (int i = 0; i < 14; i++)
            {
                // Reverses the export mapping by subtracting 47 from the character code; anything
                // outside 0 to 46 is not a card id.
                cardcode = cards[i] - 47;
                Debug.Log(cards[i]);
                Debug.Log(cardcode);
                if (cardcode < 0 || cardcode > 46)
                {
                    // On a bad character, the cards added so far stay in the editor and the error
                    // is shown.
                    imExMenu.SetActive(true);
                    deckCodeField.SetActive(false);
                    impButton.SetActive(false);
                    errorText.SetActive(true);
                    errorText.GetComponent<Text>().text = "Failed to import deck, the deck code is invalid.";
                    return;
                }
                // After the fourteenth card, addCard marks the deck valid.
                addCard(cardcode);
            }
        }
        else
        {
            imExMenu.SetActive(true);
            deckCodeField.SetActive(false);
            impButton.SetActive(false);
            errorText.SetActive(true);
            errorText.GetComponent<Text>().text = "Failed to import deck, the deck code is invalid.";
            return;
        }
    }

    // Saves a deck as an instance of the DeckData class. DeckData contains all the
    // information necessary to load a deck back into the deck editor.
    private void saveDeck()
    {
        // The file is named after deckName, suffix included, so it matches the deck list entry.
        string path = Application.persistentDataPath + "/" + deckName + ".dat";
        FileStream data;
        if (File.Exists(path))
        {
            data = File.OpenWrite(path);
        }
        else
        {
            data = File.Create(path);
        }
        // DeckData takes the first deck_size ids of cardIDs together with validity and area.
        DeckData saveme = new DeckData(validDeck, deck_size, cardIDs, area);
        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(data, saveme);
        data.Close();
    }

    // Saves a MetaData class that contains a list of all saved deck names and their validity
    private void saveMeta()
    {
        string path = Application.persistentDataPath + "/meta.dat";
        FileStream data;
        if (File.Exists(path))
        {
            data = File.OpenWrite(path);
        }
        else
        {
            data = File.Create(path);
        }
        // Only the first num_decks names and num_valid valid names are stored.
        MetaData saveme = new MetaData(num_decks, deckNameList, num_valid, validNameList);
        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(data, saveme);
        data.Close();
    }

    // Attempts to load a deck from its binary file and decode it into a format that the deck editor can
    // make use of.
    private int loadDeck(string name)
    {
        string path = Application.persistentDataPath + "/" + name + ".dat";
        FileStream data;
        if (File.Exists(path))
        {
            data = File.OpenRead(path);
        }
        else
        {
            Debug.LogError("File not found");
            // Returns 1 when the file is missing and 0 after loading.
            return 1;
        }
        BinaryFormatter bf = new BinaryFormatter();
        // The binder restricts deserialization to DeckData and MetaData.
        bf.Binder = new SaveDataBinder();
        DeckData loadme = (DeckData)bf.Deserialize(data);
        data.Close();
        // Validity comes from the file; addCard only ever sets it to true, on reaching 14 cards.
        validDeck = loadme.valid;
        cardIDs = new int[14];
        // Each saved id is replayed through addCard, which rebuilds slots, entries, area and heat
        // map.
        for (int i = 0; i < loadme.size; i++)
        {
            cardIDs[i] = loadme.deckcards[i];
            addCard(cardIDs[i]);
        }
        return 0;
    }

    // Load the meta data and decode it into a format that the deck editor can
    // make use of.
    private void loadMeta()
    {
        string path = Application.persistentDataPath + "/meta.dat";
        FileStream data;
        if (File.Exists(path))
        {
            data = File.OpenRead(path);
        }
        else {
            // Without meta.dat, an empty one is written and num_decks stays 0.
            saveMeta();
            return;
        }
        GameObject temp;
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveDataBinder();
        MetaData loadme = (MetaData)bf.Deserialize(data);
        data.Close();
        num_decks = loadme.numDecks;
        num_valid = loadme.numValidDecks;
        // The array is reset to its full capacity of 20, whatever the saved count.
        deckNameList = new string[20];
        if (num_decks > 0)
        {
            // The first name goes on the template panel and each other name on a clone whose
            // CardID holds its position.
            tempDeck.SetActive(true);
            deckNameList[0] = string.Copy(loadme.list_decks[0]);
            tempDeck.transform.GetChild(0).GetComponent<Text>().text = deckNameList[0];
            for (int i = 1; i < num_decks; i++)
            {
                temp = Instantiate(tempDeck);
                deckNameList[i] = string.Copy(loadme.list_decks[i]);
                temp.transform.parent = tempDeck.transform.parent;
                temp.transform.localScale = tempDeck.transform.localScale;
                temp.transform.GetChild(0).GetComponent<Text>().text = deckNameList[i];
                temp.GetComponent<CardID>().setCardID(i);
            }
        }
            // Valid names are copied into the existing array.
            for (int i = 0; i < num_valid; i++)
            {
                validNameList[i] = string.Copy(loadme.list_valid[i]);
            }
    }

    // Tutorial navigation
    public void nextStep()
    {
        // On the last page, Next acts as Close: the panel hides and the tutorial counts as
        // complete.
        if (tutStep == 5)
        {
            tutPanel.SetActive(false);
            tutComplete = true;
        }
        else 
        {
            tutStep++;

            tutText.GetComponent<Text>().text = tutTexts[tutStep];
            tutPrev.SetActive(true);
            // Reaching the last page relabels the button "Close".
            if (tutStep == 5)
            {
                tutNext.GetComponentInChildren<Text>().text = "Close";
            }
        }
    }

    // Tutorial navigation
    public void prevStep()
    {
        // Callers stay in range because the previous button is hidden on page 0.
        tutStep--;
        tutText.GetComponent<Text>().text = tutTexts[tutStep];
        if (tutStep == 0)
        {
            tutPrev.SetActive(false);
        }
        // Leaving the last page restores the "Next" label.
        if (tutStep == 4)
        {
            tutNext.GetComponentInChildren<Text>().text = "Next";
        }
    }
}

// Restricts deserialization of save files to the save data classes.
sealed class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// Only the full names of DeckData and MetaData are accepted, whatever assembly is named; any
    /// other type throws SerializationException, so Deserialize stops instead of creating it.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(DeckData).FullName)
        {
            return typeof(DeckData);
        }
        if (typeName == typeof(MetaData).FullName)
        {
            return typeof(MetaData);
        }
        throw new SerializationException("Unexpected type in save data: " + typeName);
    }
}

// Class containing all information necessary to save a deck. Binary serialized.
[Serializable]
public class DeckData
{
    public bool valid;
    public int size;
    public int[] deckcards;
    public int deckArea;

    /// <summary>
    /// Copies the first deckSize ids from cardList, which must hold at least that many; deckArea is
    /// stored, but loadDeck recomputes area through addCard.
    /// </summary>
    public DeckData(bool isValid, int deckSize, int[] cardList, int dArea)
    {
        valid = isValid;
        size = deckSize;
        deckArea = dArea;
        deckcards = new int[size];

        for (int i = 0; i < size; i++)
        {
            deckcards[i] = cardList[i];
            
        }
    }
}

// Class containing all information necessary to save a metadata. Binary serialized.
[Serializable]
public class MetaData
{
    public int numDecks;
    public int numValidDecks;
    public string[] list_decks;
    public string[] list_valid;

    /// <summary>
    /// Copies the first count names; valid names are copied within the same loop, so only indexes
    /// below both count and validNum are filled.
    /// </summary>
    public MetaData(int count, string[] names, int validNum, string[] valid_names)
    {
        numDecks = count;
        list_decks = new string[numDecks];
        numValidDecks = validNum;
        list_valid = new string[validNum];
        for (int i = 0; i < numDecks; i++)
        {
            list_decks[i] = string.Copy(names[i]);
            if (i < numValidDecks)
            {
                list_valid[i] = string.Copy(valid_names[i]);
            }
        }
    }
}
