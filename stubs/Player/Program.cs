// Stand-in for Unity's player: reads one command a line from standard input and prints the
// screen as text. `--data DIR` sets the data folder (saves, decks, prefs).
using System;
using System.IO;

string data = "data";
for (int i = 0; i + 1 < args.Length; i++)
    if (args[i] == "--data")
        data = args[i + 1];
Directory.CreateDirectory(data);

Player player = new Player(Path.GetFullPath(data));
Console.Write(player.TakeOutput());
string line;
while (!player.quit && (line = Console.ReadLine()) != null)
    Console.Write(player.Run(line));
