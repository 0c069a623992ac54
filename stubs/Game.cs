// Stand-in for the game client, a host program that is not rebuilt here: it prints the folder it was
// started in and the server address that the launcher wrote for it, then exits.
// Build: mcs -out:DIR/game.exe stubs/Game.cs
using System;
using System.IO;
using System.Linq;

internal static class Game {
    private static void Main() {
        Console.WriteLine(Environment.CurrentDirectory);
        Console.WriteLine(File.ReadLines(Path.Combine("user", "serverlistdebug.ini")).FirstOrDefault(line => line.StartsWith("1_Address=")));
    }
}
