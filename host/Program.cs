using System;
using System.IO;

/// <summary>The start: boots the game, then runs the commands typed (or read from the file given).</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        HostGame.Boot();
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            foreach (string output in HostGame.Run(line))
                Console.WriteLine(output);
        }
    }
}
