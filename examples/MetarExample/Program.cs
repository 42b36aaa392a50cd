using System;
using System.Collections.Generic;
using CalvoRio.Aviation.Core;

namespace MetarExample
{
    /// <summary>
    /// Reads METAR or SPECI lines from the arguments, or from standard input when there are none,
    /// and prints each one parsed back and in plain English.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var result = 0;
            foreach (var line in args.Length > 0 ? args : ReadLines())
            {
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                try
                {
                    var metar = Metar.Parse(line);
                    Console.WriteLine(metar.ToString());
                    Console.WriteLine(metar.ToReadable(Metar.DefaultOptions));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine($"{line}: {ex.Message} {ex.InnerException?.Message}");
                    result = 1;
                }
                Console.WriteLine();
            }
            return result;
        }

        private static IEnumerable<string> ReadLines()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                yield return line;
            }
        }
    }
}
