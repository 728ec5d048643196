// Stand-in for the game client that the launcher starts: it writes the arguments it was
// started with, one a line, to ClientArgs.txt beside it and exits.
using System;
using System.IO;

internal static class Program
{
    private static void Main(string[] Args)
    {
        string Folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
        File.WriteAllLines(Path.Combine(Folder, "ClientArgs.txt"), Args);
    }
}
