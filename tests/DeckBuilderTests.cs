/*
 * Drives scene 2 through Play's text commands (scene, click, type, hover, leave) and checks the
 * deck list, the builder's panels and counts, the heat map and the deck files in the data folder.
 * Every test starts from a fresh Play. Decks and Save seed saved data first, and Restart followed
 * by a new scene command shows what survives a restart. The decks helper gives the names the list
 * shows, so hidden rows never count.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scene 2, the deck builder.
public class DeckBuilderTests
{
    /// <summary>
    /// Only active children of deckList count, and each row's first child holds the deck name in
    /// its Text.
    /// </summary>
    static string[] decks(Play p)
    {
        Transform list = p.Get("deckList").transform;
        return Enumerable.Range(0, list.childCount).Where(i => list.GetChild(i).gameObject.activeSelf)
            .Select(i => list.GetChild(i).GetChild(0).GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void DeckList_ListsTheSavedDecks()
    {
        Play p = new Play();
        p.Do("scene 2");
        // Opening scene 2 with nothing saved is expected to write meta.dat already.
        Assert.True(File.Exists(Path.Combine(p.data, "meta.dat")));
        Assert.Empty(decks(p));
        Assert.True(p.On("newButton") && p.On("importDeckButton"));
        // Two seeded decks, then a restart: the list must name them New Deck and New Deck1, in the
        // order they were given.
        p.Decks(Play.Repeat(4), Play.Repeat(5));
        p.Restart();
        p.Do("scene 2");
        Assert.Equal(new[] { "New Deck", "New Deck1" }, decks(p));
    }

    [Fact]
    public void TwentyDecksHideNewAndImport()
    {
        Play p = new Play();
        // Twenty deck names in meta.dat fill the list, and at that count both the new and the
        // import buttons are expected to be hidden.
        p.Save("meta.dat", new MetaData(20, Enumerable.Range(0, 20).Select(i => "Deck" + i).ToArray(), 0, new string[20]));
        p.Do("scene 2");
        Assert.Equal(20, decks(p).Length);
        Assert.False(p.On("newButton") || p.On("importDeckButton"));
    }

    [Fact]
    public void BuildADeck_CountsAndSavesIt()
    {
        Play p = new Play();
        // nextPage swaps the shown card list from cardLists0 to cardLists1, and prevPage goes back
        // before any card is added.
        p.Do("scene 2", "click newDeck", "click nextPage");
        Assert.True(p.On("cardLists1"));
        Assert.False(p.On("cardLists0"));
        p.Do("click prevPage", "click addCard 4", "click addCard 4", "click addCard 9");
        // Both copies of card 4 share one row, Center x2. The area reads 4 with card 9 in, and 2
        // once its row, deckPanel/1, is removed.
        Assert.Equal("Center x2", p.Text("deckPanel/0/Text"));
        Assert.Equal("3/14", p.Text("cardCountText"));
        Assert.Equal("Area: 4", p.Text("areaText"));
        p.Do("click removeCard on deckPanel/1");
        Assert.Equal(1, p.Get("deckPanel").transform.childCount);
        Assert.Equal("Area: 2", p.Text("areaText"));
        // With 3 of 14 cards the saved name gains (Not valid), both in the list and in the file
        // name. The second exit leaves the list for the menu.
        p.Do("type deckNameField Mine", "click exitDeckBuilder");
        Assert.Equal(new[] { "Mine (Not valid)" }, decks(p));
        Assert.True(File.Exists(Path.Combine(p.data, "Mine (Not valid).dat")));
        p.Do("click exitDeckBuilder");
        Assert.NotNull(p.Get("menu"));
    }

    [Fact]
    public void RemovingACardsLastCopyFreesItsPlace()
    {
        Play p = new Play();
        // Card 4's only copy is removed, so its row goes and card 5's row moves to slot 0. Card 6
        // then takes slot 1, read as Bottom Left x2.
        p.Do("scene 2", "click newDeck", "click addCard 4", "click addCard 5", "click addCard 5", "click removeCard on deckPanel/0", "click addCard 6", "click addCard 6");
        Assert.Equal("Bottom Left x2", p.Text("deckPanel/1/Text"));
    }

    [Fact]
    public void HeatMapAlphaFollowsTheCounts()
    {
        Play p = new Play();
        // Two copies of card 4 and one of card 3. The map is expected to be full red at (250,
        // 250), half-alpha red at (100, 250) and plain white at (100, 100).
        p.Do("scene 2", "click newDeck", "click addCard 4", "click addCard 4", "click addCard 3");
        Texture2D map = p.Get("heatMapImage").GetComponent<Image>().sprite.texture;
        Assert.Equal(new Color(1, 0, 0, 1), map.GetPixel(250, 250));
        Assert.Equal(new Color(1, 0, 0, 0.5f), map.GetPixel(100, 250));
        Assert.Equal(Color.white, map.GetPixel(100, 100));
    }

    [Fact]
    public void NamesInUseAreNumberedAndShortDecksNotValid()
    {
        Play p = new Play();
        p.Decks(Play.Repeat(4), Play.Repeat(4));
        // New Deck and New Deck1 are taken, so the new deck is numbered New Deck2, and with a
        // single card it is marked (Not valid).
        p.Do("scene 2", "click newDeck", "click addCard 1", "click exitDeckBuilder");
        Assert.Equal(new[] { "New Deck", "New Deck1", "New Deck2 (Not valid)" }, decks(p));
    }

    [Fact]
    public void DeckHoldsAtMost14Cards()
    {
        Play p = new Play();
        // An imported full deck refuses one more card: the count stays 14/14 and no second row
        // appears.
        p.Do("scene 2", "click openImportMenu", "type deckCodeField " + Play.Repeat(4), "click importDeck", "click addCard 5");
        Assert.Equal("14/14", p.Text("cardCountText"));
        Assert.Equal(1, p.Get("deckPanel").transform.childCount);
    }

    [Fact]
    public void EditAndDelete()
    {
        Play p = new Play();
        p.Decks(Play.Repeat(4));
        // The seeded deck opens as one row of 14 copies of card 4. Taking one out leaves 13, and
        // the saved name turns (Not valid).
        p.Do("scene 2", "click editDeck on deckList/0/editButton");
        Assert.Equal("Center x14", p.Text("deckPanel/0/Text"));
        p.Do("click removeCard on deckPanel/0", "click exitDeckBuilder");
        Assert.Equal(new[] { "New Deck (Not valid)" }, decks(p));
        p.Do("click editDeck on deckList/0/editButton");
        Assert.Equal("13/14", p.Text("cardCountText"));
        // Back at 14 cards and renamed, the deck saves as Mine.dat, the old (Not valid) file is
        // gone, and scene 1's deck dropdown lists it after Standard Deck.
        p.Do("click addCard 4", "type deckNameField Mine", "click exitDeckBuilder");
        Assert.Equal(new[] { "Mine" }, decks(p));
        Assert.True(File.Exists(Path.Combine(p.data, "Mine.dat")));
        Assert.False(File.Exists(Path.Combine(p.data, "New Deck (Not valid).dat")));
        Assert.Contains("pList options=Standard Deck|Mine value", p.Do("scene 1", "show"));
        // Deleting removes the file and the row, and the list is still empty after a restart.
        p.Do("scene 2", "click deleteDeck on deckList/0/deleteButton");
        Assert.False(File.Exists(Path.Combine(p.data, "Mine.dat")));
        Assert.Empty(decks(p));
        p.Restart();
        p.Do("scene 2");
        Assert.Empty(decks(p));
    }

    [Fact]
    public void DeletingADeckKeepsTheOthersInPlace()
    {
        Play p = new Play();
        p.Decks(Play.Repeat(4), Play.Repeat(5), Play.Repeat(6));
        // The seeded decks of cards 4, 5 and 6 are named New Deck, New Deck1 and New Deck2. After
        // the first is deleted, row 0 opens card 5's deck, Middle Right x14.
        p.Do("scene 2", "click deleteDeck on deckList/0/deleteButton", "click editDeck on deckList/0/editButton");
        Assert.Equal("Middle Right x14", p.Text("deckPanel/0/Text"));
        // Deleting row 0 again leaves only the third deck, which keeps the name New Deck2 across a
        // restart.
        p.Do("click exitDeckBuilder", "click deleteDeck on deckList/0/deleteButton");
        p.Restart();
        p.Do("scene 2");
        Assert.Equal(new[] { "New Deck2" }, decks(p));
    }

    [Fact]
    public void ExportAndImport()
    {
        Play p = new Play();
        // A 14-character code fills the deck to 14/14. Its first row reads just Top Middle, with
        // no count after it.
        p.Do("scene 2", "click openImportMenu", "type deckCodeField 0123456789:;<=", "click importDeck");
        Assert.Equal("14/14", p.Text("cardCountText"));
        Assert.Equal("Top Middle", p.Text("deckPanel/0/Text"));
        p.Do("click openExportMenu");
        // Export writes the same code back into deckCodeField. Once a card is removed the deck is
        // invalid, and export shows an error instead.
        Assert.Equal("0123456789:;<=", p.Get("deckCodeField").GetComponent<InputField>().text);
        p.Do("click closeImExMenu", "click removeCard on deckPanel/0", "click openExportMenu");
        Assert.Equal("Failed to export deck, the deck is invalid.", p.Text("errorText"));
    }

    [Theory]
    [InlineData("3333")]
    [InlineData("333333333333!3")]
    public void BadImportCodesAreRefused(string code)
    {
        Play p = new Play();
        // Both a four-character code and a fourteen-character code holding a '!' must be refused
        // with the same message.
        p.Do("scene 2", "click openImportMenu", "type deckCodeField " + code, "click importDeck");
        Assert.True(p.On("errorText"));
        Assert.Equal("Failed to import deck, the deck code is invalid.", p.Text("errorText"));
        // After the error is closed, the import menu still accepts a valid code.
        p.Do("click closeImExMenu", "click openImportMenu", "type deckCodeField " + Play.Repeat(4), "click importDeck");
        Assert.Equal("Center x14", p.Text("deckPanel/0/Text"));
    }

    [Fact]
    public void Tutorial_WalksItsTextsAndStaysClosed()
    {
        Play p = new Play();
        p.Do("scene 2");
        // The tutorial opens on the first visit to scene 2.
        Assert.True(p.On("tutPanel"));
        // Five nextStep presses after newDeck reach the last text, whose button reads Close.
        // prevStep turns it back to Next.
        p.Do("click newDeck", "click nextStep", "click nextStep", "click nextStep", "click nextStep", "click nextStep");
        Assert.StartsWith("That's all", p.Text("tutText"));
        Assert.Equal("Close", p.Text("tutNext/Text"));
        p.Do("click prevStep");
        Assert.Equal("Next", p.Text("tutNext/Text"));
        // The first nextStep returns to the last text and the second presses Close. After leaving
        // to the menu and coming back, without a restart, the panel stays shut.
        p.Do("click nextStep", "click nextStep", "click exitDeckBuilder", "click exitDeckBuilder", "scene 2");
        Assert.False(p.On("tutPanel"));
    }

    [Fact]
    public void Preview_ShowsTheHoveredCard()
    {
        Play p = new Play();
        // Hovering a card in the first list shows cardPreview with that card's own texture, and
        // leaving hides it. Hovering a deck row previews the card the row holds.
        p.Do("scene 2", "click newDeck", "hover cardLists0/card5");
        Assert.True(p.On("cardPreview"));
        Assert.Same(p.Get("card5").GetComponent<Image>().sprite.texture, p.Get("cardPreview").GetComponent<Image>().sprite.texture);
        p.Do("leave cardLists0/card5");
        Assert.False(p.On("cardPreview"));
        p.Do("click addCard 7", "hover deckPanel/0");
        Assert.Same(p.Get("card7").GetComponent<Image>().sprite.texture, p.Get("cardPreview").GetComponent<Image>().sprite.texture);
    }
}
