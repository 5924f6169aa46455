using System;

namespace HKPlayer
{
    /// <summary>
    /// The start: does the host's part that Unity and the device do. Usage: Player [DATA_FOLDER] &lt; commands
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var commands = Commands.Launch(args.Length > 0 ? args[0] : null);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!commands.Run(line)) return 0;
            }
            commands.Run("quit");
            return 0;
        }
    }
}
