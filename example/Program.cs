using System;
using WINGIS2015BetranToWINGIS30;
using WINGIS2015GVZToWINGIS30;

namespace Example
{
    /// <summary>
    /// Runs both converters as a caller would: the instructions first, then the register with the
    /// instruction files that the first conversion returned.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: Example <user database> <register database> <destination directory>");
                Environment.Exit(2);
            }

            var betranIdPathDictionary = new BetranConverter(args[0], args[2]).Convert();
            foreach (var betran in betranIdPathDictionary)
            {
                Console.WriteLine(betran.Key + ": " + betran.Value);
            }

            Console.WriteLine(new GvzConverter(args[1], args[2], betranIdPathDictionary).Convert());
        }
    }
}
