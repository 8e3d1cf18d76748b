/*
 * Runs a card-based baseball game between the player and the AI in one Unity scene. A setup panel
 * picks decks, card colours, innings and who bats first, then closeSetupPanel loads any custom
 * decks and calls newBatter. newBatter deals seven player cards and shows the AI's top card, and
 * the player drops one card on plPanel. UpdateGame then scores it against that card through the
 * digit patterns in numvals: a miss is a strike, three strikes an out, and a hit leads through
 * newTurn and OnHit to runBases. runBases plays four placed cards against the AI's next four,
 * moves runners and credits runs to whichever side is batting. Three outs call advanceInning,
 * which fills the line score; the whole state is written to savegame.dat when leaving through the
 * menu and read back in Start when the "Load" preference is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour 
{
    [SerializeField]
    private GameObject originalCard;
    [SerializeField]
    private GameObject oppCard;
    [SerializeField]
    private Texture2D[] textures;
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private GameObject plPanel;
    [SerializeField]
    private GameObject hand;
    [SerializeField]
    private GameObject move;
    [SerializeField]
    private GameObject button;
    [SerializeField]
    private GameObject button2;
    [SerializeField]
    private GameObject field;
    [SerializeField]
    private GameObject next;
    [SerializeField]
    private GameObject result;
    [SerializeField]
    private GameObject hittext;
    [SerializeField]
    private GameObject status;
    [SerializeField]
    private GameObject hitzone1;
    [SerializeField]
    private GameObject hitzone2;
    [SerializeField]
    private GameObject hitcontinue;
    [SerializeField]
    private Sprite[] baseImages;
    [SerializeField]
    private GameObject innPanel;
    [SerializeField]
    private GameObject innButton;
    [SerializeField]
    private GameObject innText;
    [SerializeField]
    private GameObject innMarker;
    [SerializeField]
    private GameObject[] piScores;
    [SerializeField]
    private GameObject[] ainScores;
    [SerializeField]
    private GameObject plStatText;
    [SerializeField]
    private GameObject aiStatText;
    [SerializeField]
    private Texture2D buttonSelect;
    [SerializeField]
    private Texture2D buttonUnselect;
    [SerializeField]
    private GameObject[] pColorButtons;
    [SerializeField]
    private GameObject[] aColorButtons;
    [SerializeField]
    private GameObject setupPanel;
    [SerializeField]
    private Dropdown aiList;
    [SerializeField]
    private Dropdown pList;
    [SerializeField]
    private GameObject menuPanel;
    [SerializeField]
    private Dropdown innDropdown;
    [SerializeField]
    private Dropdown firstDropdown;
    [SerializeField]
    private GameObject name1;
    [SerializeField]
    private GameObject name2;

    /// <summary>
    /// Result of the last pitch, set in UpdateGame and read by newTurn to pick OnHit or OnStrike.
    /// </summary>
    private bool hit;
    /// <summary>
    /// Saved and restored with the game. newBatter takes its first branch while this is true, and
    /// its other branch sets it back to true.
    /// </summary>
    private bool bat = true;

    /// <summary>
    /// True during the top half of an inning, false during the bottom half.
    /// </summary>
    private bool inn = true;
    /// <summary>
    /// True when the player bats in the top half. Wherever inn == startInn, the player is the
    /// batting side.
    /// </summary>
    private bool startInn = true;

    private int inning = 1;
    private int max_innings = 9;
    /// <summary>
    /// Runner flags as characters: index 0 is first base, 1 second and 2 third, with '1' meaning
    /// occupied.
    /// </summary>
    private char[] bases = { '0','0','0' };

    private int playerScore;
    private int aiScore;

    /// <summary>
    /// Indices are 0 strikeouts, 1 singles, 2 doubles, 3 triples and 4 home runs. Slot 0 counts
    /// strikeouts the side pitched, not suffered.
    /// </summary>
    private int[] playerStats = new int[5];
    private int[] aiStats = new int[5];

    /// <summary>
    /// Runs per inning, written at slot (inning - 1) % 9. Inning 10 therefore reuses slot 0.
    /// </summary>
    private int[] pScores = new int[9];
    private int[] aiScores = new int[9];

    /// <summary>
    /// Running totals at the end of each side's last half-inning. Subtracting them from the current
    /// score gives that half's runs.
    /// </summary>
    private int currAiScore;
    private int currPScore;

    private int strikes;
    private int outs;

    /// <summary>
    /// The player's 14-card deck of card IDs, each indexing both textures and numvals. A custom
    /// deck or a loaded save overwrites it in place; numbers2 is the AI's deck.
    /// </summary>
    private int[] numbers = { 4, 4, 30, 30, 29, 29, 28, 28, 27, 27, 25, 25, 26, 26 };
    private int[] numbers2 = { 4, 4, 30, 30, 29, 29, 28, 28, 27, 27, 25, 25, 26, 26 };

    /* {0} - Strikeout
     * {1} - Walk
     * {2} - Foul Out
     * {3} - Fly Out
     * {4} - Ground Out
     * {5} - Advance Runners
     * {6} - Single
     * {7} - Double
     * {8} - Triple
     * {9} - Home Run
     */
    private int[] numvals = { 100000000, 10000000, 1000000, 100000, 10000, 1000, 100, 10, 1, //{0}
										110000000, 11000000, 110000, 11000, 110, 11, //{1}
										100100000, 10010000, 1001000, 100100, 10010, 1001, //{2}
										100010000, 1010000, 10100, 10001, //{3}
										100100100, 10010010, 1001001, //{4}
										111000000, 111000, 111,   //{5}
										110100000, 11001000, 100110, 1011, //{6}
										10110000, 10011000, 110010, 11010, //{7}
										110110000, 11011000, 110110, 11011, //{8}
										110100100, 11001100, 100100110, 1001011 }; //{9}

    /// <summary>
    /// True while pitching, false from a hit until runBases resolves it. loadTheGame uses it to
    /// decide which panel to reopen.
    /// </summary>
    bool game_state = true;
    int[] playerHand;
    int[] aiHand;

    int prev_color;
    int prev_acolor;
	int pcolor;
	int acolor;

    MetaData data;

    string pDeckSelected;
    string aDeckSelected;

    /// <summary>
    /// Set after loading, because the AI's move card is not redrawn then. The next UpdateGame
    /// redraws it from aiHand[0] and clears the flag.
    /// </summary>
    bool interrupted = false;

    // Use this for initialization
    void Start () 
    {
        // The "Load" preference is cleared before loading, so the next scene start begins a fresh
        // setup unless it is set again.
        if (PlayerPrefs.GetInt("Load", 0) == 1)
        {
            PlayerPrefs.SetInt("Load", 0);
            loadTheGame();
        }
        else
        {
            pcolor = PlayerPrefs.GetInt("Player Color", 1);
            acolor = PlayerPrefs.GetInt("AI Color", 1);

            // The dropdown index is one less than the inning count. The default index 8 gives nine
            // innings.
            innDropdown.value = PlayerPrefs.GetInt("Innings", 8);
            max_innings = innDropdown.value + 1;
            firstDropdown.value = PlayerPrefs.GetInt("First", 0);

            populateDeckLists();
        }
    }

    // Durstenfeld-Fisher-Yates shuffle
    private int[] Shuffle(int[] nums)
    {
        // Works on a copy, so the caller's array keeps its order unless the result is assigned
        // back to it.
        int[] newNums = nums.Clone() as int[];

        for(int i = 0; i < newNums.Length; i++)
        {
            int temp = newNums[i];
            // The integer overload excludes the upper bound, so each slot swaps with itself or a
            // later slot. Example: with 14 cards, i = 13 can only pick 13.
            int randIndex = UnityEngine.Random.Range(i, newNums.Length);
            newNums[i] = newNums[randIndex];
            newNums[randIndex] = temp;
        }

        return newNums;
    }

    // CALLED FROM CONTINUE BUTTON
    public void newBatter()
    {
        // Clears the previous at-bat's UI and cards, then deals a fresh hand. Continue buttons
        // call it, and so do closeSetupPanel and loadTheGame.
        strikes = 0;
        hitzone1.SetActive(false);
        hitcontinue.SetActive(false);
        hitzone2.SetActive(false);
        hittext.SetActive(false);
        next.SetActive(false);
        plPanel.SetActive(true);
        panel.SetActive(false);
        button.SetActive(true);
        result.SetActive(false);

        // DetachChildren only unparents the old cards and does not destroy them. originalCard is
        // re-parented below so the clones land in the hand.
        hand.transform.DetachChildren();
        plPanel.transform.DetachChildren();
        hitzone1.transform.DetachChildren();
        // hitzone2 holds oppCard plus clones after a hit. Only then is it emptied, and oppCard is
        // put back as the template for the next hit.
        if (hitzone2.transform.childCount > 1)
        {
            hitzone2.transform.DetachChildren();
            oppCard.transform.SetParent(hitzone2.transform);
        }

        // The third out ends the half-inning here, before the next deal, so the new batter belongs
        // to the other side.
        if (outs == 3)
        {
            outs = 0;
            advanceInning();
        }

        originalCard.transform.SetParent(hand.transform);
        if (bat)
        {
            numbers = Shuffle(numbers);
            playerHand = numbers.ToList().GetRange(0, 7).ToArray();
            aiHand = Shuffle(numbers2);
        }
        else
        {
            playerHand = numbers.ToList().GetRange(7, 7).ToArray();
            bat = true;
        }
        
        // Get Player Deck
        playerHand = Shuffle(numbers);
        playerHand = playerHand.ToList().GetRange(0, 7).ToArray();
        GameObject c;
        for (int j = 0; j < 7; j++)
        {
            // The first card reuses originalCard and the next six are clones, so exactly seven
            // cards sit in the hand.
            if (j == 0)
                c = originalCard;
            else
            {
                c = Instantiate(originalCard);
                c.transform.parent = originalCard.transform.parent;
                c.transform.localScale = originalCard.transform.localScale;
            }
            
            c.GetComponent<CardID>().setCardID(playerHand[j]);
            c.GetComponent<Image>().sprite = Sprite.Create(textures[playerHand[j]], new Rect(0, 0, textures[playerHand[j]].width, textures[playerHand[j]].height), new Vector2(0, 0));
            c.GetComponent<SpriteRecolor>().UpdateTexture(pcolor);
        }
        
        // Get AI Hand
        aiHand = Shuffle(numbers2);
        move.GetComponent<Image>().sprite = Sprite.Create(textures[aiHand[0]], new Rect(0, 0, textures[aiHand[0]].width, textures[aiHand[0]].height), new Vector2(0, 0));
        move.GetComponent<CardID>().setCardID(aiHand[0]);
        move.GetComponent<SpriteRecolor>().UpdateTexture(acolor);

        // Update game
        updateScore();
    }

    private void updateScore()
    {
        // Status panel text. The score shows player first and AI second, whichever side is
        // batting.
        status.GetComponent<Text>().text = "Score: " + playerScore + " - " + aiScore + "\nStrikes: " + strikes + "\nOuts: " + outs;
    }

    private void updateStats()
    {
        plStatText.GetComponent<Text>().text = "Player: \n\nStrikeouts: " + playerStats[0] + "\nSingles: " + playerStats[1] + "\nDoubles: " + playerStats[2] + "\nTriples: " + playerStats[3] + "\nHome Runs: " + playerStats[4];
        aiStatText.GetComponent<Text>().text = "AI: \n\nStrikeouts: " + aiStats[0] + "\nSingles: " + aiStats[1] + "\nDoubles: " + aiStats[2] + "\nTriples: " + aiStats[3] + "\nHome Runs: " + aiStats[4];
    }

    // CALLED FROM HOME PLATE - MAIN GAME METHOD
    public void UpdateGame()
    {
        // Acts only once the player has dropped a card on plPanel. Only the first child is played.
        if(plPanel.transform.childCount > 0 )
        {
            panel.SetActive(true);
            button.SetActive(false);
            result.SetActive(true);

            int index1 = plPanel.transform.GetChild(0).GetComponent<CardID>().cardID;
            int num1 = numvals[index1];
            int num2 = numvals[aiHand[0]];

            // Check for interruption
            if(interrupted)
            {
                move.GetComponent<Image>().sprite = Sprite.Create(textures[aiHand[0]], new Rect(0, 0, textures[aiHand[0]].width, textures[aiHand[0]].height), new Vector2(0, 0));
                move.GetComponent<CardID>().setCardID(aiHand[0]);
                move.GetComponent<SpriteRecolor>().UpdateTexture(acolor);

                interrupted = false;
            }

            // A hit happens whenever the two cards' patterns share a 1 in any digit; see isHit.
            hit = isHit(num1, num2);

            game_state = !hit;

            // Remove played cards
            List<int> newHand = new List<int>(playerHand);
            newHand.Remove(index1);
            playerHand = newHand.ToArray();
            // The AI's played card is consumed from the front, so aiHand[0] becomes the next
            // pitch.
            aiHand = aiHand.Skip(1).ToArray();

            if (hit)
            {
                result.GetComponent<Text>().text = "Hit!";
                button2.SetActive(true);
            }
            
            else
            {
                strikes++;
                if (strikes < 3)
                {
                    result.GetComponent<Text>().text = "Strike!";
                    button2.SetActive(true);
                }

                else
                {
                    result.SetActive(false);
                    // On the third strike OnStrikeout shows the result and the next button;
                    // button2 stays hidden.
                    OnStrikeout();
                }
            }
            
        }
    }

    public void newTurn()
    {
        if (hit)
            OnHit();
        else
            OnStrike();
    }

    /// <summary>
    /// Switches from pitching to the hit phase, in which four cards are placed in hitzone1 before
    /// runBases runs.
    /// </summary>
    private void OnHit()
    {
        plPanel.SetActive(false);
        panel.SetActive(false);
        button2.SetActive(false);
        result.SetActive(false);
        hitzone1.SetActive(true);
        hitcontinue.SetActive(true);
    }
    
    public void runBases()
    {
        // build opponent hand
        if(hitzone1.transform.childCount == 4)
        {
            hitcontinue.SetActive(false);
            GameObject card;
            for (int i = 0; i < 4; i++)
            {
                if (i == 0)
                    card = oppCard;
                else
                {
                    card = Instantiate(oppCard);
                    card.transform.parent = oppCard.transform.parent;
                    card.transform.localScale = oppCard.transform.localScale;
                }
                card.GetComponent<Image>().sprite = Sprite.Create(textures[aiHand[i]], new Rect(0, 0, textures[aiHand[i]].width, textures[aiHand[i]].height), new Vector2(0, 0));
                card.GetComponent<CardID>().setCardID(aiHand[i]);
                card.GetComponent<SpriteRecolor>().UpdateTexture(acolor);
            }

            hitzone2.SetActive(true);
            hittext.SetActive(true);

            // count consecutive winning moves
            bool flag = false;
            int count = 0;
            // Counts only the leading run of wins and stops at the first loss. Example: win, win,
            // lose, win gives count 2, a double.
            for (int i = 0; !flag && i < 4; i++)
            {
                int index = hitzone1.transform.GetChild(i).GetComponent<CardID>().cardID;
                int num1 = numvals[index];
                int num2 = numvals[aiHand[i]];

                if (isHit(num1, num2))
                    count++;
                else
                    flag = true;
            }

            // Zero leading wins turns the hit into an out. Runners stay where they are and the
            // batter is not credited.
            if (count == 0)
            {
                outs++;
                hittext.GetComponent<Text>().text = "Out!";
            }
                
            // multiple base moves
            else
                advanceRunners(count);

            updateBaseImage();
            next.SetActive(true);
            // The hit is resolved, so the state returns to pitching for saving and loading.
            game_state = true;
        }
    }

    /// <summary>
    /// Moves runners for a hit of 1 to 4 bases and credits runs through addScore and the hit
    /// through addStat.
    /// </summary>
    private void advanceRunners(int run)
    {
        switch (run)
        {
            case 1:
                // With third base occupied, the batter fills the first empty base and scores a run
                // only when all three are taken. Runners never advance past an empty base.
                if(bases[2].Equals('1'))
                {
                    if (bases[0].Equals('1'))
                    {
                        if (bases[1].Equals('1'))
                            addScore(1);
                        else
                            bases[1] = '1';
                    }
                    else
                        bases[0] = '1';
                }
                else
                {
                    // With third base empty, every runner moves up one. Example: a runner on first
                    // only ("100") becomes first and second ("110").
                    bases[2] = bases[1];
                    bases[1] = bases[0];
                    bases[0] = '1';
                }
                hittext.GetComponent<Text>().text = "Single";
                addStat(1);
                break;

            case 2:
                // Runners on second and third score. Example: runners on first and third score one
                // run, the first-base runner goes to third and the batter to second, giving "011".
                addScore((int)char.GetNumericValue(bases[1]) + (int)char.GetNumericValue(bases[2]));
                if (bases[0].Equals('1'))
                {
                    bases[2] = '1';
                    bases[0] = '0';
                }
                else if(bases[2].Equals('1'))
                    bases[2] = '0';
                bases[1] = '1';
                hittext.GetComponent<Text>().text = "Double";
                addStat(2);
                break;

            case 3:
                // Every runner scores and only the batter remains, on third.
                addScore((int)char.GetNumericValue(bases[1]) + (int)char.GetNumericValue(bases[2]) + (int)char.GetNumericValue(bases[0]));
                bases[0] = '0';
                bases[1] = '0';
                bases[2] = '1';
                hittext.GetComponent<Text>().text = "Triple";
                addStat(3);
                break;

            case 4:
                // All runners plus the batter score, so bases loaded gives four runs.
                addScore((int)char.GetNumericValue(bases[1]) + (int)char.GetNumericValue(bases[2]) + (int)char.GetNumericValue(bases[0]) + 1);
                bases[0] = '0';
                bases[1] = '0';
                bases[2] = '0';
                hittext.GetComponent<Text>().text = "Home Run!";
                addStat(4);
                break;
        }
    }

    private void addStat(int stat)
    {
        // The batting side is credited, with the player batting whenever inn matches startInn.
        if(inn == startInn)
            playerStats[stat]++;
        else
            aiStats[stat]++;
    }
    private void addScore(int runs)
    {
        if (inn == startInn)
            playerScore += runs;
        else
            aiScore += runs;
    }

    private void OnStrike()
    {
        move.GetComponent<Image>().sprite = Sprite.Create(textures[aiHand[0]], new Rect(0, 0, textures[aiHand[0]].width, textures[aiHand[0]].height), new Vector2(0, 0));
        move.GetComponent<CardID>().setCardID(aiHand[0]);
        move.GetComponent<SpriteRecolor>().UpdateTexture(acolor);

        panel.SetActive(false);
        result.SetActive(false);
        plPanel.transform.DetachChildren();
        button2.SetActive(false);
        button.SetActive(true);
        updateScore();
    }

    private void OnStrikeout()
    {
        hittext.SetActive(true);
        hittext.GetComponent<Text>().text = "Strikeout!";
        // The strikeout is credited to the pitching side, which is the opposite of the side that
        // addStat would pick.
        if(inn != startInn)
            playerStats[0]++;
        else
            aiStats[0]++;

        strikes = 0;
        outs++;
        next.SetActive(true);
    }

    /// <summary>
    /// Ends a half-inning: clears the bases, records that half's runs in the line score and flips
    /// inn. Only the end of a bottom half increments inning.
    /// </summary>
    public void advanceInning() {
        innPanel.SetActive(true);
        bases[0] = '0';
        bases[1] = '0';
        bases[2] = '0';
        updateBaseImage();
        
        if(inn)
        {
            // The top half belongs to the side batting first, so its runs go to that side's
            // per-inning slot.
            if (startInn)
            {
                pScores[(inning - 1) % 9] = playerScore - currPScore;
                currPScore = playerScore;
            }
            else
            {
                aiScores[(inning - 1) % 9] = aiScore - currAiScore;
                currAiScore = aiScore;
            }

            inn = false;
        }
        else
        {
            // The bottom half belongs to the side batting second. Its runs fill the same inning
            // slot before inning advances.
            if(startInn)
            {
                aiScores[(inning - 1) % 9] = aiScore - currAiScore;
                currAiScore = aiScore;
            }
            else
            {
                pScores[(inning - 1) % 9] = playerScore - currPScore;
                currPScore = playerScore;
            }

            ++inning;
            inn = true;
        }

        Debug.Log("PSCORES " + pScores[0]);
        Debug.Log("AISCORES " + aiScores[0]);
        Debug.Log("CURRPSCORE " + currPScore);
        Debug.Log("CURRAISCORE " + currAiScore);

        updateInnText();
        updateInnMarker();
        updateInnScores();
        updateStats();
        
        // inning exceeds max_innings only after a bottom half ends. A tie keeps the game going
        // into extra innings.
        if(inning > max_innings && playerScore != aiScore)
        {
            innButton.transform.GetChild(0).GetComponent<Text>().text = "Exit";
        }
    }

    private void updateInnText()
    {
        StringBuilder newText = new StringBuilder();
        // Matches the end condition in advanceInning and closeInnPanel, so the winner text shows
        // exactly when the game is over. Example: inning 4 in the bottom half gives "Bottom of the
        // 4th".
        if (inning <= max_innings || playerScore == aiScore)
        {
            if (inn)
                newText.Append("Top of the ");
            else
                newText.Append("Bottom of the ");

            switch (inning)
            {
                case 1:
                    newText.Append("1st");
                    break;
                case 2:
                    newText.Append("2nd");
                    break;
                case 3:
                    newText.Append("3rd");
                    break;
                default:
                    newText.Append(inning + "th");
                    break;
            }
        }
        else
        {
            if (playerScore > aiScore)
                newText.Append("Player Wins!");
            else
                newText.Append("Computer Wins!");
        }

        innText.GetComponent<Text>().text = newText.ToString();
    }

    private void updateInnMarker()
    {
        StringBuilder newText = new StringBuilder();

        // A caret marks the top half and a v the bottom half, followed by the same ordinal as
        // updateInnText.
        if (inn)
            newText.Append("^");
        else
            newText.Append("v");

        switch (inning)
        {
            case 1:
                newText.Append("1st");
                break;
            case 2:
                newText.Append("2nd");
                break;
            case 3:
                newText.Append("3rd");
                break;
            default:
                newText.Append(inning + "th");
                break;
        }
        
        innMarker.GetComponent<Text>().text = newText.ToString();
    }

    /// <summary>
    /// Runs after advanceInning has flipped inn and possibly incremented inning, so inn == true
    /// means a bottom half just ended.
    /// </summary>
    private void updateInnScores()
    {
        int num;
        if (inn)
        {
            if (startInn)
            {
                num = aiStats[1] + aiStats[2] + aiStats[3] + aiStats[4];
                ainScores[9].GetComponent<Text>().text = aiScore + "";
                // inning has already advanced, so the finished inning's slot is inning - 2.
                // Example: after the bottom of the 3rd, inning is 4 and slot 2 is written.
                ainScores[(inning - 2) % 9].GetComponent<Text>().text = aiScores[(inning - 2) % 9] + "";
            }
            else
            {
                num = playerStats[1] + playerStats[2] + playerStats[3] + playerStats[4];
                ainScores[9].GetComponent<Text>().text = playerScore + "";
                ainScores[(inning - 2) % 9].GetComponent<Text>().text = pScores[(inning - 2) % 9] + "";
            }

            // Hits are singles through home runs, stat slots 1 to 4, of the side whose row is
            // updated.
            ainScores[10].GetComponent<Text>().text = num + "";
        }
        else
        {
            if (startInn)
            {
                num = playerStats[1] + playerStats[2] + playerStats[3] + playerStats[4];
                piScores[9].GetComponent<Text>().text = playerScore + "";
                // A top half just ended and inning is unchanged, so its slot is inning - 1.
                piScores[(inning - 1) % 9].GetComponent<Text>().text = pScores[(inning - 1) % 9] + "";
            }
            else
            {
                num = aiStats[1] + aiStats[2] + aiStats[3] + aiStats[4];
                piScores[9].GetComponent<Text>().text = aiScore + "";
                piScores[(inning - 1) % 9].GetComponent<Text>().text = aiScores[(inning - 1) % 9] + "";
            }

            piScores[10].GetComponent<Text>().text = num + "";
        }
    }

	public void closeInnPanel ()
    {
        // Uses the same game-over test as updateInnText. After the final half the button returns
        // to scene 0 instead of closing.
        if (inning <= max_innings || playerScore == aiScore)
            innPanel.SetActive(false);
        else
            SceneManager.LoadScene(0);
	}
    public void closeSetupPanel()
    {
        setupPanel.SetActive(false);
        field.SetActive(true);

        string file;
        FileStream fileStream;

        BinaryFormatter bf = new BinaryFormatter();

        // CUSTOM DECK TIME
        int choice = PlayerPrefs.GetInt("StandardP", 0);
        // A custom deck file is read only when a name was chosen and the StandardP flag is not 1.
        // Otherwise numbers keeps its current cards.
        if (pDeckSelected != null && choice != 1)
        {
            file = Application.persistentDataPath + "/" + pDeckSelected + ".dat";
            if (File.Exists(file))
            {
                fileStream = File.OpenRead(file);

                DeckData data = (DeckData)bf.Deserialize(fileStream);
                // Exactly 14 cards are copied, matching the deck size the deal logic expects.
                for (int i = 0; i < 14; i++)
                    numbers[i] = data.deckcards[i];
                
                fileStream.Close();
            }
        }

        choice = PlayerPrefs.GetInt("StandardA", 0);
        if (aDeckSelected != null && choice != 1)
        {
            file = Application.persistentDataPath + "/" + aDeckSelected + ".dat";
            if (File.Exists(file))
            {
                fileStream = File.OpenRead(file);

                DeckData data = (DeckData)bf.Deserialize(fileStream);
                for (int i = 0; i < 14; i++)
                    numbers2[i] = data.deckcards[i];
                
                fileStream.Close();
            }
        }
        
        // start game
        newBatter();
        piScores[10].GetComponent<Text>().text = "0";
        piScores[9].GetComponent<Text>().text = "0";
        ainScores[10].GetComponent<Text>().text = "0";
        ainScores[9].GetComponent<Text>().text = "0";
        for(int i = 0; i < 5; i++)
        {
            playerStats[i] = 0;
            aiStats[i] = 0;
        }

        // When the AI bats first, the rows follow batting order, so the labels swap.
        if(!startInn)
        {
            name1.GetComponent<Text>().text = "AI";
            name2.GetComponent<Text>().text = "Player";
        }
    }

    public void openMenuPanel()
    {
        menuPanel.SetActive(true);
    }

    public void closeMenuPanel(bool choice)
    {
        if(choice)
        {
            // Saving happens only once setup is closed, meaning a game has started.
            if(!setupPanel.activeSelf)
                saveTheGame();
            SceneManager.LoadScene(0);
        }
        else
        {
            menuPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Builds a bitmask with first = 1, second = 2 and third = 4. Example: runners on first and
    /// third give 1 + 4 = 5, so baseImages[5] is shown.
    /// </summary>
    private void updateBaseImage()
    {
        int first = (int)char.GetNumericValue(bases[0]);
        int second = 2 * (int)char.GetNumericValue(bases[1]);
        int third = 4 * (int)char.GetNumericValue(bases[2]);

        field.GetComponent<Image>().sprite = baseImages[first + second + third];
    }

    private bool isHit(int num1, int num2)
    {
        Debug.Log("A " + num1);
        Debug.Log("B " + num2);
        // Every numvals entry uses only the digits 0 and 1, so adding two entries never carries. A
        // 2 appears exactly where both patterns have a 1. Example: 100100100 + 111000000 =
        // 211100100 is a hit, while 10000 + 111 = 10111 is not.
        return (num1 + num2).ToString().Contains("2");
    }

    public void setPlayerColor(int color)
    {
        // Swaps the highlighted sprite from the previous button to the chosen one. prev_color
        // starts at 0, so the first call unhighlights button 0.
        pColorButtons[prev_color].GetComponent<Image>().sprite = Sprite.Create(buttonUnselect, new Rect(0, 0, buttonUnselect.width, buttonUnselect.height), new Vector2(0, 0));
        
        prev_color = color;
        pColorButtons[prev_color].GetComponent<Image>().sprite = Sprite.Create(buttonSelect, new Rect(0, 0, buttonSelect.width, buttonSelect.height), new Vector2(0, 0));
        pcolor = color;
        PlayerPrefs.SetInt("Player Color", pcolor);
    }

    public void setAIColor(int color)
    {
        aColorButtons[prev_acolor].GetComponent<Image>().sprite = Sprite.Create(buttonUnselect, new Rect(0, 0, buttonUnselect.width, buttonUnselect.height), new Vector2(0, 0));

        prev_acolor = color;
        aColorButtons[prev_acolor].GetComponent<Image>().sprite = Sprite.Create(buttonSelect, new Rect(0, 0, buttonSelect.width, buttonSelect.height), new Vector2(0, 0));
        acolor = color;
        PlayerPrefs.SetInt("AI Color", acolor);
    }

    public void populateDeckLists()
    {
        string file = Application.persistentDataPath + "/meta.dat";
        List<string> newList = new List<string>();
        // Option 0 is always the standard deck, so dropdown option i > 0 maps to data.list_valid[i
        // - 1] in setPDeck and setADeck.
        newList.Add("Standard Deck");
        
        string pPref = PlayerPrefs.GetString("PDeck", string.Empty);
        string aPref = PlayerPrefs.GetString("ADeck", string.Empty);
        aiList.ClearOptions();
        pList.ClearOptions();

        FileStream fileStream;
        if(File.Exists(file))
        {
            fileStream = File.OpenRead(file);
        }
        else
        {
            // Without meta.dat only the standard option exists, and data stays unset.
            aiList.AddOptions(newList);
            pList.AddOptions(newList);
            return;
        }
        
        BinaryFormatter bf = new BinaryFormatter();

        data = (MetaData)bf.Deserialize(fileStream);
        fileStream.Close();

        for (int i = 0; i < data.numValidDecks; i++)
            newList.Add(data.list_valid[i]);

        aiList.AddOptions(newList);
        pList.AddOptions(newList);

        // The saved preference is restored only if that deck name is still listed and the standard
        // flag is not set.
        int opt = newList.IndexOf(pPref);
        int choice = PlayerPrefs.GetInt("StandardP", 0);
        if (pPref.Length > 0 && opt > -1 & choice != 1)
            pList.value = opt;
        
        opt = newList.IndexOf(aPref);
        choice = PlayerPrefs.GetInt("StandardA", 0);
        if (aPref.Length > 0 && opt > -1 & choice != 1)
            aiList.value = opt;
    }

    public void setPDeck(int selection)
    {
        if(selection > 0)
        {
            // Shifts by one because option 0 is the standard deck. It also clears the standard
            // flag, so closeSetupPanel loads this deck.
            pDeckSelected = data.list_valid[selection - 1];
            PlayerPrefs.SetString("PDeck", pDeckSelected);
            PlayerPrefs.SetInt("StandardP", 0);
        }
        else
        {
            // Choosing the standard deck sets the flag, so closeSetupPanel skips the custom file
            // and keeps numbers.
            PlayerPrefs.SetInt("StandardP", 1);
        }
    }

    public void setADeck(int selection)
    {
        if (selection > 0)
        {
            aDeckSelected = data.list_valid[selection - 1];
            PlayerPrefs.SetString("ADeck", aDeckSelected);
            PlayerPrefs.SetInt("StandardA", 0);
        }
        else
        {
            PlayerPrefs.SetInt("StandardA", 1);
        }
    }

    public void setFirstPlayer(int selection)
    {
        if (selection == 0)
            startInn = true;
        else if (selection == 1)
            startInn = false;
        else
        {
            // Rounding a float in 0 to 1 gives 0 or 1, picking the first batter at random. Only
            // the selection index is saved, so the draw happens again on each call.
            int i = (int)Mathf.Round(UnityEngine.Random.Range(0.0f, 1.0f));
            if (i == 0)
                startInn = true;
            else
                startInn = false;
        }

        PlayerPrefs.SetInt("First", selection);
    }

    public void setInnings(int selection)
    {
        // Dropdown index 0 means one inning. The index, not the count, is stored.
        max_innings = selection + 1;
        PlayerPrefs.SetInt("Innings", selection);
    }

    private void saveTheGame()
    {
        string file = Application.persistentDataPath + "/savegame.dat";
        FileStream fileStream;
        if (File.Exists(file))
        {
            fileStream = File.OpenWrite(file);
        }
        else
        {
            fileStream = File.Create(file);
        }
        
        // The decks, both hands, the line score and the phase flags are all written, so the game
        // can resume mid-at-bat or mid-hit.
        saveGame save = new saveGame (inn, startInn, inning, max_innings, playerScore, bases, aiScore, currPScore, currAiScore, playerStats, aiStats, pScores, aiScores, strikes, outs, 
        numbers, playerHand, numbers2, aiHand, pcolor, acolor, game_state, bat);
        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(fileStream, save);
        fileStream.Close();
    }

    private void loadTheGame()
    {
        string file = Application.persistentDataPath + "/savegame.dat";
        FileStream fileStream;
        if (File.Exists(file))
        {
            fileStream = File.OpenRead(file);
        }
        else
        {
            // With no save file nothing is restored and the scene stays in its default state.
            return;
        }

        BinaryFormatter bf = new BinaryFormatter();
        saveGame save;
        try
        {
            save = (saveGame) bf.Deserialize(fileStream);
        }
        finally
        {
            fileStream.Close();
        }

        // The saved inning flag restores inn (top or bottom half), while num_inning holds the
        // inning count.
        inn = save.inning;
        startInn = save.startInning;

        inning = save.num_inning;
        max_innings = save.num_max_innings;
        playerScore = save.p1Score;

        bases[0] = save.baseState[0];
        bases[1] = save.baseState[1];
        bases[2] = save.baseState[2];
        
        aiScore = save.p2Score;
        currAiScore = save.currP2Score;
        currPScore = save.currP1Score;

        strikes = save.stk;
        outs = save.ots;

        pcolor = save.p1color;
        acolor = save.p2color;
        
        game_state = save.gameState;
        bat = save.batter;

        for(int i = 0; i < 5; i++)
        {
            playerStats[i] = save.p1Stats[i];
            aiStats[i] = save.p2Stats[i];
        }

        for(int i = 0; i < 9; i++)
        {
            pScores[i] = save.p1Scores[i];
            aiScores[i] = save.p2Scores[i];
        }

        for (int i = 0; i < 14; i++)
        {
            numbers[i] = save.p1Deck[i];
            numbers2[i] = save.p2Deck[i];
        }

        playerHand = new int[save.p1Hand.Length];
        aiHand = new int[save.p2Hand.Length];
        
        for(int i = 0; i < save.p1Hand.Length; i++)
        {
            playerHand[i] = save.p1Hand[i];
        }

        for(int i = 0; i < save.p2Hand.Length; i++)
        {
            aiHand[i] = save.p2Hand[i];
        }

        setupPanel.SetActive(false);
        field.SetActive(true);
        hand.SetActive(true);

        GameObject card;
        // Rebuilds the player's remaining hand from the saved IDs, the same way newBatter builds
        // it.
        for (int i = 0; i < playerHand.Length; i++)
        {
            if (i == 0)
                card = originalCard;
            else
            {
                card = Instantiate(originalCard);
                card.transform.parent = originalCard.transform.parent;
                card.transform.localScale = originalCard.transform.localScale;
            }

            card.GetComponent<CardID>().setCardID(playerHand[i]);
            card.GetComponent<Image>().sprite = Sprite.Create(textures[playerHand[i]], new Rect(0, 0, textures[playerHand[i]].width, textures[playerHand[i]].height), new Vector2(0, 0));
            card.GetComponent<SpriteRecolor>().UpdateTexture(pcolor);
        }

        // game_state false means a hit was pending, so the hit-placement area is reopened instead
        // of the pitching panel.
        if (game_state)
        {
            plPanel.SetActive(true);
            button.SetActive(true);
        }
        else
        {
            hitzone1.SetActive(true);
            hitcontinue.SetActive(true);
            plPanel.SetActive(false);
            button.SetActive(false);
        }

        interrupted = true; // flag

        updateInnText();
        updateInnMarker();
        updateStats();
        updateScore();
        updateBaseImage();

        // Redraws every completed inning in the line score. Rows swap when the AI batted first,
        // matching the row layout updateInnScores uses.
        for(int i = 0; i < inning - 1; i++)
        {
            if (startInn)
            {
                ainScores[i % 9].GetComponent<Text>().text = aiScores[i % 9] + "";
                piScores[i % 9].GetComponent<Text>().text = pScores[i % 9] + "";
            }
                
            else
            {
                ainScores[i % 9].GetComponent<Text>().text = pScores[i % 9] + "";
                piScores[i % 9].GetComponent<Text>().text = aiScores[i % 9] + "";
            }    
        }

        // In a bottom half, the current inning's top-half runs are already recorded and are shown
        // too.
        if(!inn)
        {
            if (startInn)
                piScores[(inning - 1) % 9].GetComponent<Text>().text = pScores[(inning - 1) % 9] + "";
            else
                piScores[(inning - 1) % 9].GetComponent<Text>().text = aiScores[(inning - 1) % 9] + "";
        }
        
        // Totals and hit counts go into slots 9 and 10 of each row, with the side batting first
        // always in piScores.
        if(startInn)
        {
            int n = aiStats[1] + aiStats[2] + aiStats[3] + aiStats[4];
            ainScores[10].GetComponent<Text>().text = n + "";

            ainScores[9].GetComponent<Text>().text = aiScore + "";

            n = playerStats[1] + playerStats[2] + playerStats[3] + playerStats[4];
            piScores[10].GetComponent<Text>().text = n + "";

            piScores[9].GetComponent<Text>().text = playerScore + "";
        }
        else
        {
            int n = playerStats[1] + playerStats[2] + playerStats[3] + playerStats[4];
            ainScores[10].GetComponent<Text>().text = n + "";

            ainScores[9].GetComponent<Text>().text = playerScore + "";

            n = aiStats[1] + aiStats[2] + aiStats[3] + aiStats[4];
            piScores[10].GetComponent<Text>().text = n + "";

            piScores[9].GetComponent<Text>().text = aiScore + "";
        }

        if(!startInn)
        {
            name1.GetComponent<Text>().text = "AI";
            name2.GetComponent<Text>().text = "Player";
        }

        // At the start of a pitching phase with a partly used hand and no strikes, a new batter is
        // dealt.
        if (strikes == 0 && playerHand.Length < 7 && game_state == true)
            newBatter();
    }
}
