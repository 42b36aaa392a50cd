/*
 * ComponentReport sums the figures for one component by scanning every entry of Program.ActiveLog.
 * It keeps the component's name, the total working time of its entries, the earliest start and the
 * latest stop.
 */
using System;

namespace CalvoRio.Aviation.BuildLog.Domain
{
    public class ComponentReport
    {
        public ComponentReport(uint componentId)
        {
            Name = Program.ActiveLog.GetComponent(componentId).Name;
            // The callback returns true for every entry, whether or not the entry belongs to this
            // component.
            Program.ActiveLog.EnumEntries(e =>
            {
                if (e.ComponentId == componentId)
                {
                    if (e.StartTime < StartDate) StartDate = e.StartTime;
                    if (e.StopTime > StopDate) StopDate = e.StopTime;

                    TotalTime += e.WorkingTime;
                }

                return true;
            });
        }

        public string Name { get; }
        public TimeSpan TotalTime { get; private set; }
        /// <summary>
        /// The dates start at opposite extremes so the first matching entry replaces both. With no
        /// matching entries they stay at MaxValue and MinValue, and TotalTime stays zero.
        /// </summary>
        public DateTime StartDate { get; private set; } = DateTime.MaxValue;
        public DateTime StopDate { get; private set; } = DateTime.MinValue;
    }
}
