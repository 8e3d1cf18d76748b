using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TutorialController : MonoBehaviour {

    [SerializeField] GameObject panel;      //playzone
    [SerializeField] GameObject plPanel;    //player zone
    [SerializeField] GameObject hand;       //player's hand
    [SerializeField] GameObject move;       
    [SerializeField] GameObject button;     //confirm button
    [SerializeField] GameObject button2;    
    [SerializeField] GameObject field;      //baseball diamond
    [SerializeField] GameObject next;
    [SerializeField] GameObject result;     
    [SerializeField] GameObject hittext;
    [SerializeField] GameObject status;     //pitch result storage
    [SerializeField] GameObject hitzone1;   //hitzones (card placement) for cards in hit decision
    [SerializeField] GameObject hitzone2;
    [SerializeField] GameObject hitcontinue;

    [SerializeField] Sprite[] baseImages;

    [SerializeField] GameObject innPanel;
    [SerializeField] GameObject innButton;
    [SerializeField] GameObject innMarker;

    [SerializeField] GameObject tutText1;   //tutorial text displayed to player
    [SerializeField] GameObject tutText2;
    [SerializeField] GameObject tutPanel1;  //tutorial panel displayed to player
    [SerializeField] GameObject tutPanel2;
    [SerializeField] GameObject tutNextButton1; //two buttons progressing/reversing tutorial
    [SerializeField] GameObject tutPrevButton1;
    [SerializeField] GameObject tutNextButton2;
    [SerializeField] GameObject tutPrevButton2;

    int playerScore;
    int aiScore;
    int strikes = 0;
    int outs = 0;
    int tutStep = 0; //tutorial step initialized to 0
    /// <summary>
    /// Starts at -1 so the first dropCard call makes it 0, the index of the first card.
    /// </summary>
    int numDropped = -1; //ensures player has followed tutorial process by selecting a card
    int inning = 1;     //used to facilitate base running in tutorial
    int max_innings = 9;
    /// <summary>
    /// Each slot is '0' or '1' for first, second and third base; updateBaseImage reads them as
    /// digits.
    /// </summary>
    char[] bases = {'0', '0', '0'}; //initialized to all bases being empty

    //tutorial script
    string[] tutTexts = {"In this game each player's deck consists of 14 cards and for each at bat you will draw a new hand of 7 cards as shown below.",
        "Each turn, you and your opponent each play a card, with the fielding team's card representing the strike and the batting team's card representing a swing.",
        "Each card depicts the strikezone with the colored or shaded area representing the area targeted by the swing or pitch.",
        "You're up to bat. Let's try to swing for the fences. Drag the leftmost card in your hand (below) to the playzone (left) and hit 'Confirm' to lock in your selection.", 

        "Congrats, you managed to hit the pitch. This is because there is overlap between the area targeted by the pitch and the swing.", 
        "If there was no overlap then it would count as a strike and you would continue swinging with the same hand until you got a hit or three strikes.", 
        "Next we need to see how far the ball will go. Hit the 'Continue' button and we will go over how bases are earned.",

        "Now in this second phase each player will play a set of four cards. Let's do this now by dragging the leftmost card in your hand to the zone at the top of the screen four times, then hit 'Confirm'.",

        "Now that each player has revealed their four cards we resolve each vertical pair from left to right using the same system of overlap.",
        "If the first (leftmost) pair of cards results in a 'strike' then the result would be an out, representing a pop fly or a ground out.",
        "Here the first two pairs are both 'hits' and the third is a 'strike', so this counts as a double (two bases run) even though the fourth pair is a 'hit'.",
        "If the third pair was a 'hit' instead we would have successfully knocked it out of the park with a home run.",

        "Lastly let's take a quick look at the right side. The baseball diamond indicates where runners are on base with a yellow circle.",
        "In the top right we can see the current score (player - opponent), and the current number of strikes and outs. The inning is the top of ('^') the first.",

        "That covers all of the mechanics of Baseball W.A.R., hit next to return to the menu and try a full game."};

    void Start()    {
        
    }

    //updates score and displays it
    private void updateScore() {
        status.GetComponent<Text>().text = "Score: " + playerScore + " - " + aiScore + "\nStrikes: " + strikes + "\nOuts: " + outs;
    }

    //handles transition from swinging to running bases
    public void UpdateGame() {  
        // Acts only at step 3, after a card is placed in the player zone, so the confirm button
        // does nothing before then.
        if(plPanel.transform.childCount > 0 && tutStep == 3) {
            panel.SetActive(true);
            button.SetActive(false);
            result.SetActive(true);
            result.GetComponent<Text>().text = "Hit!";
            button2.SetActive(true);
            tutPanel1.SetActive(false);
            tutPanel2.SetActive(true);
            nextStep(); //increments tutorial step
        }
    }

    //a transition step to demonstrate running bases
    public void OnHit() {
        // Reacts only at step 6; only the first preview card is made draggable here and dropCard
        // unlocks the rest.
        if(tutStep == 6) {
            plPanel.SetActive(false);
            panel.SetActive(false);
            button2.SetActive(false);
            result.SetActive(false);
            hitzone1.SetActive(true);
            hitcontinue.SetActive(true);
            tutPanel1.SetActive(true);
            tutPanel2.SetActive(false);
            nextStep();
            tutPrevButton1.SetActive(false);
            tutCards[0].AddComponent(typeof(DraggableTut));
            tutCards[0].GetComponent<DraggableTut>().tutController = this.gameObject;
            tutCards[0].GetComponent<Image>().color = Color.white;
        }
    }

    //calculates base advancement based on hand placed
    public void runBases() {    
        // Waits for exactly four cards before resolving the run.
        if(hitzone1.transform.childCount == 4) {    //checks that hit zone is filled
            hitzone2.SetActive(true);
            hittext.SetActive(true);
            // The result is always a double here to match the script text, whatever cards were
            // played.
            int run = 2;            //calculates bases advanced (tutorial states double is run)
            advanceRunners(run);
            updateBaseImage();      //infield images updated to reflect current base occupancy
            next.SetActive(true);
            tutPanel2.SetActive(true);
            tutPanel1.SetActive(false);
            nextStep();
            tutPrevButton2.SetActive(false);
            tutNextButton2.SetActive(true);
            hitcontinue.SetActive(false);
        }
    }

    //changes bases in tutorial to reflect play run as a double
    private void advanceRunners(int run) {
        // Leaves one runner on second, matching a double with empty bases.
        bases[0] = '0';
        bases[1] = '1';
        bases[2] = '0';
        hittext.GetComponent<Text>().text = "Double";
        //no further updates necessary for tutorial, as result is always "Double"
    }

    //closes panel, or returns to the menu once the innings are over
    public void closeInnPanel() {
        // Stays in the tutorial while inning is within max_innings; beyond it the scene at build
        // index 0 is loaded.
        if (inning <= max_innings) {
            innPanel.SetActive(false);
            tutPanel1.SetActive(true);
            field.SetActive(true);
            tutText1.GetComponent<Text>().text = tutTexts[tutStep];
        }
        else {          //ends tutorial and returns to main menu
            SceneManager.LoadScene(0);
        }
    }

    //updates Infield images based on bases
    private void updateBaseImage() { 
        // Bases form a three-bit index, first as 1, second 2, third 4; one runner on second picks
        // baseImages[2], so eight images are needed.
        int onFirst = (int)Char.GetNumericValue(bases[0]);
        int onSecond = 2*(int)Char.GetNumericValue(bases[1]);
        int onThird = 4*(int)Char.GetNumericValue(bases[2]);
        field.GetComponent<Image>().sprite = baseImages[onFirst + onSecond + onThird];
    }

    //goes to the next tutorial step
    public void nextStep() {
        // Step 14 is the last text; a further call loads scene 0.
        if (tutStep<14) {
            if (tutStep == 8) {     //step 8 is first with two parts to select (ending with part 1)
                tutNextButton1.SetActive(false);
                tutPrevButton1.SetActive(false);
            }
            else {
                tutPrevButton1.SetActive(true);
                tutPrevButton2.SetActive(true);
            }
            tutStep++;
            // Steps below 4 and step 7 show in the first panel, all others in the second.
            if(tutStep < 4 || tutStep == 7) {
                tutText1.GetComponent<Text>().text = tutTexts[tutStep];
            }
            else {
                tutText2.GetComponent<Text>().text = tutTexts[tutStep];
            }
            if(tutStep == 3) {      //checks if card dragging step (blocked by dragging scripts)
                tutNextButton1.SetActive(false);
            }
            if(tutStep == 4) {      //first core step on answer panel (back blocked otherwise)
                tutPrevButton2.SetActive(false);
            }
            if(tutStep == 6) {      //checks if card dragging step (blocked by dragging scripts)
                tutNextButton2.SetActive(false);
            }
        }
        else {
            SceneManager.LoadScene(0);
        }
    }

    //goes to the previous tutorial step
    public void backStep() {
        // Not bounded below, so it relies on the back buttons being hidden at steps 0, 4 and 8.
        tutStep--;
        if(tutStep < 4) {
            tutText1.GetComponent<Text>().text = tutTexts[tutStep];
        }
        else {
            tutText2.GetComponent<Text>().text = tutTexts[tutStep];
        }
        tutNextButton1.SetActive(true);
        tutNextButton2.SetActive(true);
        if(tutStep == 0 || tutStep == 4 || tutStep == 8) { //checks if we skip to a first step in each of three panel scenes, from which we should not allow regression
            tutPrevButton1.SetActive(false);
            tutPrevButton2.SetActive(false);
        }
    }

    [SerializeField] GameObject[] tutCards; //array of card previews

    //dropCard allows rest of tutorial to progress, ensuring player has engaged with game
    public void dropCard() {    //drops a card and breaks the regression loop
        numDropped++;
        // Only after step 6 and for the first four drops, so tutCards needs at least four entries.
        if(tutStep > 6 && numDropped < 4) {
            tutCards[numDropped].AddComponent(typeof(DraggableTut));
            tutCards[numDropped].GetComponent<Image>().color = Color.white;
            tutCards[numDropped].GetComponent<DraggableTut>().tutController = this.gameObject;
        }
    }
}
