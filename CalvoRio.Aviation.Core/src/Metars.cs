/*
 * Parses raw report lines in order into a list of reports. When interpolation is requested, the
 * per-minute estimates between each consecutive pair are inserted before the later report. A line
 * that fails to parse throws and stops the whole run. An empty input gives null.
 */
using System.Collections.Generic;
using CalvoRio.Core;
using CalvoRio.Core.Collections;

namespace CalvoRio.Aviation.Core
{
    public class Metars : List<Metar>
    {
        public static Metars Parse(RawMetars rawMetars, bool doInterpolations = false)
        {
            var result = new Metars();
            Metar last = null;
            foreach (var rawMetar in rawMetars)
            {
                var target = Metar.Parse(rawMetar);
                var interpolations = last?.Interpolate(target);
                if (interpolations != null)
                {
                    foreach (var interpolation in interpolations)
                    {
                        result.Add(interpolation);
                    }
                }
                result.Add(target);
                // last is set only with doInterpolations, so without it Interpolate is never
                // called.
                if (doInterpolations)
                {
                    last = target;
                }
            }

            return result.Count > 0 ? result : null;
        }
    }
}
