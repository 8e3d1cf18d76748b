/*
 * Holds one snapshot of a two-player game for saving: scores, bases, counts, decks, hands, colors,
 * names and pending moves. The constructor fills every field from its arguments, copying each
 * array element by element into arrays this object owns, so later changes to the caller's arrays
 * leave the snapshot unchanged.
 */
using System;

[System.Serializable]
public class localSaveGame
{
    public bool inning;
    public bool startInning;
    public int num_inning;
    public int num_max_innings;
    public int p1Score;
    public int p2Score;
    public int currP1Score;
    public int currP2Score;
    public int[] p1Stats = new int[5];
    public int[] p2Stats = new int[5];
    public int[] p1Scores = new int[9];
    public int[] p2Scores = new int[9];
    public char[] baseState = new char[3] { '0', '0', '0' };
    public int stk;
    public int ots;
    public int[] p1Deck = new int[14];
    public int[] p1Hand;
    public int[] p2Deck = new int[14];
    public int[] p2Hand;
    public int p1color;
    public int p2color;
    public int gameState;
    public bool batter;
    public string p1N;
    public string p2N;
    public int move;
    public int[] moves = new int[4];
    public int move2;
    public int[] moves2 = new int[4];
    public int bRun;
    public bool isHit;




    /// <summary>
    /// Arguments bind by position, and their order is not field order: bState sits between score1
    /// and score2, and mv2 with mvs2 come last, after br and h.
    /// </summary>
    public localSaveGame(
        bool top, bool start, int num, int numMax, int score1, char[] bState, int score2, int currScore1, int currScore2,
        int[] stats1, int[] stats2, int[] scores1, int[] scores2, int num_stk, int num_outs,
        int[] deck1, int[] hand1, int[] deck2, int[] hand2, int color1, int color2, int state, bool btr,
        string name1, string name2, int mv, int[] mvs, int br, bool h, int mv2, int[] mvs2
        )
    {
        inning = top;
        startInning = start;
        num_inning= num;
        num_max_innings = numMax;
        p1Score = score1;
        p2Score= score2;
        currP1Score = currScore1;
        currP2Score = currScore2;
        stk = num_stk;
        ots= num_outs;
        p1color = color1;
        p2color = color2;
        gameState = state;
        batter = btr;
        p1N = name1;
        p2N = name2;
        // bState, mvs and mvs2 must hold at least three, four and four entries or indexing throws,
        // and any extra entries are dropped.
        baseState[0] = bState[0];
        baseState[1] = bState[1];
        baseState[2] = bState[2];
        move = mv;
        moves[0] = mvs[0];
        moves[1] = mvs[1];
        moves[2] = mvs[2];
        moves[3] = mvs[3];
        moves2[0] = mvs2[0];
        moves2[1] = mvs2[1];
        moves2[2] = mvs2[2];
        moves2[3] = mvs2[3];
        bRun = br;
        isHit = h;
        move2 = mv2;
        // Stats need five entries, scores nine and decks fourteen for both players, and a shorter
        // array throws IndexOutOfRangeException.
        for (int i = 0; i < 5; i++)
        {
            p1Stats[i] = stats1[i];
            p2Stats[i] = stats2[i];
        }
        for(int i = 0; i < 9; i++)
        {
            p1Scores[i] = scores1[i];
            p2Scores[i] = scores2[i];
        }
        for (int i = 0; i < 14; i++)
        {
            p1Deck[i] = deck1[i];
            p2Deck[i] = deck2[i];
        }
        // Hands, unlike decks, take the caller's length, so a hand of any size, including an empty
        // one, is kept at its exact size.
        p1Hand = new int[hand1.Length];
        p2Hand = new int[hand2.Length];
        for(int i =0; i < hand1.Length; i++)
        {
            p1Hand[i] = hand1[i];
        }
        for (int i = 0; i < hand2.Length; i++)
        {
            p2Hand[i] = hand2[i];
        }
        

    }

}
