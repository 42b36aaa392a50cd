using System;
using System.Collections.Generic;
using System.Linq;
using CalvoRio.Aviation.Core;
using CalvoRio.Core.Collections;

namespace MetarExample
{
    /// <summary>
    /// Reads METAR or SPECI lines from the arguments, or from standard input when there are none,
    /// and prints each one parsed back and in plain English. With --stations or --states followed by
    /// IDs, it fetches the latest METARs through WebServices instead.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length > 0 && (args[0] == "--stations" || args[0] == "--states"))
            {
                return Fetch(args[0] == "--states", args.Skip(1));
            }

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

        /// <summary>
        /// Fetches the latest METAR of each station or state from the host that the AviationWeatherUri
        /// appSetting of MetarExample.exe.config names, and prints each with its station data.
        /// </summary>
        private static int Fetch(bool states, IEnumerable<string> ids)
        {
            try
            {
                var list = new StringList();
                list.AddRange(ids);
                var metars = Metars.Parse(states ? WebServices.GetRawMetarsByStateIds(list) : WebServices.GetRawMetarsByStationIds(list));
                WebServices.AddStationData(metars);
                foreach (var metar in metars)
                {
                    Console.WriteLine(metar.ToString());
                    Console.WriteLine(metar.ToReadable(Metar.DefaultOptions));
                    Console.WriteLine();
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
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
