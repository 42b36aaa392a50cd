/*
 * Entry records one timed work session on a component, identified by ComponentId. It holds start
 * and stop times, break seconds, notes and pictures. TotalTime is derived from the two timestamps,
 * and WorkingTime subtracts the break from it. CopyFrom copies every field, including the pictures
 * and the name that is not serialized. Entries is a plain list of them.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Aviation.BuildLog.Domain
{
    [XmlType("E")]
    public class Entry : NotesBase
    {
        public Entry() { }
        public Entry(Entry source)
        {
            CopyFrom(source);
        }

        [DefaultValue(0)]
        [XmlAttribute("B")]
        public uint BreakSeconds { get; set; }
        /// <summary>
        /// Any span under one minute, including a negative one from a stop before the start,
        /// becomes zero. For example, 45 seconds gives zero.
        /// </summary>
        private static TimeSpan CheckTimeSpan(TimeSpan ts)
        {
            return ts.TotalMinutes < 1 ? TimeSpan.Zero : ts;
        }

        [XmlAttribute("C")]
        public uint ComponentId { get; set; }

        public void CopyFrom(Entry source)
        {
            base.CopyFrom(source);
            BreakSeconds = source.BreakSeconds;
            ComponentId = source.ComponentId;
            // The source's pictures are rebuilt into a new Pictures object, so the copy does not
            // share the source's list.
            Pictures = new Pictures(source.Pictures);
            StartTime = source.StartTime;
            StopTime = source.StopTime;
            TemporaryComponentName = source.TemporaryComponentName;
        }

        /// <summary>
        /// This name is not written to XML, but CopyFrom still carries it across.
        /// </summary>
        [XmlIgnore]
        public string TemporaryComponentName { get; set; }

        [XmlAttribute("S")]
        public DateTime StartTime { get; set; }

        [XmlAttribute("Q")]
        public DateTime StopTime { get; set; }

        [XmlElement("P")]
        public Pictures Pictures { get; set; } = new Pictures();

        public TimeSpan TotalTime => CheckTimeSpan(StopTime - StartTime);

        /// <summary>
        /// Example: 2 hours minus a 1800-second break gives 1 h 30 min. A 90-second session with a
        /// 60-second break leaves 30 s, which is clamped to zero. A break longer than the session
        /// also gives zero.
        /// </summary>
        public TimeSpan WorkingTime
        {
            get
            {
                var result = TotalTime;
                if (BreakSeconds > 0) result = result.Subtract(TimeSpan.FromSeconds(BreakSeconds));

                return CheckTimeSpan(result);
            }
        }
    }

    public class Entries : System.Collections.Generic.List<Entry>
    {
        public Entries() { }
    }
}
