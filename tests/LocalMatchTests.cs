/*
 * Plays scene 4, the two-player match on one screen, through Play's text commands. Turns are
 * passed with nextPlayer while pitching and with nextPlayerHit while running bases. pitch and run
 * are one side's share of each phase, and start seeds two decks and gives one to each player. The
 * tests check the hand each player sees, hit and home-run results, names and scoreboard, inning
 * ends from a seeded localsavegame.dat, and that a match left through the menu resumes where it
 * stopped.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;

// Scene 4, the hot-seat match for two.
public class LocalMatchTests
{
    /// <summary>
    /// One side's pitch: reveal the hand, put its first card on plPanel, then hand over.
    /// </summary>
    static readonly string[] pitch = { "click showHand", "drag hand/0 plPanel", "click nextPlayer" };
    /// <summary>
    /// One side's base run: four cards into hitzone1, then hand over. The first run only places the
    /// cards, and the second resolves the run.
    /// </summary>
    static readonly string[] run = { "click showHand", "drag hand/0 hitzone1", "drag hand/0 hitzone1", "drag hand/0 hitzone1", "drag hand/0 hitzone1", "click nextPlayerHit" };

    // Player 1 holds Center cards, player 2 Middle Row cards: every pair is a hit.
    static Play start()
    {
        Play p = new Play();
        p.Decks(Play.Repeat(4), Play.Repeat(29));
        p.Do("scene 4", "select pList 1", "select aiList 2", "click closeSetupPanel");
        return p;
    }

    [Fact]
    public void Setup_NamesStandOnTheScoreboardAndAreRemembered()
    {
        Play p = new Play();
        // With innDropdown at 2, piScores3 and ainScores8 are expected to read X, and the typed
        // names head the two scoreboard rows.
        p.Do("scene 4", "type P1NameField Ann", "type P2NameField Bob", "select innDropdown 2", "click closeSetupPanel");
        Assert.Equal("X", p.Text("piScores3"));
        Assert.Equal("X", p.Text("ainScores8"));
        Assert.Equal("Ann", p.Text("innName1"));
        Assert.Equal("Bob", p.Text("innName2"));
        // The names and the dropdown choice come back after a restart.
        p.Restart();
        p.Do("scene 4");
        Assert.Contains("P1NameField input=\"Ann\"", p.Do("show"));
        Assert.Equal(2, p.Get("innDropdown").GetComponent<Dropdown>().value);
    }

    [Fact]
    public void AtBat_EachPlayerPicksFromTheirOwnHand()
    {
        Play p = start();
        // A hand is hidden until showHand, and again after each handover.
        Assert.False(p.On("hand"));
        p.Do("click showHand");
        Assert.Equal(Enumerable.Repeat(4, 7), p.Cards("hand"));
        p.Do("drag hand/0 plPanel", "click nextPlayer");
        Assert.False(p.On("hand"));
        p.Do("click showHand");
        Assert.Equal(Enumerable.Repeat(29, 7), p.Cards("hand"));
        p.Do("drag hand/0 plPanel", "click nextPlayer");
        // Card 4 against card 29 is a hit, and panel shows player 1's card.
        Assert.Equal("Hit!", p.Text("result"));
        Assert.Equal(new[] { 4 }, p.Cards("panel"));
    }

    [Fact]
    public void BaseRunning_TheSecondPressResolvesTheRun()
    {
        Play p = start();
        p.Do(pitch);
        p.Do(pitch);
        // Two pitches make the hit, and newTurn starts base running.
        p.Do("click newTurn");
        p.Do(run);
        // After the first run, hitzone2 already shows player 1's four cards. The second run
        // resolves to a home run, worth one run on the score.
        Assert.Equal(new[] { 4, 4, 4, 4 }, p.Cards("hitzone2"));
        p.Do(run);
        Assert.Equal("Home Run!", p.Text("hittext"));
        p.Do("click newBatter");
        Assert.Contains("Score: 1 - 0", p.Text("status"));
    }

    [Theory]
    [InlineData(1, "Player Wins!", "Exit", true)]
    [InlineData(0, "Top of the 2nd", "Next", false)]
    public void Innings_TheLastOutEndsTheMatchWithTheNamesAndATiePlaysOn(int score, string text, string button, bool toMenu)
    {
        // Bottom of the last inning, two strikes and two outs, player 1 leads 1-0 or it is tied.
        Play p = new Play();
        int[] centres = Enumerable.Repeat(4, 14).ToArray(), corners = new int[14];
        p.Save("localsavegame.dat", new localSaveGame(false, true, 1, 1, score, "000".ToCharArray(), 0, 0, 0, new int[5], new int[5],
            new int[9], new int[9], 2, 2, centres, centres.Take(7).ToArray(), corners, corners.Take(7).ToArray(), 1, 1, 0, true,
            "Ann", "Bob", 0, new int[4], 0, false, 0, new int[4]));
        p.Do("click startGame", "click singleOrLocal 1", "click newOrLoad 1");
        // One pitch from each side completes the at-bat, which is expected to end in a strikeout
        // and so the third out.
        p.Do(pitch);
        p.Do(pitch);
        Assert.Equal("Strikeout!", p.Text("hittext"));
        p.Do("click newBatter");
        Assert.Equal(text, p.Text("innText"));
        Assert.Equal(button, p.Text("innButton/Text"));
        // The stat panels are headed by the saved names, with Ann's one strikeout.
        Assert.StartsWith("Ann: \n\nStrikeouts: 1", p.Text("plStatText"));
        Assert.StartsWith("Bob: ", p.Text("aiStatText"));
        // After a win, Exit returns to the menu. After a tie, Next keeps the match in scene 4.
        p.Do("click closeInnPanel");
        Assert.Equal(toMenu, p.Get("menu") != null);
    }

    // What is on the table: the zones on screen with their cards, the results and the buttons.
    static string table(Play p)
    {
        // Each zone gives its card numbers and then its Text, if it has one; a hidden zone gives
        // off. Since ?. yields null without a Text and null concatenates as nothing, such zones
        // end after their cards.
        return string.Join("; ", "plPanel panel hitzone1 hitzone2 result hittext button button2 next hitcontinue".Split(' ').Select(name =>
            name + (p.On(name) ? " " + string.Join(",", p.Cards(name)) + " " + p.Get(name).GetComponent<Text>()?.text : " off")));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    public void LeaveAndResume_RestoresEachStepAndGoesOn(int state)
    {
        // The six steps of one at-bat and its base run, ending with newBatter.
        string[][] steps = { pitch, pitch, new[] { "click newTurn" }, run, run, new[] { "click newBatter" } };
        Play p = start();
        // A straight run records a snapshot before each step and one after the last, seven in all.
        List<string> straight = new List<string>();
        foreach (string[] step in steps)
        {
            straight.Add(table(p));
            p.Do(step);
        }
        straight.Add(table(p));

        // A fresh match plays the first state steps, saves and leaves, then reloads. For state 3
        // it plays pitch, pitch and newTurn, then must match snapshots 3 to 6. Each hand holds a
        // single card type (as AtBat checks), so the two matches can be compared snapshot by
        // snapshot.
        p = start();
        foreach (string[] step in steps.Take(state))
            p.Do(step);
        // closeMenuPanel true writes localsavegame.dat and leaves; singleOrLocal 1 and then
        // newOrLoad 1 load it again.
        p.Do("click openMenuPanel", "click closeMenuPanel true");
        Assert.True(File.Exists(Path.Combine(p.data, "localsavegame.dat")));
        p.Do("click startGame", "click singleOrLocal 1", "click newOrLoad 1");
        for (int i = state; i < steps.Length; i++)
        {
            Assert.Equal(straight[i], table(p));
            p.Do(steps[i]);
        }
        Assert.Equal(straight.Last(), table(p));
    }
}
