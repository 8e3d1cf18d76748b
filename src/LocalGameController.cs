/*
 * Runs a two-player card game scored like baseball inside a Unity scene. Setup dropdowns and
 * PlayerPrefs choose decks, colours, innings and who bats first, and closeSetupPanel then loads
 * the decks and calls newBatter to deal seven-card hands. Each at-bat follows a fixed button
 * order: nextPlayer takes one card from each side, UpdateGame judges hit or strike with isHit, and
 * newTurn sends play to OnHit or OnStrike. After a hit, nextPlayerHit takes four cards per side
 * and runBases counts matching pairs into bases advanced. Fields such as inn, startInn, player,
 * bases and game_state carry state between these calls, and game_state numbers the steps 0 to 5 so
 * saveTheGame and loadTheGame can resume in the middle of an at-bat.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

/* Primary controller for the game Candyball. Handles logic 
 * for gameplay, displaying things, and saving/loading
 */

public class LocalGameController : MonoBehaviour {

	//UI/visual/sound elements
	[SerializeField] GameObject originalCard, panel, plPanel, hand, button, button2, field, next, result, hittext, status;
	/// <summary>
	/// hitzone1 receives the four cards chosen after a hit, and hitzone2 holds the first side's
	/// four once they have been moved out of hitzone1.
	/// </summary>
	[SerializeField] GameObject hitzone1, hitzone2, hitcontinue;
    /// <summary>
    /// Indexed by updateBaseImage with a value from 0 to 7, so eight sprites are needed, one per
    /// combination of occupied bases.
    /// </summary>
    [SerializeField] Sprite[] baseImages;
	/// <summary>
	/// Indexed directly by card id, so every id that can appear in a deck or hand must have a
	/// texture at that index.
	/// </summary>
	[SerializeField] Texture2D[] textures; 
	[SerializeField] GameObject innPanel, innButton, innText, innMarker;
	/// <summary>
	/// Scoreboard rows: indices 0 to 8 hold per-inning runs, 9 the total and 10 the hit count.
	/// piScores is the row of the side that bats in the top half and ainScores the row of the side
	/// that bats in the bottom half.
	/// </summary>
	[SerializeField] GameObject[] piScores, ainScores;
	[SerializeField] GameObject plStatText, aiStatText;
	[SerializeField] Texture2D buttonSelect, buttonUnselect;
	[SerializeField] GameObject[] pColorButtons, aColorButtons;

	[SerializeField] GameObject setupPanel, showButton;
	/// <summary>
	/// The deck dropdowns list "Standard Deck" at index 0, followed by the saved decks in the order
	/// of data.list_valid.
	/// </summary>
	[SerializeField] Dropdown aiList, pList, innDropdown, firstDropdown;
	[SerializeField] GameObject menuPanel;
	[SerializeField] InputField P1NameField, P2NameField;
    
    [SerializeField] GameObject innName1, innName2;

	//Gameplay logic

	//Card Picking or Hit Result Selection
	bool player;

	//Determines whether to display hit/strike
	bool hit;

	//Score, counters and inning state
	bool bat = true, inn = true;
	/// <summary>
	/// The curr* fields hold each side's total at the end of its last half-inning, so advanceInning
	/// can store that half's runs as a difference.
	/// </summary>
	int playerScore = 0, aiScore, currAiScore, currPScore, strikes, outs,  inning = 1, max_innings = 9;
    
	//Base numbers used for outcome/hand, base runners/state
	int[] playerHand, aiHand; 
    /// <summary>
    /// Each 14-card deck is shuffled once per pair of batters: the first batter gets entries 0 to 6
    /// and the next batter gets entries 7 to 13 of the same order. closeSetupPanel and loadTheGame
    /// overwrite these entries in place.
    /// </summary>
    private int[] numbers =  {4,4,30,30,29,29,28,28,27,27,25,25,26,26}; 
    private int[] numbers2 = {4,4,30,30,29,29,28,28,27,27,25,25,26,26};
	/// <summary>
	/// Index 0 is first base, 1 second and 2 third; '1' marks a runner. This follows from a triple
	/// clearing all bases and setting only index 2.
	/// </summary>
	char[] bases = {'0','0','0'};

	//Player and ai stats
	int[] playerStats = new int[5], aiStats = new int[5], pScores = new int[9], aiScores = new int[9];

	//Card value for both players
	int plMove, oppMv;

    //For player control of startInnig batter that inn
	int prev_color = 0;
	/// <summary>
	/// prev_color and prev_acolor remember which colour button is highlighted, so the set*Color
	/// methods can unhighlight it before selecting the new one.
	/// </summary>
	int prev_acolor = 0;
	int pcolor, acolor;
    /// <summary>
    /// When inn equals startInn, the hands and stats named "player" are the active batting side.
    /// setFirstPlayer and the "First" preference flip this for the whole game.
    /// </summary>
    bool startInn = true;

    //Deck data save info
	MetaData data;

    //Current Decks
	string pDeckSelected;
	string aDeckSelected;

    //Should correspond to 3 hitting and then display phase
	int game_state;
    /// <summary>
    /// Set by loadTheGame at steps 1 and 4, where the first side's card or cards were chosen but
    /// are no longer on screen. UpdateGame and runBases use it to rebuild them once and then clear
    /// it.
    /// </summary>
    bool interrupted;

	void Start () {
        // The "Load" preference is reset before loading, so that a later scene start begins a
        // fresh setup unless something sets it again.
        if(PlayerPrefs.GetInt("Load",0) == 1)
        {
            PlayerPrefs.SetInt("Load",0);
            loadTheGame();
        }
        else
        {
		    pcolor = PlayerPrefs.GetInt("Player Color", 1);
		    acolor = PlayerPrefs.GetInt("AI Color", 1);
		    
            // The dropdown value is zero-based, so the default of 8 gives max_innings of 9.
            // setInnings uses the same +1 mapping.
            innDropdown.value = PlayerPrefs.GetInt("Innings",8);
			max_innings = innDropdown.value + 1;
		    
            firstDropdown.value = PlayerPrefs.GetInt("First",0);
            // Only a stored value of 1 makes the second player lead off here. Any other value
            // leaves startInn at its default of true.
            int pref = PlayerPrefs.GetInt("First", 0);
            if (pref == 1) {
				startInn = false;
			}

			p1Name = PlayerPrefs.GetString("P1Name", "Player 1");
			p2Name = PlayerPrefs.GetString("P2Name", "Player 2");
			P1NameField.text = p1Name;
			P2NameField.text = p2Name;
			
			// Setup only runs on a fresh game. A loaded game skips the dropdowns and goes straight
			// to the field.
			populateDeckLists ();
        }
	}

    /// <summary>
    /// Fisher-Yates shuffle on a copy, so the array passed in is left unchanged. The integer
    /// Random.Range excludes its upper bound, so r lies between i and Length-1, and each position
    /// swaps with itself or a later one.
    /// </summary>
    int[] Shuffle(int[] nums)
    {
        int[] newArray = nums.Clone() as int[];
        for (int i = 0; i < newArray.Length; i++)
        {
            int tmp = newArray[i];
            int r = UnityEngine.Random.Range(i, newArray.Length);
            newArray[i] = newArray[r];
            newArray[r] = tmp;
        }
        return newArray;
    }

	//Initialize hand and settings for a new batter
	public void newBatter() {
		// Resets the per-batter state: game_state 0 means the first side has not yet picked a
		// card.
		strikes = 0;
		game_state = 0;
        
		hitzone1.SetActive(false);
		hitcontinue.SetActive(false);
		hitzone2.SetActive(false);
		hittext.SetActive(false);
		next.SetActive (false);
		plPanel.SetActive (true);
		panel.SetActive (false);
		button.SetActive (true);
		hand.SetActive (false);
        
        showButton.SetActive(true);
        
		result.SetActive (false);
		// DetachChildren removes the old cards from their containers, so the childCount checks in
		// nextPlayer, nextPlayerHit and runBases start again from zero.
		hand.transform.DetachChildren ();
		plPanel.transform.DetachChildren ();
		hitzone1.transform.DetachChildren ();
		panel.transform.DetachChildren ();
		hitzone2.transform.DetachChildren ();

		// The inning is advanced before dealing, so the inn flip done by advanceInning already
		// decides which hand is shown first below.
		if (outs == 3) {
			outs = 0;
			advanceInning ();
		}

		// originalCard is both the template and the first card of each new hand, so it is
		// reparented back into the hand before the clones are made.
		originalCard.transform.SetParent(hand.transform);

		// bat alternates on each call. With bat true both decks are reshuffled and cards 0 to 6
		// are dealt; the next call deals cards 7 to 13 of that same shuffle without reshuffling.
		if (bat) {
            numbers = Shuffle(numbers);
			playerHand = new List<int>(numbers).GetRange(0,7).ToArray();
			Debug.Log("END" + playerHand[6]);

            numbers2 = Shuffle(numbers2);
			aiHand = new List<int>(numbers2).GetRange (0, 7).ToArray ();
            bat = false;
		} else {

			playerHand = new List<int>(numbers).GetRange (7, 7).ToArray ();
			Debug.Log("BEGIN" + playerHand[0]);
			
            aiHand = new List<int>(numbers2).GetRange (7, 7).ToArray ();
			bat = true;
		}
		GameObject t; 

        //Display pov's hand on bottom, otherwise display reversed
		if (inn == startInn) {
			for (int i = 0; i < 7; i++) {
				if (i == 0) {
					t = originalCard;
				} else {
					t = Instantiate (originalCard);
					t.transform.parent = originalCard.transform.parent;
					t.transform.localScale = originalCard.transform.localScale;
				}
				t.GetComponent<CardID>().setCardID(playerHand[i]);
				t.GetComponent<Image>().sprite = Sprite.Create (textures [playerHand [i]], new Rect (0, 0, textures [playerHand [i]].width, textures [playerHand [i]].height), new Vector2 (0, 0));
				t.GetComponent<SpriteRecolor> ().UpdateTexture (pcolor);
			}
		} else {
			for (int i = 0; i < 7; i++) {
				if (i == 0) {
					t = originalCard;
				} else {
					t = Instantiate (originalCard);
					t.transform.parent = originalCard.transform.parent;
					t.transform.localScale = originalCard.transform.localScale;
				}
				t.GetComponent<CardID>().setCardID(aiHand[i]);
				t.GetComponent<Image> ().sprite = Sprite.Create (textures [aiHand [i]], new Rect (0, 0, textures [aiHand [i]].width, textures [aiHand [i]].height), new Vector2 (0, 0));
				t.GetComponent<SpriteRecolor> ().UpdateTexture (acolor);
			}
		}
		updateScore ();
	}

	/// <summary>
	/// This is pressed twice per pitch and does nothing until a card has been dropped into plPanel.
	/// The first press (player false) records the card and shows the other hand. The second press
	/// (player true) hands over to UpdateGame.
	/// </summary>
	public void nextPlayer() {
        //Store card ids, func is looped by buttons so need to verify
		if (plPanel.transform.childCount > 0) {

			if (player) {
				player = false;
				hand.SetActive (false);
				UpdateGame ();
			} else {
                
                //Display 
				if (startInn == inn) {
					displayHand (1);
				} else {
					displayHand (0);
				}

				//Store info and load opponent
				plMove = plPanel.transform.GetChild (0).GetComponent<CardID> ().cardID;
				plPanel.transform.GetChild (0).transform.SetParent (panel.transform, false);
				game_state ++;
				hand.SetActive (false);
                // The hand is hidden behind showButton, so the second side only sees its cards
                // after showHand is pressed.
                showButton.SetActive(true);
				player = true;
			}
		}
	}

	//ply: 0 displays player's deck, 1 displays ai's
    //restores deck from cards that were removed
	//recolors according to player preference 
	void displayHand(int ply) {

		GameObject t;
		int j = hand.transform.childCount;
		if (ply == 0) {
			for (int i = 0; i < j; i++) {
				hand.transform.GetChild (i).GetComponent<CardID>().setCardID(playerHand[i]);
				hand.transform.GetChild (i).GetComponent<Image> ().sprite = Sprite.Create (textures [playerHand [i]], new Rect (0, 0, textures [playerHand [i]].width, textures [playerHand [i]].height), new Vector2 (0, 0));
				hand.transform.GetChild (i).GetComponent<SpriteRecolor> ().UpdateTexture (pcolor);
			}

			if (j < playerHand.Length) {
				for (int i = j; i < playerHand.Length; i++) {
					t = Instantiate (originalCard);
					t.GetComponent<CardID>().setCardID(playerHand[i]);
					t.GetComponent<Image> ().sprite = Sprite.Create (textures [playerHand [i]], new Rect (0, 0, textures [playerHand [i]].width, textures [playerHand [i]].height), new Vector2 (0, 0));
					t.GetComponent<SpriteRecolor> ().UpdateTexture (pcolor);
					t.transform.localScale = originalCard.transform.localScale;
					t.transform.SetParent (hand.transform, false);
				}
			}
		} else {

			for (int i = 0; i < hand.transform.childCount; i++) {
				hand.transform.GetChild (i).GetComponent<CardID>().setCardID(aiHand[i]);
				hand.transform.GetChild (i).GetComponent<Image> ().sprite = Sprite.Create (textures [aiHand [i]], new Rect (0, 0, textures [aiHand [i]].width, textures [aiHand [i]].height), new Vector2 (0, 0));
				hand.transform.GetChild (i).GetComponent<SpriteRecolor> ().UpdateTexture (acolor);
			}
            
			if (j < aiHand.Length) {
				for (int i = j; i < playerHand.Length; i++) {
					t = Instantiate (originalCard);
					t.GetComponent<CardID>().setCardID(aiHand[i]);
					t.GetComponent<Image> ().sprite = Sprite.Create (textures [aiHand [i]], new Rect (0, 0, textures [aiHand [i]].width, textures [aiHand [i]].height), new Vector2 (0, 0));
					t.GetComponent<SpriteRecolor> ().UpdateTexture (acolor);
					t.transform.localScale = originalCard.transform.localScale;
					t.transform.SetParent (hand.transform, false);
				}
			}
		}
	}

	void updateScore () {
	 	// Strikes and outs are shown for the current batter and half-inning, while the score is
	 	// the running total of each side.
	 	status.GetComponent<Text> ().text = "Score: " + playerScore + " - " + aiScore + "\nStrikes: " + strikes + "\nOuts: " + outs;
	}

	//displays run scored by each player, along with recorded stats
	void updateStats() {	
		plStatText.GetComponent<Text> ().text = p1Name + ": \n\nStrikeouts: " + playerStats [0] + "\nSingles: " + playerStats [1] + "\nDoubles: " + playerStats [2] + "\nTriples: " + playerStats [3] + "\nHome Runs: " + playerStats [4];
		aiStatText.GetComponent<Text> ().text = p2Name + ": \n\nStrikeouts: " + aiStats [0] + "\nSingles: " + aiStats [1] + "\nDoubles: " + aiStats [2] + "\nTriples: " + aiStats [3] + "\nHome Runs: " + aiStats [4];
	}

	/// <summary>
	/// UpdateGame needs plMove to be set by the first press of nextPlayer and the second side's
	/// card to be sitting in plPanel. It advances game_state from 1 to 2.
	/// </summary>
	public void UpdateGame() {

		//check to make sure player card is in play before updating
		if (plPanel.transform.childCount > 0) {
			
			game_state ++;
			panel.SetActive (true);
			button.SetActive (false);
			result.SetActive (true);

			//load ai move, loads copy of original hand card
			GameObject copy;
            // numvals maps a card id to its value for isHit. Card ids are used as indices into
            // both numvals and textures.
            int plValue = numvals[plMove];
			oppMv = plPanel.transform.GetChild (0).GetComponent<CardID> ().cardID;
			int oppValue = numvals[oppMv];

			//Display the user's pitch when resuming a game at the hit stage
			if (this.interrupted) {
				copy = Instantiate (hand.transform.GetChild (0).gameObject);
				copy.GetComponent<Image>().sprite = Sprite.Create (textures [plMove], new Rect (0, 0, textures [plMove].width, textures [plMove].height), new Vector2 (0, 0));
				copy.GetComponent<CardID>().setCardID(plMove);
				copy.transform.SetParent (panel.transform);
				copy.transform.localScale = originalCard.transform.localScale;
				if (inn == startInn) {
					copy.GetComponent<SpriteRecolor> ().UpdateTexture (pcolor);
				} else {
					copy.GetComponent<SpriteRecolor> ().UpdateTexture (acolor);
				}
				interrupted = false;
			}

			Debug.Log("Swing " + oppMv);
			
            // The hit test is symmetric: isHit adds the two values, so the order of the arguments
            // does not matter.
            hit = isHit(plValue,oppValue);

            //remove both played cards from the hands and store remaining data
            List<int> nums = new List<int>(playerHand);          
			// The first picker's hand depends on inn == startInn. List.Remove drops only the first
			// matching id, so a hand holding two copies of the same card keeps the other copy.
			if (inn == startInn) {
				nums.Remove (plMove);
				playerHand = nums.ToArray ();
				nums = new List<int>(aiHand);
				nums.Remove (oppMv);
			} else {
				nums.Remove (oppMv);
				playerHand = nums.ToArray ();
				nums = new List<int>(aiHand);
				nums.Remove (plMove);
			}
			aiHand = nums.ToArray ();

			//output hit and display continue option
			if (hit) {
				result.GetComponent<Text> ().text = "Hit!";
				button2.SetActive (true);
			} else {
				// The third strike skips the "Strike!" result and goes straight to OnStrikeout,
				// which reveals next and does not reveal button2.
				strikes ++;

				if (strikes < 3) {
					result.GetComponent<Text> ().text = "Strike!";
					button2.SetActive (true);
				} else {
					result.SetActive(false);
					OnStrikeout ();
				}
			}
		}
	}

	//clear board for new pitch
	public void newTurn() {
		panel.transform.DetachChildren ();

		if (hit) {
			game_state ++;
            showButton.SetActive(true);
			OnHit ();
		} else {
			game_state = 0;
			OnStrike ();
		}
		//Result of a single pair of cards being played
	}

	/// <summary>
	/// The hit phase begins with the first picker's hand restored from the arrays, which already
	/// have the played cards removed.
	/// </summary>
	void OnHit () {
		plPanel.SetActive (false);
		panel.SetActive (false);
		button2.SetActive (false);
		result.SetActive (false);
		hitzone1.SetActive (true);
		hitcontinue.SetActive (true);
        hand.SetActive(false);
        
        showButton.SetActive(true);

        //return cards to the hand
		if (startInn == inn) {
			displayHand (0);
		} else {
			displayHand (1);
		} 
	}

	//Loop this to put 4 base numbers into hit area
	public void nextPlayerHit() {

		if (hitzone1.transform.childCount == 4) {
			if (player) {
				player = false;

				//Once we have 4 base numbers, we can resolve a hit
				runBases();

			} else {
                
				//Load other player's deck

				if (startInn == inn) {
					displayHand (1);
				} else {
					displayHand (0);
				}
				
				hand.SetActive (false);
                showButton.SetActive(true);
				player = true;

				for (int i = 0; i < 4; i++) {
					// GetChild(0) is read on every pass because moving a card to hitzone2 shifts
					// the remaining children down, so the four cards are taken in their dropped
					// order.
					plMoves[i] = hitzone1.transform.GetChild(0).GetComponent<CardID> ().cardID;
					hitzone1.transform.GetChild (0).transform.SetParent (hitzone2.transform, false);
				}
				game_state ++;

			}
		}
	}
    
//Once we reach the hit animation, we can display the pitch result and play bases
	public void runBases() {
		if (hitzone1.transform.childCount == 4) {
			hitcontinue.SetActive (false);
			hitzone2.SetActive (true);
			hittext.SetActive (true);

            //Run through each player's moves to see how many bases are advanced
            bool done = false;
            basesRun = 0;

            //quick fix, do not increment i into the stack on next cycles of the loop
            int i = 0;

            // A resume at step 4 leaves hitzone2 empty, so the first side's four cards are rebuilt
            // from plMoves before the comparison.
            if (interrupted) {
                GameObject t;                
                for (int j = 0; j < 4; j++) {
                    t = Instantiate(originalCard);
                    t.transform.SetParent(hitzone2.transform);
                    t.GetComponent<Image>().sprite = Sprite.Create (textures [plMoves[j]], new Rect (0, 0, textures [plMoves[j]].width, textures [plMoves[j]].height), new Vector2 (0, 0));
                    t.GetComponent<CardID>().setCardID(plMoves[j]);
                    t.transform.localScale = originalCard.transform.localScale;
                    if (inn == startInn) {
                        t.GetComponent<SpriteRecolor>().UpdateTexture(pcolor);
                    }
                    else {
                        t.GetComponent<SpriteRecolor>().UpdateTexture(acolor);
                    }
                }
                interrupted = false;
            }

            while (!done && i < 4) {
                int n = hitzone1.transform.GetChild(i).GetComponent<CardID>().cardID;
                int oppValue = numvals[n];
                // oppMoves is stored so that saveTheGame can record the second side's hit cards
                // and loadTheGame can redraw them at step 5.
                oppMoves[i] = n;
                int plValue = numvals[plMoves[i]];


                if (isHit(oppValue,plValue)) {
                    basesRun++;
                }
                else
                {
                    done = true;
                }
                i++;
            }

            // A hit phase with no matching first pair is an out. Otherwise the count from 1 to 4
            // selects the case in advanceRunners.
            if (basesRun == 0) {

                outs++;
                hittext.GetComponent<Text>().text = "Out!";

            } else {

                advanceRunners(basesRun);
			
            }

            updateBaseImage();
            
			next.SetActive (true);
            // game_state goes from 4 to 5. Pressing next then starts a new batter, which resets
            // the state to 0.
            game_state++;
            
		}
	}
    
    //Determine what type of hit and calculate score
	void advanceRunners(int run) {
		switch(run) {
            case 1:
                // On a single with third occupied, runners only move when forced. If first and
                // second are also taken, one run scores; otherwise the batter fills first or the
                // forced runner fills second. With bases '1','0','1', for example, this ends with
                // the bases loaded and no run.
                if (bases[2].Equals('1'))
                {
					if (bases [0].Equals ('1')) {
						if (bases [1].Equals ('1')) {
							addScore (1);
						}
						else {
							bases[1] = '1';
						}
					}
					else {
						bases [0] = '1';
					}
                }
                else
                {
                    // With third empty, every runner moves up one base and the batter takes first,
                    // so no run can score in this branch.
                    bases[2] = bases[1];
                    bases[1] = bases[0];
                    bases[0] = '1';
                }
                hittext.GetComponent<Text>().text = "Single";
                addStat(1);
            break;

            case 2: 

                // A double scores the runners on second and third. With bases '1','1','0' it
                // scores 1; the runner from first goes to third and the batter takes second, which
                // leaves '0','1','1'.
                addScore((int)(Char.GetNumericValue(bases[1]) + Char.GetNumericValue(bases[2])));
                if (bases [0].Equals ('1')) {
                    bases[2] = '1';
                    bases[0] = '0';
                }else if (bases[2].Equals('1')){
                    bases[2] = '0';
                }
                bases[1] = '1';
                hittext.GetComponent<Text>().text = "Double";
                addStat(2);
            break;

            case 3:
                // A triple scores every runner on base, and only the batter remains, on third.
                addScore((int)(Char.GetNumericValue(bases[1]) + Char.GetNumericValue(bases[2]) + Char.GetNumericValue(bases[0])  ));
                bases[0] = '0';
                bases[1] = '0';
                bases[2] = '1';
                hittext.GetComponent<Text>().text = "Triple";
                addStat(3);
            break;

            case 4: 
                // A home run scores every runner plus the batter. With the bases loaded it adds 4.
                addScore((int)(Char.GetNumericValue(bases[1]) + Char.GetNumericValue(bases[2]) + Char.GetNumericValue(bases[0]) + 1));
                bases[0] = '0';
                bases[1] = '0';
                bases[2] = '0';
                hittext.GetComponent<Text>().text = "Home Run!";
                addStat(4);
            break;
		}
	}

    //add statistic of batter (hit type: 0 = strikeout, 1 = single, ...)
    void addStat(int hit) {
        // Hits and runs are credited to the "player" side when inn equals startInn. OnStrikeout
        // uses the opposite test, so strikeouts go to the fielding side.
        if (inn == startInn) {
            playerStats[hit] ++;
        } else {
            aiStats[hit] ++; 
        }
    }

    //add runs scored in to player's score
    void addScore(int runs) {
        if (inn == startInn) {
            playerScore += runs;
        } else {
            aiScore += runs;
        }
    }

	/// <summary>
	/// Only the strike case resets the board here. The hands were already trimmed in UpdateGame, so
	/// displayHand shows the first picker's remaining cards.
	/// </summary>
	void OnStrike() {
        
		panel.SetActive (false);
		result.SetActive (false);
		plPanel.transform.DetachChildren ();
		button2.SetActive (false);
		button.SetActive (true);
		hand.SetActive (false);
        showButton.SetActive(true);
		if (startInn == inn) {
			displayHand (0);
		} else {
			displayHand (1);
		}
        //Display new hand
		updateScore ();
	}


	void OnStrikeout () {
		hittext.SetActive (true);
		hittext.GetComponent<Text> ().text = "Strikeout!";

        //add strikeout to opponent's stats
        if(inn != startInn) {
            playerStats[0] ++;    
        } else {
            aiStats[0] ++; 
        }
        // strikes is reset here, so a game saved at step 2 with strikes 0 and no hit can be
        // recognised by loadTheGame as a strikeout.
        strikes = 0;
        outs ++;
		next.SetActive (true);
	}

	/// <summary>
	/// After the top half (inn true), the runs of the side that batted are stored and inn becomes
	/// false. After the bottom half, the other side's runs are stored and inning goes up by one. A
	/// side's inning runs are its total minus the total saved at the end of its previous half.
	/// </summary>
	public void advanceInning() {
        innPanel.SetActive(true);

		bases[0] = '0';
		bases[1] = '0';
		bases[2] = '0';
		updateBaseImage ();

		if (inn) {
			if (startInn) {
				// The % 9 keeps extra innings inside the nine scoreboard slots, so inning 10
				// writes to slot 0.
				pScores [(inning-1) % 9] = playerScore-currPScore;
				currPScore = playerScore;
			} else {
				aiScores [(inning-1) % 9] = aiScore - currAiScore;
				currAiScore = aiScore;
			}
			inn = false;
		} else {
			if (startInn) {
				aiScores [(inning-1) % 9] = aiScore - currAiScore;
				currAiScore = aiScore;
			} else {
				pScores [(inning-1) % 9] = playerScore-currPScore;
				currPScore = playerScore;
			}
			this.inning++;
			inn = true;
		}
		updateInnText ();
		updateInnMarker ();
		updateInnScores ();
		updateStats ();

		// The game ends only after all innings are played and the scores differ; a tie keeps
		// adding innings. The "Exit" label goes with closeInnPanel loading scene 0 under the same
		// condition.
		if (inning > max_innings && playerScore != aiScore) {
			innButton.transform.GetChild (0).GetComponent<Text> ().text = "Exit";
		}
	}

	void updateInnText(){
		StringBuilder newInn = new StringBuilder ();

		// Uses the same end-of-game test as closeInnPanel and advanceInning, so the winner text
		// appears exactly when the panel's button leaves the scene.
		if (inning <= max_innings || playerScore == aiScore) {
			if (inn) {
				newInn.Append ("Top of the ");
			} else {
				newInn.Append ("Bottom of the ");
			}

			switch (inning) {
			case 1:
				newInn.Append ("1st");
				break;
			case 2:
				newInn.Append ("2nd");
				break;
			case 3:
				newInn.Append ("3rd");
				break;
			default:
				newInn.Append (inning + "th");
				break;
			}
		} else {
			if (playerScore > aiScore) {
				newInn.Append ("Player Wins!");
			} else {
				newInn.Append ("Computer Wins!");
			}
		}
		innText.GetComponent<Text> ().text = newInn.ToString ();
	}

	void updateInnMarker(){
		StringBuilder newInn = new StringBuilder ();

		// The arrow compares inn with startInn, while updateInnText prints top or bottom from inn
		// alone.
		if (inn == startInn) {
			newInn.Append ("^");
		} else {
			newInn.Append ("v");
		}

		switch (inning) {
			case 1:
				newInn.Append ("1st");
			break;
			case 2:
				newInn.Append ("2nd");
			break;
			case 3:
				newInn.Append ("3rd");
			break;
			default:
				newInn.Append (inning + "th");
			break;
		}

		innMarker.GetComponent<Text> ().text = newInn.ToString ();
	}

	/// <summary>
	/// Called after advanceInning has flipped inn. When inn is true again, the bottom half just
	/// ended and inning has already gone up, so the finished slot is (inning-2)%9; for example,
	/// after the bottom of the 1st, inning is 2 and the slot is 0. When inn is false, the top half
	/// of the current inning just ended, so the slot is (inning-1)%9.
	/// </summary>
	void updateInnScores () {
        int hits;
		if (inn) {
			if (startInn) {
                // The hit column is the sum of singles through home runs for the side whose half
                // just ended.
                hits = aiStats[1] + aiStats[2] + aiStats[3] + aiStats[4];
				ainScores [9].GetComponent<Text> ().text = aiScore.ToString ();
				ainScores [(inning-2)%9].GetComponent<Text> ().text = aiScores[(inning-2)%9].ToString();
			} else {
                hits = playerStats[1] + playerStats[2] + playerStats[3] + playerStats[4];
				ainScores [9].GetComponent<Text> ().text = playerScore.ToString ();
				ainScores [(inning-2)%9].GetComponent<Text> ().text = pScores[(inning-2)%9].ToString();
			}
            ainScores[10].GetComponent<Text>().text = hits.ToString();
		} else {
			if (startInn) {
                hits = playerStats[1] + playerStats[2] + playerStats[3] + playerStats[4];
				piScores [9].GetComponent<Text> ().text = playerScore.ToString ();
				piScores [(inning-1)%9].GetComponent<Text> ().text = pScores[(inning-1)%9].ToString();
			} else {
                hits = aiStats[1] + aiStats[2] + aiStats[3] + aiStats[4];
				piScores [9].GetComponent<Text> ().text = aiScore.ToString ();
				piScores [(inning-1)%9].GetComponent<Text> ().text = aiScores[(inning-1)%9].ToString();
			}
            piScores[10].GetComponent<Text>().text = hits.ToString();
		}
	}

	public void closeInnPanel() {
		if (inning <= max_innings || playerScore == aiScore) {
			innPanel.SetActive (false);
		} else {
			SceneManager.LoadScene(0);
		}
	}
	
	/// <summary>
	/// Starts play from the setup screen. The stored "Standard" flags skip loading a deck file, and
	/// then the first batter is dealt with whichever decks are in numbers and numbers2.
	/// </summary>
	public void closeSetupPanel() {

        //Starts Game

		setupPanel.SetActive (false);
		field.SetActive (true);
		
        //Determine which players's deck(s) need loading
		BinaryFormatter b = new BinaryFormatter ();
		FileStream f;
		string path;
		DeckData d;

		Debug.Log (pDeckSelected);
		Debug.Log (aDeckSelected);

		int standard = PlayerPrefs.GetInt ("StandardP", 0);

		Debug.Log ("StartInn " + startInn);

		//Load player A's deck
		if (pDeckSelected != null) {
			// Only the first 14 entries of the deck file are copied, which matches the length of
			// numbers.
			if (standard != 1) {
				path = Application.persistentDataPath + "/" + pDeckSelected + ".dat";
				Debug.Log (path);
				if (File.Exists (path)) {
					Debug.Log ("If");

					f = File.OpenRead (path);
					d = (DeckData)b.Deserialize (f);
					for (int i = 0; i < 14; i++) {
						numbers [i] = d.deckcards [i];
                        Debug.Log("PlayerDeck: " + numbers[i]);
					}
					f.Close ();    
				}
			}
		}

		standard = PlayerPrefs.GetInt ("StandardA", 0);
		//Load player B's deck
		if (aDeckSelected != null) {
			path = Application.persistentDataPath + "/" + aDeckSelected + ".dat";
			if (File.Exists (path) && standard != 1) {
				f = File.OpenRead (path);
				d = (DeckData)b.Deserialize (f);
				for (int i = 0; i < 14; i++) {
					numbers2 [i] = d.deckcards [i];
					Debug.Log("PlayerDeck: " + numbers2[i]);
				}
				f.Close ();
			}
		}

		// newBatter runs before the scoreboard and stats are cleared. It only deals and updates
		// the status text, so the order does not matter for these fields.
		newBatter ();
		piScores [10].GetComponent<Text> ().text = "0";
		piScores [9].GetComponent<Text> ().text = "0";
		ainScores [10].GetComponent<Text> ().text = "0";
		ainScores [9].GetComponent<Text> ().text = "0";
		
        for (int i = 0; i < 5; i++) {
			playerStats [i] = 0;
			aiStats [i] = 0;
		}

		// Slots for innings beyond the chosen length are marked "X". For example, max_innings 5
		// marks slots 5 to 8.
		for (int i = max_innings; i < 9; i ++) {
			piScores [i].GetComponent<Text> ().text = "X";
			ainScores [i].GetComponent<Text> ().text = "X";
		}

		if (p1Name != null) {
			if (!p1Name.Equals(String.Empty)) {
				// innName1 labels the top-half row, so it gets the name of whichever player bats
				// first.
				if (startInn == true) {
					innName1.GetComponent<Text> ().text = p1Name;
				} else {
					innName2.GetComponent<Text> ().text = p1Name;
				}
			}
		}

		if (p2Name != null) {
			if (!p2Name.Equals(String.Empty)) {
				if (startInn == true) {
					innName2.GetComponent<Text> ().text = p2Name;
				} else {
					innName1.GetComponent<Text> ().text = p2Name;
				}
			}
		}
        showButton.SetActive(true);
	}

	public void openMenuPanel() {
		menuPanel.SetActive (true);
	}

	/// <summary>
	/// choice true leaves to scene 0. The game is saved first only when the setup panel is hidden,
	/// that is, once a game has actually started.
	/// </summary>
	public void closeMenuPanel(bool choice) {
		if (choice == true) {
			if (!setupPanel.activeSelf) {
				saveTheGame();
			}
			SceneManager.LoadScene(0);
		} else {
			menuPanel.SetActive (false);
		}
	}

    //Update base displayed on screen
	void updateBaseImage () {
		// Adds the occupied bases as bits, first = 1, second = 2, third = 4. For example, runners
		// on first and third give index 5 in baseImages.
		int i1 = (int)Char.GetNumericValue (bases [0]);
		int i2 = 2 * (int)Char.GetNumericValue (bases [1]);
		int i3 = 4 * (int)Char.GetNumericValue (bases [2]);
		field.GetComponent<Image>().sprite = baseImages [i1 + i2 + i3];
	}

    //Check to see if card values are in the hit zone
	bool isHit (int pl, int ai) {
        // Every numvals entry is made of the digits 0 and 1, so the decimal sum of two entries has
        // no carries. A '2' appears only where both values have a 1 in the same digit place. For
        // example, 100000000 + 110000000 = 210000000 is a hit, while 1 + 10 = 11 is not.
        return (pl+ai).ToString().Contains("2");
	}

	//sets player deck color preference
	public void setPlayerColor (int color) {
        
        // The previous button is unhighlighted before the new one is selected. The colour is also
        // stored in PlayerPrefs so that Start restores it next time.
        pColorButtons[prev_color].GetComponent<Image>().sprite = Sprite.Create(buttonUnselect, new Rect(0, 0, buttonUnselect.width, buttonUnselect.height), new Vector2(0, 0));

        prev_color = color;
        pColorButtons[prev_color].GetComponent<Image>().sprite = Sprite.Create(buttonSelect, new Rect(0, 0, buttonSelect.width, buttonSelect.height), new Vector2(0, 0));
		pcolor = color;
        
		PlayerPrefs.SetInt ("Player Color", pcolor);
		Debug.Log (pcolor);
	}

	//following methods update misc. selection fields 
	public void setAIColor (int color) {
		aColorButtons [prev_acolor].GetComponent<Image> ().sprite = Sprite.Create (buttonUnselect, new Rect (0, 0, buttonUnselect.width, buttonUnselect.height), new Vector2 (0, 0));
		prev_acolor = color;
		aColorButtons [prev_acolor].GetComponent<Image> ().sprite = Sprite.Create (buttonSelect, new Rect (0, 0, buttonSelect.width, buttonSelect.height), new Vector2 (0, 0));
		acolor = color;
		PlayerPrefs.SetInt ("AI Color", acolor);
		Debug.Log (acolor);
	}

	public void populateDeckLists() {

        //load up decks available

		string path = Application.persistentDataPath + "/meta.dat";
		FileStream f;
		List<string> deckNames = new List<string>();

		deckNames.Add ("Standard Deck");
		string pPref = PlayerPrefs.GetString ("PDeck", String.Empty);
		string aPref = PlayerPrefs.GetString ("ADeck", String.Empty);

		aiList.ClearOptions ();
		pList.ClearOptions ();

		if (File.Exists (path)) {
			f = File.OpenRead (path);
		} else {
			aiList.AddOptions (deckNames);
			pList.AddOptions (deckNames);
			return;
		}
		BinaryFormatter b = new BinaryFormatter ();
		data = (MetaData)b.Deserialize(f);

		f.Close ();
		for (int i = 0; i < data.numValidDecks; i ++) {
			deckNames.Add (data.list_valid [i]);
		}

		aiList.AddOptions (deckNames);
		pList.AddOptions (deckNames);

		// A remembered deck is reselected only if it is still in the list and that side was not
		// last set to the standard deck.
		int m = deckNames.IndexOf (pPref);
		int exception = PlayerPrefs.GetInt ("StandardP", 0);
		if (pPref.Length > 0 && (m > -1) && !(exception == 1)) {
			pList.value = m;
		}

		m = deckNames.IndexOf (aPref);
		exception = PlayerPrefs.GetInt ("StandardA", 0);
		if (aPref.Length > 0 && (m > -1) && !(exception == 1)) {
			aiList.value = m;
		}
	}

	public void setPDeck(int selection) {
		// Selection 0 is "Standard Deck", so a selection above 0 is shifted down by one to index
		// data.list_valid. Choosing standard leaves the previous pDeckSelected in place, and the
		// StandardP flag is what makes closeSetupPanel skip it.
		if (selection > 0) {
			pDeckSelected = data.list_valid[selection-1];
			PlayerPrefs.SetString ("PDeck", pDeckSelected);
			PlayerPrefs.SetInt ("StandardP", 0);
		} else {
			PlayerPrefs.SetInt ("StandardP", 1);
		}
	}

	public void setADeck(int selection) {
		if (selection > 0) {
			aDeckSelected = data.list_valid[selection-1];
			PlayerPrefs.SetString ("ADeck", aDeckSelected);
			PlayerPrefs.SetInt ("StandardA", 0);
		} else {
			PlayerPrefs.SetInt ("StandardA", 1);
		}
	}

	public void setPlayer1Name() {
		p1Name = String.Copy (P1NameField.text);
		PlayerPrefs.SetString ("P1Name", p1Name);
	}

	public void setPlayer2Name() {
		p2Name = String.Copy (P2NameField.text);
		PlayerPrefs.SetString ("P2Name", p2Name);
	}

	public void setFirstPlayer(int selection) {
		// 0 puts player 1 first, 1 puts player 2 first, and any other value picks one at random.
		// The raw selection is stored, not the result, so Start only reapplies the value 1.
		if (selection == 0) {
			startInn = true;
		} else if (selection == 1) {
			startInn = false;
		}
		else {
			//0-1
			int possibility = (int)Mathf.Round ((UnityEngine.Random.Range(0.0f, 1.0f)));
			Debug.Log (possibility);
			if (possibility == 0) {
				startInn = true;
				Debug.Log ("0");
			} else {
				startInn = false;
			}
		}
		PlayerPrefs.SetInt ("First", selection);
	}

	public void setInnings(int selection) {
		max_innings = selection + 1;
		PlayerPrefs.SetInt ("Innings", selection);
	}

    /// <summary>
    /// Reveals the hand hidden behind showButton, so each side can look at its own cards before
    /// picking.
    /// </summary>
    public void showHand () {
        hand.SetActive(true);
        showButton.SetActive(false);
    }

	void saveTheGame() {
		string path = Application.persistentDataPath + "/localsavegame.dat";
		FileStream f;
		if (File.Exists (path)) {
			f = File.OpenWrite (path);
		} else {
			f = File.Create (path);
		}
		// The snapshot holds everything needed to rebuild the current step: decks and remaining
		// hands, the step number, chosen cards, bases, scores and stats. loadTheGame reads the
		// same fields back by their localSaveGame names.
		localSaveGame lsg = new localSaveGame (inn, startInn, inning, max_innings, playerScore, bases, aiScore, currPScore, currAiScore, playerStats, aiStats, pScores, aiScores, strikes, outs, numbers, playerHand, numbers2, aiHand, pcolor, acolor, game_state, bat, p1Name, p2Name, plMove, plMoves, basesRun, hit, oppMv, oppMoves);
		
		BinaryFormatter b = new BinaryFormatter ();
		b.Serialize (f, lsg);
		f.Close ();

	}

	/// <summary>
	/// Restores the fields from localsavegame.dat and then rebuilds the screen for the saved
	/// game_state. If the file is missing, it returns and leaves the setup screen as it is.
	/// </summary>
	void loadTheGame() {
		string path = Application.persistentDataPath + "/localsavegame.dat";
		FileStream f;

		if (File.Exists (path)) {
			f = File.OpenRead (path);
		} else {
			return;
		}

		GameObject copy;
		BinaryFormatter b = new BinaryFormatter ();
		localSaveGame lsg = (localSaveGame)b.Deserialize (f);
		f.Close ();

		inn = lsg.inning;
		startInn = lsg.startInning;
		inning = lsg.num_inning;
		max_innings = lsg.num_max_innings;
		playerScore = lsg.p1Score;
		bases[0] = lsg.baseState[0];
		bases[1] = lsg.baseState[1];
		bases[2] = lsg.baseState[2];
		aiScore = lsg.p2Score;
		currAiScore = lsg.currP2Score;
		currPScore = lsg.currP1Score;
		strikes = lsg.stk;
		outs = lsg.ots;
		pcolor = lsg.p1color;
		acolor = lsg.p2color;
		game_state = lsg.gameState;
		bat = lsg.batter;
		p1Name = lsg.p1N;
		p2Name = lsg.p2N;
		plMove = lsg.move;
		plMoves [0] = lsg.moves [0];
		plMoves [1] = lsg.moves [1];
		plMoves [2] = lsg.moves [2];
		plMoves [3] = lsg.moves [3];
        oppMoves[0] = lsg.moves2[0];
		oppMoves [1] = lsg.moves2 [1];
		oppMoves [2] = lsg.moves2 [2];
		oppMoves [3] = lsg.moves2 [3];
		basesRun = lsg.bRun;
		hit = lsg.isHit;
		oppMv = lsg.move2;

		for (int i = 0; i < 5; i++) {
			playerStats [i] = lsg.p1Stats [i];
			aiStats [i] = lsg.p2Stats [i];
		}

		for (int i = 0; i < 9; i ++) {
			pScores [i] = lsg.p1Scores [i];
			aiScores [i] = lsg.p2Scores [i];
		}

		for (int i = 0; i < 14; i++) {
			numbers [i] = lsg.p1Deck [i];
			numbers2 [i] = lsg.p2Deck [i];
		}

		playerHand = new int[lsg.p1Hand.Length];
		aiHand = new int[lsg.p2Hand.Length];
        
		for (int i = 0; i < lsg.p1Hand.Length; i ++) {
			playerHand[i] = lsg.p1Hand[i];
		}

		for (int i = 0; i < lsg.p2Hand.Length; i ++) {
			aiHand[i] = lsg.p2Hand[i];
		}
		setupPanel.SetActive (false);
		field.SetActive (true);
		hand.SetActive (true);


		// At steps 0 and 3 the first picker is choosing, and at steps 1 and 4 the second is. The
		// "player" hand is the first picker only when inn equals startInn.
		if (((game_state == 0 || game_state == 3) && inn == startInn) || ((game_state == 1 || game_state == 4) && inn != startInn)){
			displayHand (0);
		} else{
			displayHand (1);
		}
		hand.SetActive (false);
        showButton.SetActive(true);
		if (game_state > 2) {
			hitzone1.SetActive (true);
			plPanel.SetActive (false);
			hitcontinue.SetActive (true);
			button.SetActive (false);
		}

		// At steps 1 and 4, the next press of nextPlayer or nextPlayerHit must take the second
		// branch, so player is set to true.
		if (game_state == 1 || game_state == 4) {
			this.player = true;
		}

		// At step 2 both cards of the pitch have been played, so both are rebuilt: the first
		// side's card goes into panel and the second side's into plPanel, each in its own colour.
		if (game_state == 2) {

            showButton.SetActive(false);
			panel.SetActive (true);
			button.SetActive (false);
			result.SetActive (true);

			copy = Instantiate (hand.transform.GetChild (0).gameObject);
			copy.GetComponent<Image> ().sprite = Sprite.Create (textures [plMove], new Rect (0, 0, textures [plMove].width, textures [plMove].height), new Vector2 (0, 0));
			copy.GetComponent<CardID> ().setCardID (plMove);
			if (inn == startInn) {
				copy.GetComponent<SpriteRecolor> ().UpdateTexture (pcolor);
			} else {
				copy.GetComponent<SpriteRecolor> ().UpdateTexture (acolor);
			}
			copy.transform.SetParent (panel.transform);
			copy.transform.localScale = originalCard.transform.localScale;
			
            
            copy = Instantiate (hand.transform.GetChild (0).gameObject);
			copy.GetComponent<Image> ().sprite = Sprite.Create (textures [oppMv], new Rect (0, 0, textures [oppMv].width, textures [oppMv].height), new Vector2 (0, 0));
			copy.GetComponent<CardID> ().setCardID (oppMv);
			copy.transform.SetParent (plPanel.transform);
			copy.transform.localScale = originalCard.transform.localScale;
			
            if (inn == startInn) {
				copy.GetComponent<SpriteRecolor> ().UpdateTexture (acolor);
			} else {
				copy.GetComponent<SpriteRecolor> ().UpdateTexture (pcolor);
			}

			if (hit) {
				result.GetComponent<Text> ().text = "Hit!";
				button2.SetActive (true);
			} else {
				// A miss with strikes at 0 can only follow OnStrikeout's reset, so the third
				// strike is shown with next instead of button2.
				if (strikes == 0){
					result.GetComponent<Text>().text = "Strikeout!";
					next.SetActive (true);
				} else {
					result.GetComponent<Text>().text = "Strike!";
					button2.SetActive (true);
				}

			}
		}

		// At step 5 both rows of four hit cards and the hit label are rebuilt from plMoves,
		// oppMoves and basesRun. The bases and score were already applied before saving.
		if (game_state == 5) {
			hittext.SetActive (true);
			hitzone2.SetActive (true);
			next.SetActive (true);
			hitcontinue.SetActive (false);
            showButton.SetActive(false);

			for (int i = 0; i < 4; i++) {
				copy = Instantiate (originalCard);
				copy.transform.SetParent (hitzone2.transform);
				copy.GetComponent<Image> ().sprite = Sprite.Create (textures [plMoves [i]], new Rect (0, 0, textures [plMoves [i]].width, textures [plMoves [i]].height), new Vector2 (0, 0));
				copy.GetComponent<CardID> ().setCardID (plMoves [i]);
				copy.transform.localScale = originalCard.transform.localScale;
				if (inn == startInn) {
					copy.GetComponent<SpriteRecolor> ().UpdateTexture (pcolor);
				} else {
					copy.GetComponent<SpriteRecolor> ().UpdateTexture (acolor);
				}
				copy = Instantiate (originalCard);
				copy.transform.SetParent (hitzone1.transform);
				copy.GetComponent<Image> ().sprite = Sprite.Create (textures [oppMoves[i]], new Rect (0, 0, textures [oppMoves[i]].width, textures [oppMoves[i]].height), new Vector2 (0, 0));
				copy.GetComponent<CardID> ().setCardID (oppMoves [i]);
				copy.transform.localScale = originalCard.transform.localScale;
				if (inn == startInn) {
					copy.GetComponent<SpriteRecolor> ().UpdateTexture (acolor);
				} else {
					copy.GetComponent<SpriteRecolor> ().UpdateTexture (pcolor);
				}
			}

			switch (basesRun) {
			case 0:
				hittext.GetComponent<Text> ().text = "Out!";
				break;
			case 1:
				hittext.GetComponent<Text> ().text = "Single";
				break;
			case 2:
				hittext.GetComponent<Text> ().text = "Double";
				break;
			case 3:
				hittext.GetComponent<Text> ().text = "Triple";
				break;
			case 4:
				hittext.GetComponent<Text> ().text = "Home Run!";
				break;
			}
		}
		updateInnText ();
		updateInnMarker ();
		updateStats ();
		updateScore ();
		updateBaseImage ();

		if (game_state == 1 || game_state == 4) {
			this.interrupted = true;
		}

        int hits;
		// Every completed inning fills both rows. Each side's runs go to the top or bottom row
		// depending on who batted first.
		for (int i = 0; i < inning-1; i++) {
			if (startInn) {
				ainScores [i % 9].GetComponent<Text> ().text = aiScores [i % 9].ToString ();
				piScores [i % 9].GetComponent<Text> ().text = pScores [i % 9].ToString ();
			} else {
				ainScores [i % 9].GetComponent<Text> ().text = pScores [i % 9].ToString ();
				piScores [i % 9].GetComponent<Text> ().text = aiScores [i % 9].ToString ();
			}
		}

		// If the top half of the current inning is finished, its runs are also shown.
		if (!inn) {
			if (startInn) {
				piScores [(inning-1) % 9].GetComponent<Text> ().text = pScores [(inning-1) % 9].ToString ();
			} else {
				piScores [(inning-1) % 9].GetComponent<Text> ().text = aiScores [(inning-1) % 9].ToString ();
			}
		}
		if (startInn) {
            hits = aiStats[1] + aiStats[2] + aiStats[3] + aiStats[4];
            
			ainScores [10].GetComponent<Text> ().text = hits.ToString();
			ainScores [9].GetComponent<Text> ().text = aiScore.ToString ();
            hits = playerStats[1] + playerStats[2] + playerStats[3] + playerStats[4];
			piScores [10].GetComponent<Text> ().text = hits.ToString();
			piScores [9].GetComponent<Text> ().text = playerScore.ToString ();
		} else {
            hits = playerStats[1] + playerStats[2] + playerStats[3] + playerStats[4];
            
			ainScores [10].GetComponent<Text> ().text = hits.ToString();
			ainScores [9].GetComponent<Text> ().text = playerScore.ToString ();
            hits = aiStats[1] + aiStats[2] + aiStats[3] + aiStats[4];
			piScores [10].GetComponent<Text> ().text = hits.ToString();
			piScores [9].GetComponent<Text> ().text = aiScore.ToString ();
		}
		if (p1Name != null) {
			if (startInn == true) {
				innName1.GetComponent<Text> ().text = p1Name;
			} else {
				innName2.GetComponent<Text> ().text = p1Name;
			}
		}

		if (p2Name != null) {
			if (startInn == true) {
				innName2.GetComponent<Text> ().text = p2Name;
			} else {
				innName1.GetComponent<Text> ().text = p2Name;
			}
		}
        
        //Return a player's hand, it can get removed without actually playing the hand if the user kills the game at the right time
        if (strikes == 0 && playerHand.Length < 7 && game_state == 0) {
            newBatter();
        }
	}
    


	//Private Data

	int basesRun = 0;


	//OK guys, I know this is ugly. There might be an elegant way to do this. 
	//quicker way to reference player card id's, since they are scattered everywhere and events assume 3 instances rather than 14
	private int[] numvals = {100000000, 10000000, 1000000, 100000, 10000, 1000, 100, 10, 1, 
		110000000, 11000000, 110000, 11000, 110, 11, 100100000, 10010000, 1001000, 100100, 
		10010, 1001, 100010000, 1010000, 10100, 10001, 100100100, 10010010, 1001001, 
		111000000, 111000, 111, 110100000, 11001000, 100110, 1011, 10110000, 10011000,
		110010, 11010, 110110000, 11011000, 110110, 11011, 110100100, 11001100, 100100110, 1001011};

	string p1Name = "Player 1";
	string p2Name = "Player 2";

	/// <summary>
	/// These hold the first and second sides' four hit-phase card ids in drop order. runBases
	/// compares them pair by pair, and the save file records them.
	/// </summary>
	int[] plMoves = new int[4];
	int[] oppMoves = new int[4];
}
