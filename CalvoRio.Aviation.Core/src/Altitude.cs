/*
 * Altitude in feet built on Distance. It differs mainly in admitting negative values and in
 * writing itself with an FT suffix.
 */
using System.Text;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Aviation.Core
{
	public class Altitude : Distance
	{
		public Altitude()
		{
		}

		public Altitude(double feet) : base(feet)
		{
		}

		public Altitude(Distance source) : base(source)
		{
		}

		public new Altitude Clone()
		{
			return new Altitude(this);
		}

		public override bool IsValidValue(ref double value, bool throwExceptions = false)
		{
			bool rv = base.IsValidValue(ref value);

			// Distance refuses negatives, so a refusal of a negative value is turned into
			// acceptance; any other refusal is repeated with throwExceptions so that the base
			// raises its own exception.
			if (!rv && value < 0.0)
			{
				rv = true;
			}
			else if (throwExceptions)
			{
				base.IsValidValue(ref value, throwExceptions);
			}

			return rv;
		}

		public new void ToReadableFeet(StringBuilder builder, bool includeMetricSystem = true, string prefix = "Altitude", bool addPlusSign = false, bool round = true)
		{
			// A null prefix is passed, so Distance's writer adds no closing period.
			base.ToReadableFeet(builder, includeMetricSystem, null, addPlusSign, round);
		}

		public new void ToReadableMiles(StringBuilder builder, bool includeMetricSystem = true, string prefix = "Altitude", bool addPlusSign = false)
		{
			base.ToReadableMiles(builder, includeMetricSystem, null, addPlusSign);
		}

		public override string ToString()
		{
			return Feet.ToWhole(0, true) + "FT";
		}
	}
}
