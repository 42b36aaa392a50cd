/*
 * Report builds one ComponentReport for each component id of the given log. It also tracks the
 * overall earliest start, the latest stop and the summed time, then sorts the reports by name with
 * an ordinal comparison. The ids come from the log passed in, while each ComponentReport reads its
 * entries from Program.ActiveLog.
 */
using System;
using System.Collections.Generic;

namespace CalvoRio.Aviation.BuildLog.Domain
{
    public class Report
    {
        private readonly List<ComponentReport> _componentReports = new List<ComponentReport>();

        public Report(Log log)
        {
            foreach (var componentId in log.GetComponentIds())
            {
                var componentReport = new ComponentReport(componentId);
                _componentReports.Add(componentReport);

                if (componentReport.StartDate < StartDate) StartDate = componentReport.StartDate;
                if (componentReport.StopDate > StopDate) StopDate = componentReport.StopDate;

                // TotalTime has only a getter, so it can be added to only here in the constructor.
                TotalTime += componentReport.TotalTime;
            }

            // sort by name
            _componentReports.Sort((c1, c2) => string.CompareOrdinal(c1.Name, c2.Name));
        }

        /// <summary>
        /// ToArray returns a new array on each call, so callers cannot change the stored list.
        /// </summary>
        public ComponentReport[] ComponentReports => _componentReports.ToArray();
        public TimeSpan TotalTime { get; }
        /// <summary>
        /// A component with no entries keeps MaxValue and MinValue, which never replace these
        /// bounds.
        /// </summary>
        public DateTime StartDate { get; private set; } = DateTime.MaxValue;
        public DateTime StopDate { get; private set; } = DateTime.MinValue;
    }
}
