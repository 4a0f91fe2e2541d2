// The start: loads Scene_Entry and runs the game one typed command a line (see README).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Commands.Start();
        string line;
        while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var output = Commands.Run(line);
            if (output == null)
            {
                break;
            }
            output.ForEach(Console.WriteLine);
        }
        return 0;
    }
}
