using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The player keeps the engine's state in statics, as Unity does: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The player in a fresh data folder, driven by commands as a user types them.
public class Play
{
    public readonly string data = Directory.CreateTempSubdirectory("cardgame").FullName;
    public Player player;

    public Play()
    {
        player = new Player(data);
    }

    public string Do(params string[] commands) => string.Concat(commands.Select(player.Run));

    public void Restart()
    {
        player = new Player(data);
    }

    public GameObject Get(string path) => player.Find(path);

    public bool On(string path) => Get(path).activeInHierarchy;

    public string Text(string path) => Get(path).GetComponent<Text>().text;

    public int[] Cards(string path)
    {
        Transform zone = Get(path).transform;
        return Enumerable.Range(0, zone.childCount).Select(i => zone.GetChild(i).GetComponent<CardID>().cardID).ToArray();
    }

    // A deck code of one card repeated: every pitch of that deck is known.
    public static string Repeat(int card) => new string((char)(card + 47), 14);

    // Each code is imported in the deck builder and saved as "New Deck", "New Deck1", ...
    public void Decks(params string[] codes)
    {
        foreach (string code in codes)
            Do("scene 2", "click openImportMenu", "type deckCodeField " + code, "click importDeck", "click exitDeckBuilder");
    }

    public void Save(string file, object save)
    {
        using FileStream stream = File.Create(Path.Combine(data, file));
        new BinaryFormatter().Serialize(stream, save);
    }

    // A single-player match saved at a pitch, or on the bases, and loaded from the menu; the
    // player bats first, and both decks are Center cards.
    public void LoadSingle(int[] hand, int[] aiHand, bool pitching = true, string bases = "000", int outs = 0,
        int inning = 1, int innings = 9, bool top = true, int score = 0, int startScore = 0)
    {
        int[] deck = Enumerable.Repeat(4, 14).ToArray();
        Save("savegame.dat", new saveGame(top, true, inning, innings, score, bases.ToCharArray(), 0, startScore, 0,
            new int[5], new int[5], new int[9], new int[9], 0, outs, deck, hand, deck, aiHand, 1, 1, pitching, true));
        Do("click startGame", "click singleOrLocal 0", "click newOrLoad 1");
    }
}
