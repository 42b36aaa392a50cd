/*
 * Latitude in decimal degrees; the degrees-minutes-seconds constructor converts through MathEx,
 * and LatLonBase applies the latitude range rules.
 */
using CalvoRio.Core;

namespace CalvoRio.Aviation.Core
{
	public class Latitude : LatLonBase
	{
		public Latitude() { }

		public Latitude(double latitude) : base(latitude) { }

		public Latitude(short degrees, ushort minutes, ushort seconds) : this(MathEx.DegreesMinutesSecondsToLatitude(degrees, minutes, seconds)) { }

		public Latitude(Latitude source) : base(source) { }

		public new Latitude Clone() => new Latitude(this);
	}
}
