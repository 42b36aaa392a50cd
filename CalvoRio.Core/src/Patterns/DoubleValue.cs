/*
 * A double held by ValueBase with an inclusive allowed range that defaults to the full double
 * range.
 */
using System;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core.Patterns
{
    public class DoubleValue : ValueBase<double>
    {
        public double MaxValue { get; set; } = double.MaxValue;

        public double MinValue { get; set; } = double.MinValue;

        public DoubleValue()
        {
        }

        public DoubleValue(double initialValue) : base(initialValue)
        {
        }

        public DoubleValue(DoubleValue source) : base(source)
        {
        }

        /// <summary>
        /// Runs the base checks first (read-only, null, validator), which throw their own
        /// exceptions; NaN and the range are tested only when those pass. Example: with MinValue 0
        /// and MaxValue 10, 10 is accepted and 10.5 is rejected, throwing
        /// ArgumentOutOfRangeException when throwExceptions is set.
        /// </summary>
        public override bool IsValidValue(ref double value, bool throwExceptions = false)
        {
            bool result = base.IsValidValue(ref value, throwExceptions);
            if (result)
            {
                if (value.IsNaN())
                {
                    result = false;
                }
                else if (value < MinValue || value > MaxValue)
                {
                    result = false;
                }
                if (!result && throwExceptions)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }
            }
            return result;
        }
        
        public bool IsZero => Value.IsZero();
    }
}
