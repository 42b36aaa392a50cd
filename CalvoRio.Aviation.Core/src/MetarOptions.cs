/*
 * Holds display and retrieval settings for weather reports, each behind a property whose setter
 * goes through SetOption. OptionsChanged fires with the instance only when Utility.SetValue
 * reports a change, so assigning an equal value raises nothing. Clone copies the values into a new
 * instance, which starts with no OptionsChanged subscribers.
 */
using System;

namespace CalvoRio.Aviation.Core
{
    public class MetarOptions
    {
        #region Fields
        private uint _distanceFromFlightPath;
        private bool _enableInterpolations;
        private bool _enableMetricSystem;
        private bool _enableOnlineFeatures;
        private bool _enableRawMetars;
        private uint _hoursBeforeNow;
        #endregion
        #region Properties
        public MetarOptions Clone()
        {
            return new MetarOptions
            {
                DistanceFromFlightPath = DistanceFromFlightPath,
                EnableInterpolations = EnableInterpolations,
                EnableMetricSystem = EnableMetricSystem,
                EnableOnlineFeatures = EnableOnlineFeatures,
                EnableRawMetars = EnableRawMetars,
                HoursBeforeNow = HoursBeforeNow
            };
        }
        public event Action<MetarOptions> OptionsChanged;
        public uint DistanceFromFlightPath
        {
            get => _distanceFromFlightPath;
            set
            {
                // Only 0 or values of 5 and above are allowed; 1 to 4 throw before the field
                // changes, so no event fires.
                if (value > 0 && value < 5)
                {
                    throw new ArgumentOutOfRangeException("value", "Distance from flight path must be 0, or greater than 4.");
                }
                SetOption(ref _distanceFromFlightPath, value);
            }
        }
        public bool EnableInterpolations
        {
            get => _enableInterpolations;
            set => SetOption(ref _enableInterpolations, value);
        }
        public bool EnableMetricSystem
        {
            get => _enableMetricSystem;
            set => SetOption(ref _enableMetricSystem, value);
        }
        public bool EnableOnlineFeatures
        {
            get => _enableOnlineFeatures;
            set => SetOption(ref _enableOnlineFeatures, value);
        }
        public bool EnableRawMetars
        {
            get => _enableRawMetars;
            set => SetOption(ref _enableRawMetars, value);
        }
        public uint HoursBeforeNow
        {
            get => _hoursBeforeNow;
            set => SetOption(ref _hoursBeforeNow, value);
        }
        /// <summary>
        /// Used by every setter, so any option change reaches subscribers through this one event.
        /// </summary>
        private void SetOption<T>(ref T option, T value)
        {
            if (CalvoRio.Core.Utility.SetValue(ref option, value))
            {
                OptionsChanged?.Invoke(this);
            }
        }
        #endregion
    }
}
