/*
 * Plays scene 1, the match against the computer, through Play's text commands. Many tests start
 * from a state seeded by LoadSingle, with a chosen hand, a second array of cards, and optional
 * bases, outs, inning and scores. The tests cover setup choices and their persistence, the
 * recolouring of dealt card art, strikes and hits, base running and the runs it scores, the ends
 * of an inning and of the match, and saving and resuming. Each action is resolved with UpdateGame
 * or runBases rather than by handing over.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scene 1, the match against the computer.
public class MatchTests
{
    /// <summary>
    /// A full hand of seven copies of card 4.
    /// </summary>
    static readonly int[] centres = Enumerable.Repeat(4, 7).ToArray();

    /// <summary>
    /// Each of the count commands drags whatever card is first in the hand at that moment.
    /// </summary>
    static string[] drags(string zone, int count) => Enumerable.Repeat("drag hand/0 " + zone, count).ToArray();

    [Fact]
    public void Setup_RestoresTheChoicesAndDealsTheChosenDeckInThePlayersColour()
    {
        Play p = new Play();
        p.Decks(Play.Repeat(4));
        // Choices made in pList, innDropdown and firstDropdown are expected back after a restart;
        // the colour choice is checked by the dealt art below.
        p.Do("scene 1", "select pList 1", "select innDropdown 2", "select firstDropdown 1", "click setPlayerColor 6");
        p.Restart();
        p.Do("scene 1");
        Assert.Contains("pList options=Standard Deck|New Deck value=1", p.Do("show"));
        Assert.Equal(2, p.Get("innDropdown").GetComponent<Dropdown>().value);
        Assert.Equal(1, p.Get("firstDropdown").GetComponent<Dropdown>().value);

        // The Center card's art: its centre cell blue (recoloured), a corner green (copied).
        SceneController game = p.Get("game").GetComponent<SceneController>();
        // The art is reached through the private textures field, and card 4's texture is marked
        // before closeSetupPanel deals. The dealt copy then shows which pixels were recoloured and
        // which were copied.
        Texture2D art = ((Texture2D[])typeof(SceneController).GetField("textures", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game))[4];
        art.SetPixel(250, 250, Color.blue);
        art.SetPixel(100, 100, Color.green);
        p.Do("click closeSetupPanel");
        Assert.Equal(centres, p.Cards("hand"));
        Texture2D dealt = p.Get("hand/0").GetComponent<Image>().sprite.texture;
        // With colour choice 6, the blue centre comes out red and the green corner is kept.
        Assert.Equal(Color.red, dealt.GetPixel(250, 250));
        Assert.Equal(Color.green, dealt.GetPixel(100, 100));
        Assert.Equal("AI", p.Text("name1"));
    }

    [Fact]
    public void AtBat_ThreeMissesAreAStrikeout()
    {
        Play p = new Play();
        p.Decks(Play.Repeat(4), Play.Repeat(0));
        // Card 4 against the AI's card 0 is a strike. Three of them, each after newTurn, make a
        // strikeout.
        p.Do("scene 1", "select pList 1", "select aiList 2", "click closeSetupPanel", "drag hand/0 plPanel", "click UpdateGame");
        Assert.Equal("Strike!", p.Text("result"));
        p.Do("click newTurn", "drag hand/0 plPanel", "click UpdateGame", "click newTurn", "drag hand/0 plPanel", "click UpdateGame");
        Assert.Equal("Strikeout!", p.Text("hittext"));
        p.Do("click newBatter");
        // newBatter counts the out and leaves a hand of 7 again.
        Assert.Contains("Outs: 1", p.Text("status"));
        Assert.Equal(7, p.Cards("hand").Length);
    }

    [Fact]
    public void FullZoneSendsItsCardBack()
    {
        Play p = new Play();
        p.Do("scene 1", "click closeSetupPanel");
        int[] hand = p.Cards("hand");
        // A second card dropped on the full plPanel takes the place, and the first goes to the end
        // of the hand. For example, hand a,b,c,… ends as c,…,a with b on plPanel.
        p.Do(drags("plPanel", 2));
        Assert.Equal(new[] { hand[1] }, p.Cards("plPanel"));
        Assert.Equal(hand.Skip(2).Append(hand[0]), p.Cards("hand"));
    }

    [Fact]
    public void OverlappingTargetsAreAHit()
    {
        Play p = new Play();
        // A hand of card 29 against four card 26s is expected to give a hit.
        p.LoadSingle(Enumerable.Repeat(29, 7).ToArray(), new[] { 26, 26, 26, 26 });
        p.Do("drag hand/0 plPanel", "click UpdateGame");
        Assert.Equal("Hit!", p.Text("result"));
    }

    [Fact]
    public void BaseRunning_FourWinningPairsAreAHomeRun()
    {
        Play p = new Play();
        p.Decks(Play.Repeat(4));
        // Both sides pick the same deck of card 4. After the hit, four pairs of card 4 in hitzone1
        // make a home run.
        p.Do("scene 1", "select pList 1", "select aiList 1", "click closeSetupPanel", "drag hand/0 plPanel", "click UpdateGame", "click newTurn");
        p.Do(drags("hitzone1", 4));
        p.Do("click runBases");
        Assert.Equal("Home Run!", p.Text("hittext"));
        Assert.Equal(new[] { 4, 4, 4, 4 }, p.Cards("hitzone2"));
        p.Do("click newBatter");
        Assert.Contains("Score: 1 - 0", p.Text("status"));
    }

    [Theory]
    [InlineData(1, "Single", 1, "bases7")]
    [InlineData(2, "Double", 2, "bases6")]
    [InlineData(3, "Triple", 3, "bases4")]
    public void HitsMoveLoadedBases(int pairs, string hit, int runs, string field)
    {
        Play p = new Play();
        // With the bases loaded ("111"), the first pairs entries of the second array are 4 and the
        // rest are 0. For example, pairs 2 gives 4,4,0,0,0,0, expected as a Double worth 2 runs
        // with the field sprite bases6.
        p.LoadSingle(centres, Enumerable.Range(0, 6).Select(i => i < pairs ? 4 : 0).ToArray(), pitching: false, bases: "111");
        p.Do(drags("hitzone1", 4));
        p.Do("click runBases");
        Assert.Equal(hit, p.Text("hittext"));
        Assert.Equal(field, p.Get("field").GetComponent<Image>().sprite.name);
        p.Do("click newBatter");
        Assert.Contains("Score: " + runs + " - 0", p.Text("status"));
    }

    [Fact]
    public void FirstPairMissingIsAnOut()
    {
        Play p = new Play();
        // With the first entry 0, the at-bat is an out despite the 4s after it. Score and strikes
        // stay 0, outs reach 1, and the field sprite is expected to be bases1.
        p.LoadSingle(centres, new[] { 0, 4, 4, 4, 4 }, pitching: false, bases: "100");
        p.Do(drags("hitzone1", 4));
        p.Do("click runBases", "click newBatter");
        Assert.Equal("Out!", p.Text("hittext"));
        Assert.Contains("Score: 0 - 0 / Strikes: 0 / Outs: 1", p.Do("show"));
        Assert.Equal("bases1", p.Get("field").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void Innings_ThirdOutOpensTheInningPanel()
    {
        Play p = new Play();
        // With two outs and a score of 3, the third out closes the top of the 1st, and the panel
        // opens on the bottom half.
        p.LoadSingle(centres, new[] { 0, 0, 0, 0, 0 }, pitching: false, outs: 2, score: 3);
        p.Do(drags("hitzone1", 4));
        p.Do("click runBases", "click newBatter");
        Assert.True(p.On("innPanel"));
        Assert.Equal("Bottom of the 1st", p.Text("innText"));
        Assert.Equal("v1st", p.Text("innMarker"));
        Assert.Equal("3", p.Text("piScores0"));
        Assert.Equal("3", p.Text("piScores9"));
        Assert.StartsWith("Player: \n\nStrikeouts: 0", p.Text("plStatText"));
        p.Do("click closeInnPanel");
        Assert.False(p.On("innPanel"));
        // Closing the panel leaves a full hand of 7 for the next half-inning.
        Assert.Equal(7, p.Cards("hand").Length);
    }

    [Theory]
    [InlineData(1, "Player Wins!", "Exit", true)]
    [InlineData(0, "Top of the 2nd", "Next", false)]
    public void LastInningEndsWithAWinnerAndATiePlaysOn(int score, string text, string button, bool toMenu)
    {
        Play p = new Play();
        // The last inning's bottom half with two outs, the player either ahead 1-0 or tied at 0.
        // The third out ends the match or adds an inning.
        p.LoadSingle(centres, new[] { 0, 0, 0, 0, 0 }, pitching: false, outs: 2, innings: 1, top: false, score: score, startScore: score);
        p.Do(drags("hitzone1", 4));
        p.Do("click runBases", "click newBatter");
        Assert.Equal(text, p.Text("innText"));
        Assert.Equal(button, p.Text("innButton/Text"));
        p.Do("click closeInnPanel");
        Assert.Equal(toMenu, p.Get("menu") != null);
    }

    [Fact]
    public void LeaveAndResume_RestoresTheMatch()
    {
        Play p = new Play();
        // closeMenuPanel false only closes the panel; true writes savegame.dat and leaves to the
        // menu.
        p.Do("scene 1", "click closeSetupPanel", "click openMenuPanel", "click closeMenuPanel false");
        Assert.False(p.On("menuPanel"));
        int[] hand = p.Cards("hand");
        p.Do("click openMenuPanel", "click closeMenuPanel true");
        Assert.True(File.Exists(Path.Combine(p.data, "savegame.dat")));
        // singleOrLocal 0 and newOrLoad 1 load the saved match, skipping setup and restoring the
        // hand and the status text.
        p.Do("click startGame", "click singleOrLocal 0", "click newOrLoad 1");
        Assert.False(p.On("setupPanel"));
        Assert.Equal(hand, p.Cards("hand"));
        Assert.Equal("Score: 0 - 0\nStrikes: 0\nOuts: 0", p.Text("status"));
    }

    [Fact]
    public void ResumedMatchKeepsTheLineScore()
    {
        // Bottom of the 1st: the player scored 2 in the top; the AI bats with two outs.
        Play p = new Play();
        p.LoadSingle(centres, new[] { 0, 0, 0, 0, 0 }, pitching: false, outs: 2, top: false, score: 2, startScore: 2);
        // The state is saved and loaded before any play, so the line score must come from the
        // save: the AI's cell ainScores0 reads 0 after its third out.
        p.Do("click openMenuPanel", "click closeMenuPanel true", "click startGame", "click singleOrLocal 0", "click newOrLoad 1");
        p.Do(drags("hitzone1", 4));
        p.Do("click runBases", "click newBatter");
        Assert.Equal("0", p.Text("ainScores0"));
    }
}
