/*
 * Holds a serializable snapshot of a game in progress: both players' hands, decks, colours, total
 * and per-inning scores, stats, base state, and the count of strikes and outs.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
 
[Serializable]
public class saveGame {
 
    public int[] p1Hand;
    public int[] p2Hand;
 
    public int p1color;
    public int p2color;

    public bool gameState;  //whether a game is in progress
    public bool batter;     //whether player is batter
 
    /// <summary>
    /// Set from the constructor's top argument.
    /// </summary>
    public bool inning;
    public bool startInning;

    public int num_inning;
    public int num_max_innings;
    public int p1Score;
    public int p2Score;
    public int currP1Score;
    public int currP2Score;
 
    public int stk;             //number of strikes
    public int ots;             //number of outs
    /// <summary>
    /// Three entries, one per base, filled from bState by the constructor.
    /// </summary>
    public char[] baseState = new char[3];

    public int[] p1Stats = new int[5];
    public int[] p2Stats = new int[5];
 
    public int[] p1Scores = new int[9];
    public int[] p2Scores = new int[9];
    
    public int[] p1Deck = new int[14];
    public int[] p2Deck = new int[14];

    /// <summary>
    /// Copies every array element by element into the fields, so later changes to the caller's
    /// arrays do not reach the snapshot. bState needs at least 3 entries, the stats arrays at least
    /// 5, the scores arrays at least 9 and the decks at least 14. Extra entries are ignored, and
    /// shorter arrays throw. Hands are sized to their input, so any length, including zero, is
    /// kept.
    /// </summary>
    public saveGame(bool top, bool start, int num, int numMax, int score1, char[] bState, int score2, int currScore1, int currScore2, int[] stats1, int[] stats2, int[] scores1, int[] scores2, int num_stk, int num_outs, int[] deck1, int[] hand1, int[] deck2, int[] hand2, int color1, int color2, bool state, bool btr) {
        inning = top;
        startInning = start;
        num_inning = num;
        num_max_innings = numMax;
        p1Score = score1;
        p2Score = score2;
        currP1Score = currScore1;
        currP2Score = currScore2;
        stk = num_stk;
        ots = num_outs;
        p1color = color1;
        p2color = color2;
        gameState = state;
        batter = btr;

        baseState[0] = bState[0];
        baseState[1] = bState[1];
        baseState[2] = bState[2];
 
        for(int i = 0; i < 5; i++) {    //4 hits + out
            p1Stats[i] = stats1[i];
            p2Stats[i] = stats2[i];
        }
        for(int i = 0; i < 9; i++) {
            p1Scores[i] = scores1[i];
            p2Scores[i] = scores2[i];
        }  
        for(int i = 0; i < 14; i++) {
            p1Deck[i] = deck1[i];
            p2Deck[i] = deck2[i];
        }
        p1Hand = new int[hand1.Length];
        p2Hand = new int[hand2.Length];
        for(int i = 0; i < hand1.Length; i++) {
            p1Hand[i] = hand1[i];
        }
        for(int i = 0; i < hand2.Length; i++) {
            p2Hand[i] = hand2[i];
        }
 
    }
}
