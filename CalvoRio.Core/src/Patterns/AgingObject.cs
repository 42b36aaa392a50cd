/*
 * Age is the elapsed milliseconds of a timer created together with the object.
 */
using CalvoRio.Core.Timers;

namespace CalvoRio.Core.Patterns
{
    public class AgingObject
    {
        public ulong Age => AgeTimer.ElapsedMilliseconds;

        public HighResolutionTimer AgeTimer { get; } = new HighResolutionTimer(true);
    }
}
